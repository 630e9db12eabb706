/*
 * Checks KNmSConc against AppServer, hosted in this process on a free loopback port. xUnit builds
 * a new instance for each test, so each test opens its own host, client and server session in the
 * constructor and ends them in Dispose. Expected values are traced through AppServer, whose
 * replies echo the inputs along with the session's user and company. Helpers log in, run a
 * statement that must return zero, and restart the host to drop the session.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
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
        /// <summary>
        /// Field initializers run before the constructor, so the port is chosen before the host
        /// opens on it.
        /// </summary>
        private readonly int puerto = PuertoLibre();
        private ServiceHost host;
        private readonly KNmSConc server = new KNmSConc();

        public KNmSConcTests()
        {
            // The host must be listening before Set_Appserver, which is expected to throw when
            // nothing listens on the port.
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
            // Port 0 lets the system pick an unused port; stopping the listener frees it so the
            // host can bind it.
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

        /// <summary>
        /// A new host creates new per-session AppServer instances, so the client's session is gone
        /// and the server's user and company start empty again.
        /// </summary>
        private void ReiniciarHost()
        {
            host.Close();
            host = AppServer.Abrir(puerto);
        }

        /// <summary>
        /// Fails the test unless the return is 0; in AppServer's reply, index 1 is the session user
        /// and index 2 the company.
        /// </summary>
        private static object[] EjecutarSQL(KNmSConc pServer, string pStSentencia)
        {
            object dataOut;
            string error;
            Assert.Equal(0, pServer.EjecutarSQL(new object[] { pStSentencia }, out dataOut, out error));
            return (object[])dataOut;
        }

        [Fact]
        public void SetAppserver_OpensASessionOfItsOwn_AndFailsWithNoServer()
        {
            string error;
            using (KNmSConc otro = new KNmSConc())
            {
                otro.Set_Appserver("localhost", puerto.ToString());
                Login(server, "ana", out error);
                Login(otro, "luis", out error);
                // Each client has its own server session, so each one sees the user it logged in
                // with.
                Assert.Equal("ana", EjecutarSQL(server, "select 1")[1]);
                Assert.Equal("luis", EjecutarSQL(otro, "select 1")[1]);
            }
            // PuertoLibre gives a port that no host is opened on, so connecting is expected to
            // throw.
            Assert.ThrowsAny<Exception>(() => new KNmSConc().Set_Appserver("localhost", PuertoLibre().ToString()));
        }

        [Fact]
        public void ProgramLogin_ReturnsTheServersDataOrItsError()
        {
            object dataOut;
            string error;
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
            // AppServer echoes only the first input element, so the password does not come back.
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            Assert.Equal("", error);
            Assert.Equal(1, Login(server, "", out error));
            Assert.Equal("Usuario no valido", error);
            // With the host closed, login is expected to report failure through its return value
            // and error text instead of throwing.
            host.Close();
            Assert.Equal(1, Login(server, "ana", out error));
            Assert.NotEqual("", error);
        }

        [Fact]
        public void Generic_RunsTheStatementInTheSession()
        {
            string error;
            Login(server, "ana", out error);
            object dataOut;
            Assert.Equal(0, server.Generic(new object[] { "select 2", "p1" }, out dataOut));
            // Traced: the statement, the user ana, an empty company because AsignaEmpresa was not
            // called, and the input length 2.
            Assert.Equal(new object[] { "select 2", "ana", "", 2 }, (object[])dataOut);
        }

        [Fact]
        public void EjecutarSQL_ReturnsTheOutputAndTheErrorText()
        {
            string error;
            Login(server, "ana", out error);
            Assert.Equal(new object[] { "select 3", "ana", "", 1 }, EjecutarSQL(server, "select 3"));
            object dataOut;
            Assert.Equal(1, server.EjecutarSQL(new object[] { "", "p1" }, out dataOut, out error));
            Assert.Equal("Sentencia vacia", error);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServersClock()
        {
            DateTime antes = DateTime.Now;
            DateTime fecha = server.BuscarFechaServidor();
            // The server runs in this process, so its clock reading must fall between the two
            // local readings.
            Assert.InRange(fecha, antes, DateTime.Now);
        }

        [Fact]
        public void ActualizarSalidas_SendsTheProgramCode()
        {
            TextWriter consola = Console.Out;
            StringWriter salida = new StringWriter();
            // AppServer writes to this process's console, so swapping Console.Out captures its
            // line; finally restores the writer even if the call throws.
            Console.SetOut(salida);
            try
            {
                server.ActualizarSalidas("NM0042");
            }
            finally
            {
                Console.SetOut(consola);
            }
            Assert.Contains("ActualizarSalidas NM0042", salida.ToString());
        }

        [Fact]
        public void BuscarPathProgramaArreglo_ReturnsThePathAndParameters()
        {
            object dataOut;
            server.BuscarPathProgramaArreglo(new object[] { "KNmConce", "v2" }, "-p", "A", "ana", out dataOut);
            // Traced: .exe is appended to the first program element, and the last three arguments
            // are joined with single spaces.
            Assert.Equal(new object[] { "KNmConce.exe", "-p A ana" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMT_ReturnsTheServersCount()
        {
            Assert.Equal(3, server.GenerarRMT(new object[] { "r1", "r2", "r3" }));
        }

        [Fact]
        public void AsignaEmpresa_IsSeenByLaterCallsOfTheSession()
        {
            server.AsignaEmpresa(new object[] { "EMP01", "x" });
            object dataOut;
            server.Generic(new object[] { "select 4" }, out dataOut);
            // The company is kept in this session's AppServer instance, so Generic returns it at
            // index 2.
            Assert.Equal("EMP01", ((object[])dataOut)[2]);
        }

        [Fact]
        public void AppServerReads_ForwardTheirArguments()
        {
            object ownerData = "od";
            Assert.Equal("{dspA,od}", server.AS_GetParams("dspA", ref ownerData));
            int recsOut;
            object parametros = new object[] { "p1", 7 };
            // Texto writes arrays in braces, so the parameters become {p1,7}; the trailing comma
            // comes from the empty user, because no login was made.
            Assert.Equal("{dspB,select 5,{p1,7},}", server.AS_GetRecords("dspB", 5, out recsOut, 0, "select 5", ref parametros, ref ownerData));
            Assert.Equal(5, recsOut);
            Assert.Equal("{dspC,fila,2}", server.AS_RowRequest("dspC", "fila", 2, ref ownerData));
            Assert.Equal("{dspD,{a,b}}", server.AS_DataRequest("dspD", new object[] { "a", "b" }));
            // Each provider is listed once, in order of first use within this session.
            Assert.Equal("dspA,dspB,dspC,dspD", server.AS_GetProviderNames());
        }

        [Fact]
        public void AppServerWrites_ForwardTheirArguments()
        {
            int errorCount;
            object ownerData = null;
            Assert.Equal("{dspA,delta,3}", server.AS_ApplyUpdates("dspA", "delta", 3, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);
            object parametros = 12;
            server.AS_Execute("dspA", "update t", ref parametros, ref ownerData);
            // AS_Execute hands its result back through Params, so the variable now holds the text
            // instead of 12.
            Assert.Equal("{dspA,update t,12}", parametros);
        }

        [Fact]
        public void DBNullAndNullInputs_ReachTheServerAsEmptyStrings()
        {
            object dataOut;
            server.Generic(DBNull.Value, out dataOut);
            // Texto would write a null as null, so the empty strings and empty braces here show
            // that DBNull and null inputs are expected to arrive as empty strings or empty arrays.
            Assert.Equal("", ((object[])dataOut)[0]);
            Assert.Equal("{dspA,{}}", server.AS_DataRequest("dspA", DBNull.Value));
            int recsOut;
            object parametros = DBNull.Value;
            object ownerData = null;
            Assert.Equal("{dspA,,{},}", server.AS_GetRecords("dspA", 1, out recsOut, 0, null, ref parametros, ref ownerData));
        }

        [Fact]
        public void LostSession_ReconnectsAndLogsInAgain()
        {
            string error;
            Login(server, "ana", out error);
            ReiniciarHost();
            // The restarted server has no user, so seeing ana means the client is expected to
            // reconnect and log in again with the stored user before retrying.
            Assert.Equal("ana", EjecutarSQL(server, "select 6")[1]);
            ReiniciarHost();
            int recsOut;
            object parametros = DBNull.Value;
            object ownerData = null;
            Assert.Equal("{dspA,select 7,{},ana}", server.AS_GetRecords("dspA", 1, out recsOut, 0, "select 7", ref parametros, ref ownerData));
        }

        [Fact]
        public void LostSession_WithARefusedLogin_ThrowsTheServersText()
        {
            string error;
            Login(server, "", out error);
            ReiniciarHost();
            object dataOut;
            // The reconnect's login is refused because the user is empty, and its error text is
            // expected as the exception message.
            COMException ex = Assert.Throws<COMException>(() => server.EjecutarSQL(new object[] { "select 8" }, out dataOut, out error));
            Assert.Equal("Usuario no valido", ex.Message);
        }

        [Fact]
        public void Failures_BecomeCOMExceptions()
        {
            object parametros = null;
            object ownerData = null;
            COMException fault = Assert.Throws<COMException>(() => server.AS_Execute("dspA", "", ref parametros, ref ownerData));
            // The FaultException text raised by AS_Execute is expected to come through unchanged
            // as the COMException message.
            Assert.Equal("Sentencia vacia para dspA", fault.Message);
            host.Close();
            object dataOut;
            COMException perdida = Assert.Throws<COMException>(() => server.Generic(new object[] { "select 9" }, out dataOut));
            // Only the ending of the message is checked.
            Assert.EndsWith("El tiempo de inactividad ha sido superado, por favor ingrese nuevamente", perdida.Message);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            server.Dispose();
            object dataOut;
            Assert.Throws<COMException>(() => server.Generic(new object[] { "select 10" }, out dataOut));
        }
    }
}
