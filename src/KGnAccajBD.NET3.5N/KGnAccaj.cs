/*
 * Exposes a COM-visible object that passes calls from COM clients to a WCF channel of type
 * IKGnAccajWCF and converts failures into COMException. Set_Appserver must run first to build the
 * channel from a host and port. ProgramLogin then records its input, so that after a communication
 * failure or timeout several methods can rebuild the channel, log in again with the same data, and
 * repeat the call once. Incoming COM variants are reshaped into the object[] arguments the
 * contract expects, and DBNull becomes a one-element array holding an empty string. Dispose closes
 * or aborts the channel depending on its state.
 */
using System;
using System.Runtime.InteropServices;
using KGnAccajBD.ServiceReference;
using KactusDiscovery;

namespace KGnAccajBD
{
    /// <summary>
    /// COM-facing contract with a fixed GUID. Its signatures use Object and out parameters where
    /// the WCF contract uses object[], and the class converts between the two.
    /// </summary>
    [Guid("DA90CCA0-5620-4DA3-9B7E-89B4D2469180")]
    [ComVisible(true)]
    public interface IKGnAccaj
    {
        void Set_Appserver(String host, string port);
        Int32 ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError);
        Int32 Generic(Object pDataIN, out Object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT);
        Int32 GenerarRMT(object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        Int32 EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }

    /// <summary>
    /// The fixed class GUID and ProgId let COM clients create the object by name, and AutoDual
    /// publishes the public members on a dual class interface. Calls through both IKGnAccaj and
    /// Midas.IAppServer go to the same com channel.
    /// </summary>
    [Guid("4F0BC5A8-4F78-4FEC-9E35-1EF21FEDA47C")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("KGnAccajBD.KGnAccaj")]
    [ComVisible(true)]
    public class KGnAccaj : IKGnAccaj, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Created by Set_Appserver and replaced on each reconnect. It is null until Set_Appserver
        /// runs, so any earlier call throws a NullReferenceException inside its try, and the final
        /// catch wraps it.
        /// </summary>
        private IKGnAccajWCF com;

        /// <summary>
        /// Fixed user-facing text. It is appended to the exception type name when a timeout, and in
        /// some methods a communication failure, is reported without a retry.
        /// </summary>
        private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// g_data_in keeps the last input given to ProgramLogin so InicializaServer can replay it.
        /// g_data_out only receives the output of that replay.
        /// </summary>
        private Object g_data_in, g_data_out;
        /// <summary>
        /// Error text from the replayed login. It becomes the COMException message when the replay
        /// returns 1.
        /// </summary>
        private String g_Txterror;
        /// <summary>
        /// Host and port from the last Set_Appserver call, kept so that InicializaServer can
        /// rebuild the channel.
        /// </summary>
        private String g_host;
        private String g_port;

        /// <summary>
        /// Rebuilds the channel from the stored endpoint and repeats the last login, so both
        /// Set_Appserver and ProgramLogin must have run before. Only a result of 1 raises here.
        /// ProgramLogin turns communication failures and timeouts into a return of 0, so an
        /// unreachable server does not stop at this point, and the failure surfaces from the
        /// retried call instead.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        /// <summary>
        /// COM needs this public parameterless constructor to create the object. It opens no
        /// channel, so Set_Appserver is required before any other call.
        /// </summary>
        public KGnAccaj()
        {
        }

        /// <summary>
        /// Stores the endpoint for later reconnects and takes a new channel from ServiceWrapper for
        /// that host and port.
        /// </summary>
        public void Set_Appserver(string host, string port)
        {
            g_host = host;
            g_port = port;
            com = new ServiceWrapper<IKGnAccajWCF>(host, port).Channel;
        }

