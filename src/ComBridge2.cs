/*
 * Exposes a COM object, registered under its ProgId and Guid, that forwards each call to a WCF
 * channel typed as IAppServerService, turning COM variants such as DBNull or single values into
 * the object arrays the contract expects. Set_Appserver must run first to build the channel, and
 * ProgramLogin keeps its input so that InicializaServer can rebuild the channel and log in again.
 * AS_ApplyUpdates, AS_GetRecords, AS_DataRequest, AS_GetProviderNames, AS_GetParams, AS_RowRequest
 * and EjecutarSQL retry once after a communication failure through InicializaServer. ProgramLogin
 * reports communication failures and timeouts through its outputs, and the other failure paths
 * raise a COMException. Dispose closes or aborts the channel that is current at that moment.
 */
using System;
using System.ServiceModel;

using System.Runtime.InteropServices;
using KactusDiscovery;
namespace ComBridge
{
    /// <summary>
    /// AutoDual makes COM generate a dual class interface, so early-bound and late-bound clients
    /// can reach the public methods, including the Midas.IAppServer ones, on the class itself.
    /// </summary>
    [
        ClassInterface(ClassInterfaceType.AutoDual),
        ComVisible(true),
        ProgId("KNmRplnsBD.KNmRplns"),
        Guid("7BD3ED75-5159-460C-88B5-DE005F129ACB")
    ]
    
    public class ComBridge2 : IComBridge, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs, so any call made before it fails, and that failure is
        /// reported through the generic catch as a COMException. It is replaced, and the old
        /// channel aborted, each time InicializaServer reconnects.
        /// </summary>
        ServiceReference.IAppServerService com;
        /// <summary>
        /// Holds the input of the last ProgramLogin call so that InicializaServer can send the same
        /// login again after it rebuilds the channel.
        /// </summary>
        object g_data_in;
        /// <summary>
        /// Written only by the login that InicializaServer replays. A boxed int here means that
        /// login failed on communication or timed out.
        /// </summary>
        object g_data_out;
        /// <summary>
        /// Holds the error text from the replayed login, which becomes the COMException message
        /// when the reconnect fails.
        /// </summary>
        string g_Txterror;
        /// <summary>
        /// Holds the two values from the last Set_Appserver call, which InicializaServer passes to
        /// Set_Appserver again.
        /// </summary>
        string g_server;
        string g_serviceName;




