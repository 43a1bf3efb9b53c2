/*
 * Exposes a COM-visible object that forwards each call, nearly argument for argument, to a WCF
 * service channel, turning COM variants such as DBNull or a lone value into the object arrays the
 * contract expects. A client calls Set_Appserver first to build the channel from a host and port,
 * then ProgramLogin. Both calls keep their inputs in fields, so InicializaServer can rebuild the
 * channel and replay the login after a connection failure. Every operation turns service faults
 * and other errors into COMException, and several of them reconnect and resend once after a
 * communication error. Dispose closes the channel, or aborts it when it has faulted.
 */
using Midas;
using System;
using KNmShdcoBD.ServiceReference;
using System.Runtime.InteropServices;
using System.ServiceModel;
namespace KNmShdcoBD
{
    /// <summary>
    /// Declares, under a fixed COM interface identifier, the operations specific to this service
    /// that KNmShdco offers next to its AS_ provider calls: connection set-up, login and the
    /// service's own requests.
    /// </summary>
    [Guid("2D2F0CB8-FC5F-4D89-822C-EB14DB7E6584")]
    [ComVisible(true)]
    public interface IAppServerProxy
    {
        /// <summary>
        /// Must be called before any other member, because it is what creates the channel that
        /// every other call uses.
        /// </summary>
        void Set_Appserver(string host, string port);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

    /// <summary>
    /// AutoDual gives COM clients a dual interface over the class's public members, and the ProgId
    /// lets late-bound clients create the object by name.
    /// </summary>
    [Guid("1A77728B-4490-48B0-B906-B3CFFB17633F"),
     ComVisible(true),
     ClassInterface(ClassInterfaceType.AutoDual),
     ProgId("KNmShdcoBD.KNmShdco")]
    public class KNmShdco : IAppServerProxy, IAppServer, IDisposable
    {   
        /// <summary>
        /// The current service channel; it stays null until Set_Appserver runs and is replaced on
        /// each reconnect, so no caller should keep a reference to it.
        /// </summary>
        ServiceReference.IKNmShdcoWCF com = null;
        /// <summary>
        /// The last input passed to ProgramLogin, which InicializaServer sends again after it
        /// rebuilds the channel.
        /// </summary>
        object g_data_in = null;
        /// <summary>
        /// Holds the output and error text of a replayed login; InicializaServer reads the error
        /// text only when the login returns 1.
        /// </summary>
        object g_data_out = null;
        string g_Txterror = null;
        /// <summary>
        /// Kept so that InicializaServer can reconnect to the same endpoint without the caller
        /// supplying it again.
        /// </summary>
        string g_host = null;
        string g_port = null;

