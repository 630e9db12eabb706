// Stand-in for KNmSConcWCF, the Kactus application server, which can't be had here. It is
// not a rebuild of Kactus: it hosts the contract IKNmSConcWCF on
// net.tcp://localhost:{port}/KNmSConcWCF and answers each call from its input and from the
// session's user (last ProgramLogin) and company (last AsignaEmpresa). Under Mono the
// ServiceKnownType of the contract is not applied, so a reply typed object is sent as text.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using KNmSConcBD.ServiceReference;

namespace KNmSConcWCF
{
    ///<summary>
    ///Servidor de aplicaciones de prueba: una instancia por sesion
    ///</summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IKNmSConcWCF
    {
        private string usuario = "";
        private string empresa = "";
        private readonly List<string> proveedores = new List<string>();

        ///<summary>
        ///Abre el servicio en net.tcp://localhost:puerto/KNmSConcWCF
        ///</summary>
        ///<param name="pInPuerto">Puerto TCP</param>
        public static ServiceHost Abrir(int pInPuerto)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IKNmSConcWCF), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + pInPuerto + "/KNmSConcWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Abrir(int.Parse(args[0]));
            Console.WriteLine("KNmSConcWCF escuchando en net.tcp://localhost:" + args[0] + "/KNmSConcWCF");
            Thread.Sleep(Timeout.Infinite);
        }

        ///<summary>
        ///Escribe un valor: null como "null" y los arreglos entre llaves
        ///</summary>
        ///<param name="pValor">Valor recibido o calculado</param>
        private static string Texto(object pValor)
        {
            if (pValor == null)
                return "null";
            object[] arreglo = pValor as object[];
            if (arreglo == null)
                return pValor.ToString();
            return "{" + string.Join(",", Array.ConvertAll(arreglo, Texto)) + "}";
        }

        private string Proveedor(string pStProveedor)
        {
            if (!proveedores.Contains(pStProveedor))
                proveedores.Add(pStProveedor);
            return pStProveedor;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            ErrorCount = 0;
            return Texto(new object[] { Proveedor(ProviderName), Delta, MaxErrors });
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Count;
            return Texto(new object[] { Proveedor(ProviderName), CommandText, Params, usuario });
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Texto(new object[] { Proveedor(ProviderName), Data });
        }

        public object AS_GetProviderNames()
        {
            return string.Join(",", proveedores);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Texto(new object[] { Proveedor(ProviderName), OwnerData });
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Texto(new object[] { Proveedor(ProviderName), Row, RequestType });
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            if (string.IsNullOrEmpty(CommandText))
                throw new FaultException("Sentencia vacia para " + ProviderName);
            Params = Texto(new object[] { Proveedor(ProviderName), CommandText, Params });
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string login = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { login };
            if (login == "")
            {
                pStError = "Usuario no valido";
                return 1;
            }
            usuario = login;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { pDataIN[0], usuario, empresa, pDataIN.Length };
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Console.WriteLine("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = new object[] { pArrPrograma[0] + ".exe", pStParams + " " + pStTipUsua + " " + pStCodUsua };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string sentencia = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[] { sentencia, usuario, empresa, pDataIN.Length };
            pStError = sentencia == "" ? "Sentencia vacia" : "";
            return sentencia == "" ? 1 : 0;
        }
    }
}