        /// <summary>
        /// Fixed text appended after the exception type name for timeouts, and for communication
        /// failures in methods that do not retry, so the COM caller sees this text instead of the
        /// original exception message.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// On a communication failure, logs in again and retries only once. An error in the retry is
        /// not caught here and reaches the COM caller without being converted. A timeout is not
        /// retried, because the server may already have applied the delta.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName,
             object Delta, int MaxErrors,
             out int ErrorCount, ref object OwnerData)
        {
            object res;
            try
            {
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reply is returned as DBNull.Value, which COM interop marshals as a Null
                // variant rather than an Empty one.
                if (res == null)
                        return DBNull.Value;
                return res;

            }
            catch(System.ServiceModel.FaultException e)
            {
                    
                // This handler must stay ahead of the CommunicationException handler, because
                // FaultException derives from it. Otherwise a fault raised by the service would
                // trigger a reconnect and a resend.
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // If the replayed login fails, InicializaServer throws a COMException and the call
                // below never runs.
                InicializaServer();
                res = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (res == null)
                    return DBNull.Value;
                return res;
            }
            catch (System.TimeoutException e)
            {
                // Only the exception type name and the fixed Message reach the caller. The
                // timeout's own text is dropped.
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count,
                          out int RecsOut, int Options,
                          string CommandText, ref object Params,
                          ref object OwnerData)
        {
            // A null CommandText is sent as an empty string.
            if(CommandText == null)
            {
                CommandText = "";
            }
            // A DBNull Params becomes "" and then goes through the wrapping below, so it reaches
            // the service as { "" }.
            if (Params is DBNull)
            {
                Params = "";
            }

            object [] myParams;
            // An object array is passed as it is. Any other single value is wrapped, so 5 is sent
            // as { 5 }.
            if (Params is object[])
                myParams = (object[])Params;
            else
            {
                myParams = new object[1];
                myParams[0] = Params;
            }
            try
            {
                // The array that comes back in myParams is not copied to the caller. Params is
                // always reset to "" after a successful call.
                object res = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref myParams, ref OwnerData);
                Params = "";
                return res;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object res2 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref myParams, ref OwnerData);
                Params = "";
                return res2;
            }
            catch (System.TimeoutException)
            {
                // Unlike the other methods here, a timeout on this call also rebuilds the channel
                // and resends once.
                InicializaServer();
                object res2 = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref myParams, ref OwnerData);
                Params = "";
                return res2;
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }

        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] inputArray1;
            // Data must be DBNull or an object array. DBNull is sent as the one-element array { ""
            // }.
            if (!(Data is DBNull))
                inputArray1 = (object[])Data;
            else
            {
                inputArray1 = new object[1];
                inputArray1[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, inputArray1);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, inputArray1);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }
        
        public object AS_GetProviderNames()
        {
            try
            {
                // No input to adapt. The reply object is returned as the service gives it.
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Resent once on the rebuilt channel. A second failure escapes without being
                // converted to a COMException.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        
        
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData is passed by ref, so whatever value the service returns for it goes
                // back to the COM caller.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        
        public object AS_RowRequest(string ProviderName, object Row,
                          int RequestType, ref object OwnerData)
        {
            try
            {
                // Row is forwarded unchanged, with no array wrapping, unlike the parameters of
                // AS_GetRecords and AS_DataRequest.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }
        
        public void AS_Execute(string ProviderName, string CommandText,
                 ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // This method does not reconnect. The communication failure's own message is
                // passed to the caller.
                throw new COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }

        }





        /// <summary>
        /// COM creation needs a public parameterless constructor. No channel exists until
        /// Set_Appserver is called.
        /// </summary>
        public ComBridge2()
        {
        }
        /// <summary>
        /// Rebuilds the channel from the stored connection values and replays the stored login. A
        /// result of 1 from the login, or the output 0 that a communication failure or timeout
        /// leaves, is treated as failure and its error text is raised. If Set_Appserver or
        /// ProgramLogin were never called, the stored values are null.
        /// </summary>
        void InicializaServer()
        {
            // Set_Appserver aborts the current channel before it builds the new one.
            Set_Appserver(g_server, g_serviceName);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1 || g_data_out is int)
                throw new COMException(g_Txterror);
        }
        
        /// <summary>
        /// valueA and valueB go straight to ServiceWrapper and are also stored, so that every
        /// reconnect uses the same values.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {

            g_server = valueA;
            g_serviceName = valueB;
            // Every call builds a new channel. Any earlier channel is aborted first.
            if (com != null)
                ((IClientChannel)com).Abort();
            // The Channel of the wrapper becomes com. Dispose and Set_Appserver cast it to
            // IClientChannel to close or abort it.
            com = new ServiceWrapper<ServiceReference.IAppServerService>(valueA, valueB).Channel;
        }
        
        void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // The input is stored before the cast and the call, so the next reconnect replays
                // exactly this login.
                g_data_in = p_data_in;
                // p_data_in must be an object array. A cast failure lands in the general handler
                // and reaches the caller as a COMException.
                object[] inputArray1 = (object[])p_data_in;
                object[] outputArray1;
                int res;
                res = com.ProgramLogin(inputArray1, out outputArray1, out p_txtError);
                p_data_out = outputArray1;
                return res;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                // No exception reaches the caller here. The outputs become a boxed 0 and the
                // exception message, and the method returns 0, which InicializaServer detects
                // through the is-int test.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.TimeoutException e)
            {
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (System.Exception e)
            {
                throw new COMException(e.Message);
            }

        }
        
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] in1;
            // DBNull is sent as { "" }. Any other value must already be an object array, because
            // the cast below is outside the try.
            if (pDataIN is DBNull)
            {
                in1 = new object[1];
                in1[0] = "";
            }
            else
            {
                in1 = (object[])pDataIN;
            }
            try
            {
                int res;
                object[] out1;

                // Generic does not reconnect. Communication failures and timeouts both produce the
                // type name followed by Message.
                res = com.Generic(in1, out out1);
                pDataOUT = out1;
                return res;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }

        }
        
        public DateTime BuscarFechaServidor()
        {


            try
            {
                // The server's DateTime is returned as it is. Failures in this method join the
                // type name and the text with two spaces.
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);

            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // The program code string is forwarded unchanged. Nothing is returned to the
                // caller.
                com.ActualizarSalidas(pStCodProg);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);

            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }


        public void BuscarPathProgramaArreglo(object pArrPrograma, String pStParams,
            String pStTipUsua, String pStCodUsua, out object pDataOUT)
        {

            try
            {
                // se almacenan los parametros recibidos en el Array de datos
                object[] in1 = (object[])pArrPrograma;
                // The cast above is inside the try, so a non-array pArrPrograma reaches the caller
                // as a COMException that begins with InvalidCastException's type name.
                object[] out1;
                com.BuscarPathProgramaArreglo(in1, pStParams, pStTipUsua, pStCodUsua, out out1);
                // pDataOUT is assigned only when the service call succeeds, because every failure
                // path throws.
                pDataOUT = out1;

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {

            try
            {
                // pDataIN must be an object array. A wrong type becomes a COMException through the
                // general handler.
                object[] in1 = (object[])pDataIN;
                // The service's int result is returned directly to the COM caller.
                return com.GenerarRMT(in1);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);

            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }


        }

        public void AsignaEmpresa(object pDataIN)
        {

            try
            {
                // pDataIN must be an object array. A wrong type becomes a COMException through the
                // general handler.
                object[] in1 = (object[])pDataIN;
                com.AsignaEmpresa(in1);

            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);

            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }


        }

        /// <summary>
        /// The same input is cast again and resent after InicializaServer on a communication
        /// failure. A timeout is not retried, because the server may already have run the SQL.
        /// </summary>
        public Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out String pStError)
        {
            try
            {
                object[] in1 = (object[])pDataIN;
                object[] out1;
                Int32 res = com.EjecutarSQL(in1, out out1, out pStError);
                pDataOUT = out1;
                return res;
            }
            catch(System.ServiceModel.FaultException e)
            {
                throw new COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                // The cast is repeated because the in1 from the try block is not in scope in this
                // handler.
                object[] in1 = (object[])pDataIN;
                object[] out1;
                Int32 res = com.EjecutarSQL(in1,out out1, out pStError);
                pDataOUT = out1;
                return res;
            }
            catch (System.TimeoutException e)
            {
                throw new COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }



        #region IDisposable Members

        /// <summary>
        /// A faulted channel must be aborted, because calling Close on it throws. Only the current
        /// channel is closed; channels replaced by reconnects were aborted by Set_Appserver.
        /// </summary>
        public void Dispose()
        {
            // Nothing to release if Set_Appserver was never called.
            if (com != null)
            {
                // The state is read at dispose time. It decides between Close and Abort.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
        #endregion
    }
}