        /// <summary>
        /// Communication failures and timeouts trigger one reconnect and login, followed by a
        /// single repeat of the call. An exception from that repeat is thrown from inside a catch
        /// block, so the later catch clauses of this try do not wrap it.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            object rpta;
            try
            {
                rpta = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null reply becomes DBNull.Value, so the COM caller receives a Null variant
                // instead of a null reference.
                if (rpta == null) return DBNull.Value;
                return rpta;
            }
            catch (System.ServiceModel.FaultException e)
            {
                // Faults sent back by the service keep only their message and are never retried.
                // This clause must precede the CommunicationException one because FaultException
                // derives from CommunicationException.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                rpta = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (rpta == null) return DBNull.Value;
                return rpta;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                rpta = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (rpta == null) return DBNull.Value;
                return rpta;
            }
            catch (System.Exception e)
            {
                // Any other exception puts its full type name, directly followed by its message,
                // into the COMException text.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Normalises the COM arguments before the call. A null CommandText becomes an empty
        /// string. Params always becomes an object[]: DBNull turns into {""}, an existing array
        /// passes as is, and any other single value v is wrapped as {v}. Retries follow the same
        /// rules as AS_ApplyUpdates.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            object[] MyParams;
            if (Params is object[])
                MyParams = (object[])Params;
            else
            {
                MyParams = new Object[1];
                MyParams[0] = Params;
            }
            object rpta;
            try
            {
                rpta = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref MyParams, ref OwnerData);
                // After every successful call, Params is reset to an empty string, so whatever the
                // service writes back into MyParams does not reach the caller.
                Params = "";
                return rpta;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                rpta = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref MyParams, ref OwnerData);
                Params = "";
                return rpta;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                rpta = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref MyParams, ref OwnerData);
                Params = "";
                return rpta;
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Data that is not DBNull is cast straight to object[]. The cast sits before the try, so a
        /// non-array value reaches the caller as an InvalidCastException, not a COMException.
        /// DBNull becomes {""}.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] MyData;
            if (!(Data is DBNull))
                MyData = (object[])Data;
            else
            {
                MyData = new Object[1];
                MyData[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, MyData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Here only communication failures get the reconnect and retry. A timeout is
                // reported with the type name and the inactivity text.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, MyData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Uses the same error handling as AS_DataRequest but needs no argument conversion.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// OwnerData goes to the service by reference, and the retry after a reconnect reuses
        /// whatever value the failed attempt left in it.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// Unlike the other provider calls, a communication failure is not retried here. It is
        /// reported with its own message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// The input is stored before the call, so even a login that fails becomes the data
        /// InicializaServer replays. The input must be an object[] or null. Any other value throws
        /// InvalidCastException, which the final catch wraps. Communication failures and timeouts
        /// do not throw: the method returns 0, sets p_data_out to a boxed 0, and puts the exception
        /// message in p_txtError.
        /// </summary>
        public int ProgramLogin(Object p_data_in, out Object p_data_out, out String p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                Object[] MyDataOUT;
                int l_valor = com.ProgramLogin((object[])p_data_in, out MyDataOUT, out p_txtError);
                p_data_out = MyDataOUT;
                return l_valor;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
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
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
        }

        /// <summary>
        /// Applies the same DBNull-to-{""} conversion as AS_DataRequest, with the cast of other
        /// values also outside the try. There is no retry: communication failures and timeouts are
        /// both reported with the type name and the inactivity text.
        /// </summary>
        public int Generic(Object pDataIN, out Object pDataOUT)
        {
            Object[] MyData;
            if (pDataIN is DBNull)
            {
                MyData = new Object[1];
                MyData[0] = "";
            }
            else
                MyData = (object[])pDataIN;
            try
            {
                Object[] MyDataOUT;
                int l_valor = com.Generic(MyData, out MyDataOUT);
                pDataOUT = MyDataOUT;
                return l_valor;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + e.Message);
            }
        }

        /// <summary>
        /// This method and the four after it never retry. Their messages put two spaces between the
        /// exception type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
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
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(Object pArrPrograma, String pStParams, String pStTipUsua, String pStCodUsua, out Object pDataOUT)
        {
            try
            {
                object[] MyDataOUT;
                // The cast of pArrPrograma sits inside the try, so a non-array argument comes back
                // as a COMException naming InvalidCastException. The service's output array is
                // handed back boxed as an Object.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out MyDataOUT);
                pDataOUT = MyDataOUT;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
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
                // The service's integer result is returned unchanged.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(Object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        /// <summary>
        /// This is the only method outside the provider calls that reconnects and retries once
        /// after a communication failure or timeout. Each retry block repeats the cast and the
        /// call, and an exception there escapes without COMException wrapping.
        /// </summary>
        public Int32 EjecutarSQL(Object pDataIN, out Object pDataOUT, out String pStError)
        {
            try
            {
                object[] MyDataOUT;
                int l_valor = com.EjecutarSQL((object[])pDataIN, out MyDataOUT, out pStError);
                pDataOUT = MyDataOUT;
                return l_valor;
            }
            catch (System.ServiceModel.FaultException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                object[] MyDataOUT;
                int l_valor = com.EjecutarSQL((object[])pDataIN, out MyDataOUT, out pStError);
                pDataOUT = MyDataOUT;
                return l_valor;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object[] MyDataOUT;
                int l_valor = com.EjecutarSQL((object[])pDataIN, out MyDataOUT, out pStError);
                pDataOUT = MyDataOUT;
                return l_valor;
            }
            catch (System.Exception e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted channel is aborted, because Close on a faulted WCF channel throws; otherwise
        /// the channel is closed normally. The cast relies on the WCF channel object also
        /// implementing IClientChannel. Nothing happens if Set_Appserver never ran.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
                if (((System.ServiceModel.IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((System.ServiceModel.IClientChannel)com).Abort();
                else
                    ((System.ServiceModel.IClientChannel)com).Close();
        }

    }
}
