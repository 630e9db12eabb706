using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using KNmSConcWCF;
using Xunit;

namespace KNmSConcBD.Tests
{
    ///<summary>
    ///Pruebas de KNmSConc contra el servidor de aplicaciones de prueba, abierto en un puerto propio
    ///</summary>
    public class KNmSConcTests : IDisposable
    {
        private readonly int puerto = PuertoLibre();
        private ServiceHost host;
        private readonly KNmSConc server = new KNmSConc();

        public KNmSConcTests()
        {
            host = AppServer.Abrir(puerto);
            server.Set_Appserver("localhost", puerto.ToString());
        }

        public void Dispose()
        {
            server.Dispose();
            host.Abort();
        }

        private static int PuertoLibre()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int libre = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return libre;
        }

        private static int Login(KNmSConc pServer, string pStUsuario, out string pStError)
        {
            object dataOut;
            return pServer.ProgramLogin(new object[] { pStUsuario }, out dataOut, out pStError);
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServersDataOrItsError()
        {
            object dataOut;
            string error;
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            Assert.Equal("", error);
            Assert.Equal(1, Login(server, "", out error));
            Assert.Equal("Usuario no valido", error);
        }
    }
}