        /// <summary>
        /// Sends a provider's delta to the service and returns its result, with ErrorCount and
        /// OwnerData filled by the service through the out and ref parameters.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result becomes DBNull.Value, which COM interop marshals as a null variant
                // rather than an empty one.
                if (retorno == null) return DBNull.Value; else return retorno;
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                // FaultException derives from CommunicationException, so it has to be caught
                // first; a fault raised by the service passes its message on without any
                // reconnect.
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                // Rebuilds the channel, logs in again and resends the same delta once; if the
                // resend also fails, the other handlers of this try do not catch that exception,
                // so it leaves the method unchanged.
                InicializaServer();
                object retorno = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (retorno == null) return DBNull.Value; else return retorno;
            }
            catch (System.TimeoutException toe)
            {
                // The service may have applied the delta before the time-out, so it is not sent
                // again: this reconnects and logs in again, then reports the time-out.
                InicializaServer();
                // The message is the exception's full type name joined, with no separator, to the
                // inactivity text held in the Message field, not to the time-out's own message.
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + Message));
            }
            catch (Exception Ex)
            {
                // Every other error is reported as its full type name followed directly by its own
                // message.
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + Ex.Message));
            }

        }
        /// <summary>
        /// Fetches records from a provider, shaping Params into the object array the contract
        /// requires, and reconnects and resends once after either a communication error or a
        /// time-out.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null CommandText is sent as an empty string instead.
            if (CommandText == null) CommandText = "";
            if (Params is System.DBNull) Params = "";
            object[] pars;
            // An array is passed through as it is, and any other value is wrapped: for example,
            // Params = 5 gives pars = {5}, and DBNull, already turned into "", gives pars = {""}.
            if (Params is object[] && !(Params is System.DBNull)) pars = (object[])Params; else { pars = new object[1]; pars[0] = Params; }
            try
            {
                object retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pars, ref OwnerData);
                // Params is set to an empty string after the call, so the caller never sees the
                // array that the service returned through pars.
                Params = "";
                return retorno;
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                InicializaServer();
                object retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pars, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (System.TimeoutException toe)
            {
                // Unlike AS_ApplyUpdates, a time-out here also leads to a reconnect and a single
                // resend of the same request.
                InicializaServer();
                object retorno = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref pars, ref OwnerData);
                Params = "";
                return retorno;
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + Ex.Message));
            }
            

        }
        /// <summary>
        /// Sends a data request to a provider. DBNull is replaced by the one-element array {""},
        /// and any other Data must already be an object array.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] param;
            // This cast runs before the try, so a Data value that is not an array raises
            // InvalidCastException directly instead of a COMException.
            if (!(Data is System.DBNull)) param = (object[])Data; else { param = new object[1]; param[0] = ""; }
            try
            {
                return com.AS_DataRequest(ProviderName, param);
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                // Reconnects, logs in again and resends once; a time-out, handled below, is
                // reported without a retry.
                InicializaServer();               
                return com.AS_DataRequest(ProviderName, param);
            }
            catch (System.TimeoutException toe)
            {
                // Reports the time-out type together with the inactivity text, and leaves the
                // channel as it was.
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + Message));
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + Ex.Message));
            }
        }   
        /// <summary>
        /// Asks the service for its provider names, following the same error handling and single
        /// reconnect as AS_DataRequest.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException toe)
            {
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + Message));
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + Ex.Message));
            }
        }
        /// <summary>
        /// Gets a provider's parameters, with OwnerData passed by reference in both directions, and
        /// uses the same single reconnect after a communication error.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException toe)
            {
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + Message));
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + Ex.Message));
            }
        }
        /// <summary>
        /// Forwards a row request for a provider; Row and RequestType go to the service exactly as
        /// they were received.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);                
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException toe)
            {
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + Message));
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + Ex.Message));
            }
        }
        /// <summary>
        /// Runs a provider command. It is the only AS_ call here that does not reconnect after a
        /// communication error and instead reports that error's message as a COMException.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);                
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {                
                throw new System.Runtime.InteropServices.COMException(ece.Message);
            }
            catch (System.TimeoutException toe)
            {
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + Message));
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + Ex.Message));
            }
        }

        //======================= Propios de KNmShdco --------------------------
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// The object can do nothing until Set_Appserver has created the channel.
        /// </summary>
        public KNmShdco()
        {

        }
        /// <summary>
        /// Rebuilds the channel from the saved host and port and replays the saved login. The
        /// contract requires a session, so a new channel starts without a login until this replay
        /// runs.
        /// </summary>
        void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            // Only a return value of 1 counts as a rejected login here. A communication error or
            // time-out inside ProgramLogin returns 0, so it does not throw at this point.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
            }
        }
        /// <summary>
        /// Saves the endpoint for later reconnects and replaces the channel. A new channel means a
        /// new session, so ProgramLogin has to follow.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            // The channel it replaces, often broken after a reconnect, is released first.
            if (com != null) ((IClientChannel)com).Abort();
            // The channel comes from the wrapper's Channel property; it is typed as the service
            // contract and cast to IClientChannel wherever it is closed or aborted.
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmShdcoWCF>(host, port).Channel;            
        }



        /// <summary>
        /// Logs in through the current channel and returns the service's result code with its
        /// output array and error text.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is saved before the cast, so it is kept for later replays even when
                // the cast below fails.
                g_data_in = p_data_in;
                // The input must be an object array; any other value raises InvalidCastException,
                // which the last handler turns into a COMException carrying only its message.
                object[] infoin = (object[])p_data_in;             
                object[] infoout;
                int retorno = com.ProgramLogin(infoin, out infoout, out p_txtError);
                p_data_out = infoout;
                return retorno;
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                // A communication error does not throw: it returns 0, with p_data_out set to the
                // boxed integer 0 and the error message placed in p_txtError.
                p_data_out = 0;
                p_txtError = ece.Message;                
                return 0;
            }
            catch (System.TimeoutException toe)
            {
                // A time-out is handled the same way, so the caller has to inspect p_txtError to
                // notice either failure.
                p_data_out = 0;
                p_txtError = toe.Message;                
                return 0;
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException(Ex.Message);
            }
        }
        /// <summary>
        /// Sends a general request to the service and returns its result code and output array,
        /// without reconnecting on any error.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] infoin;
            // DBNull becomes the one-element array {""}; any other value must be an object array,
            // and that cast runs before the try.
            if (pDataIN is System.DBNull) 
            { 
                infoin = new object[1]; 
                infoin[0] = ""; 
            }
            else 
            { 
                infoin = (object[])pDataIN; 
            }
            try
            {
                object[] infoout;
                int retorno = com.Generic(infoin, out infoout);
                
                pDataOUT = infoout;                
                return retorno;
                
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                // A communication error is reported as its type name joined to the inactivity
                // text, with no retry.
                throw new System.Runtime.InteropServices.COMException((string)(ece.GetType().FullName+Message));
            }
            catch (System.TimeoutException toe)
            {
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + Message));
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + Ex.Message));
            }
                        
        }
        /// <summary>
        /// Returns the service's current date and time.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                // From this method on, the type name and the message are separated by two spaces.
                throw new System.Runtime.InteropServices.COMException((string)(ece.GetType().FullName+"  " +Message));
            }
            catch (System.TimeoutException toe)
            {
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + "  " + Message));
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + "  " + Ex.Message));
            }
        }
        /// <summary>
        /// Passes a program code to the service and reports any failure as a COMException, without
        /// retrying.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                throw new System.Runtime.InteropServices.COMException((string)(ece.GetType().FullName + "  " + Message));
            }
            catch (System.TimeoutException toe)
            {
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + "  " + Message));
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + "  " + Ex.Message));
            }
        }
        /// <summary>
        /// Sends a program array and three string arguments and returns the array the service sends
        /// back through pDataOUT.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast runs inside the try, so a non-array input arrives as a COMException
                // that starts with System.InvalidCastException.
                object[] infoin1 = (object[])pArrPrograma;
                object[] infoout;                
                com.BuscarPathProgramaArreglo(infoin1, pStParams, pStTipUsua, pStCodUsua, out infoout);               
                pDataOUT = infoout;                          
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                throw new System.Runtime.InteropServices.COMException((string)(ece.GetType().FullName + "  " + Message));
            }
            catch (System.TimeoutException toe)
            {
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + "  " + Message));
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + "  " + Ex.Message));
            }
        }
        /// <summary>
        /// Sends an object array to the service and returns its integer result.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] infoin1 = (object[])pDataIN;
               
                return com.GenerarRMT(infoin1);

            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                throw new System.Runtime.InteropServices.COMException((string)(ece.GetType().FullName + "  " + Message));
            }
            catch (System.TimeoutException toe)
            {
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + "  " + Message));
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + "  " + Ex.Message));
            }
        }
        /// <summary>
        /// Sends an object array to the service with no result; as in the methods above, the cast
        /// runs inside the try.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] infoin1 = (object[])pDataIN;
                com.AsignaEmpresa(infoin1);
               
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                throw new System.Runtime.InteropServices.COMException((string)(ece.GetType().FullName + "  " + Message));
            }
            catch (System.TimeoutException toe)
            {
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + "  " + Message));
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + "  " + Ex.Message));
            }
        }
        /// <summary>
        /// Runs a request through the service and returns its result code, output array and error
        /// text; a communication error leads to a single reconnect and resend.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] infoin1 = (object[])pDataIN;                
                object[] infoout;                
                int retorno = com.EjecutarSQL(infoin1, out infoout, out pStError);                
                pDataOUT = infoout;                
                return retorno;
            }
            catch (System.ServiceModel.FaultException faultEx)
            {
                throw new System.Runtime.InteropServices.COMException(faultEx.Message);
            }
            catch (System.ServiceModel.CommunicationException ece)
            {
                // After the reconnect the input is cast again, because the array from the try
                // block is out of scope here, and the same request is sent once more.
                InicializaServer();

                object[] infoin1 = (object[])pDataIN;
                object[] infoout;
                int retorno = com.EjecutarSQL(infoin1, out infoout, out pStError);
                pDataOUT = infoout;
                return retorno;
            }
            catch (System.TimeoutException toe)
            {
                // The service may have run the statement before the time-out, so it is not sent
                // again: this reconnects and logs in again, then reports the time-out.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException((string)(toe.GetType().FullName + "  " + Message));
            }
            catch (Exception Ex)
            {
                throw new System.Runtime.InteropServices.COMException((string)(Ex.GetType().FullName + "  " + Ex.Message));
            }
        }
        #region Implementación de IDisposable

        private void OnChannelFaulted(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Releases the channel, if one exists, without reconnecting.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // Close on a faulted channel would throw, so a faulted channel is aborted instead.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                {
                    try
                    {
                        ((IClientChannel)com).Close();
                    }
                    catch
                    {
                        ((IClientChannel)com).Abort();
                        // If the close fails, the channel is aborted to release it, and the
                        // original exception is then rethrown to the caller.
                        throw;
                    }
                }
            }
        }
        #endregion
    }
}
