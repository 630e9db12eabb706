/*
 * Exposes to COM both the Midas IAppServer calls and the IKNmSConc operations, and forwards each
 * one to a WCF channel of IKNmSConcWCF. Set_Appserver must run first, because every method calls
 * through com and com stays null until then. ProgramLogin saves its input so that InicializaServer
 * can rebuild the channel from the saved host and port and log in again, since the contract
 * requires a session. After a CommunicationException or TimeoutException some methods reconnect
 * and retry once, while others turn the failure into a COMException. Dispose closes the channel,
 * or aborts it if it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using KNmSConcBD.ServiceReference;

namespace KNmSConcBD
{
    [Guid("3CF21D9F-70A7-4DF6-9287-62587DE36745"),
    ProgId("KNmSConcBD.KNmSConc"),
    ComVisible(true),
    ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmSConc : IKNmSConc, Midas.IAppServer, IDisposable
    {

        /// <summary>
        /// Fixed text given to COM callers in place of the exception text when a timeout, or in
        /// some methods a communication failure, is not retried; it is appended to the exception's
        /// type name.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Proxy for the remote service; null until Set_Appserver, and replaced each time
        /// InicializaServer reconnects. Dispose casts it to IClientChannel, so it must be a WCF
        /// channel.
        /// </summary>
        IKNmSConcWCF com;

        /// <summary>
        /// Last input given to ProgramLogin, replayed by InicializaServer to open a new session on
        /// a rebuilt channel.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Receives the output of the login replayed by InicializaServer; no method reads it back.
        /// </summary>
        object g_data_out;
        /// <summary>
        /// Error text from the replayed login, used as the COMException message when that login
        /// returns 1.
        /// </summary>
        string g_Txterror;
        /// <summary>
        /// Host and port saved by Set_Appserver so that InicializaServer can build the channel
        /// again.
        /// </summary>
        string g_host;
        string g_puerto;

        ///<summary>
        ///Metodo constructor de la clase
        ///</summary>
        public KNmSConc()
        {

        }

        /// <summary>
        /// Rebuilds the channel and logs in again with the saved input. A result of 1 from
        /// ProgramLogin, which is also what it returns on communication failure or timeout, stops
        /// the caller's retry with a COMException carrying the login error text.
        /// </summary>
        private void InicializaServer()
        {

            Set_Appserver(g_host, g_puerto);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);

        }

        /// <summary>
        /// Sends the delta to the service and returns DBNull.Value instead of null, so the COM
        /// caller gets a variant null.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors,
            out int ErrorCount, ref object OwnerData)
        {
            object serviceResponse;
            try
            {
                serviceResponse = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (serviceResponse == null)
                    return DBNull.Value;
                else
                    return serviceResponse;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // Reconnects and retries once. The retry runs inside the catch block, so any
                // exception it throws leaves the method without being converted.
                InicializaServer();
                serviceResponse = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (serviceResponse == null)
                    return DBNull.Value;
                else
                    return serviceResponse;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                serviceResponse = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (serviceResponse == null)
                    return DBNull.Value;
                else
                    return serviceResponse;
            }
            catch (Exception ex)
            {
                // The type name and the message are joined with no separator.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Prepares arguments for the contract, which needs a non-null command text and an object
        /// array of parameters. For example, Params = DBNull becomes "" and is then sent as the
        /// array [""], while an object[] is passed through as it is.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut,
            int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            object res;
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";

            object[] arg;
            if (Params is object[])
                arg = (object[])Params;
            else
            {
                arg = new object[1];
                arg[0] = Params;
            }
            try
            {
                res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arg, ref OwnerData);
                // Whatever the service returns through arg is discarded; the caller's Params
                // becomes "" after every successful call.
                Params = "";
                return res;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arg, ref OwnerData);
                Params = "";
                return res;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref arg, ref OwnerData);
                Params = "";
                return res;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Data must be DBNull or an object array. DBNull is sent as [""], and the cast sits before
        /// the try block, so any other type surfaces as InvalidCastException and not as
        /// COMException.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] arg;
            if (!(Data is DBNull))
                arg = (object[])Data;
            else
            {
                arg = new object[1];
                arg[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, arg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // A communication failure is retried once after reconnecting.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, arg);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Like AS_DataRequest, this retries once on a communication failure and reports a timeout
        /// with the fixed Message text. AS_GetParams and AS_RowRequest below follow the same
        /// pattern.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }

        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row,
            int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Never reconnects. A communication failure is reported with its own message, without the
        /// type name, and a timeout with the fixed Message text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText,
            ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service result code. Communication failures and timeouts are returned as
        /// code 1 with the exception text instead of being thrown, which is the value
        /// InicializaServer checks.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the call, so even a login that fails is the one replayed on the
                // next reconnection.
                g_data_in = p_data_in;
                // The cast is inside the try block, so input that is not an array becomes a
                // COMException through the last catch.
                object[] p_dataIN = (object[])p_data_in;
                object[] p_dataOUT;
                int response = com.ProgramLogin(p_dataIN, out p_dataOUT, out p_txtError);
                p_data_out = p_dataOUT;
                return response;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // The output is a boxed 0 rather than an array on these failure paths.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// DBNull input is sent as [""], and any other input must be an object array. Communication
        /// failures and timeouts are never retried here and are reported with the fixed Message
        /// text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] DataIN;
            if (pDataIN is DBNull)
            {
                DataIN = new object[1];
                DataIN[0] = "";
            }
            else
            {
                DataIN = (object[])pDataIN;
            }
            try
            {
                object[] p_dataOUT;
                int response = com.Generic(DataIN, out p_dataOUT);
                pDataOUT = p_dataOUT;
                return response;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Passes the server date through. Communication failures and timeouts are never retried,
        /// and the messages built here use two spaces between the type name and the text; the
        /// operations down to AsignaEmpresa keep this format.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {

            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The program array must be an object array. The service's output array is handed back as
        /// the COM out value.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] p_dataIN = (object[])pArrPrograma;
                object[] p_dataOUT;
                com.BuscarPathProgramaArreglo(p_dataIN, pStParams, pStTipUsua, pStCodUsua, out p_dataOUT);
                pDataOUT = p_dataOUT;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Returns the service's integer result; the input must be an object array.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {

            try
            {
                object[] p_dataIN = (object[])pDataIN;
                return com.GenerarRMT(p_dataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// The input must be an object array; the service's session receives it, and nothing is
        /// returned.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] p_dataIN = (object[])pDataIN;
                com.AsignaEmpresa(p_dataIN);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Retries once after reconnecting on a communication failure or timeout.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {

            try
            {
                object[] p_dataIN = (object[])pDataIN;
                object[] p_dataOUT;
                int intResult = com.EjecutarSQL(p_dataIN, out p_dataOUT, out pStError);
                pDataOUT = p_dataOUT;
                return intResult;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // The cast and locals are repeated because the variables of the try block are not
                // in scope inside the catch blocks.
                object[] p_dataIN = (object[])pDataIN;
                object[] p_dataOUT;
                int intResult = com.EjecutarSQL(p_dataIN, out p_dataOUT, out pStError);
                pDataOUT = p_dataOUT;
                return intResult;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] p_dataIN = (object[])pDataIN;
                object[] p_dataOUT;
                int intResult = com.EjecutarSQL(p_dataIN, out p_dataOUT, out pStError);
                pDataOUT = p_dataOUT;
                return intResult;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }

        }

        ///<summary>
        ///Se configura el appserver
        ///</summary>
        public void Set_Appserver(string pStHost, string pStPuerto)
        {
            // Host and port are stored before the channel is built, so a later InicializaServer
            // reconnects to the same endpoint.
            g_host = pStHost;
            g_puerto = pStPuerto;
            // Every call made after this goes through the new channel. InicializaServer comes
            // through here as well, so a reconnection replaces com.
            com = new ServiceWrapper<IKNmSConcWCF>(pStHost, pStPuerto).Channel;

        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Closes the channel when one was created.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                IClientChannel channel = (IClientChannel)com;
                // A faulted WCF channel cannot be closed gracefully, because Close would throw, so
                // it is aborted instead.
                if (channel.State == CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }
        }
    }
}
