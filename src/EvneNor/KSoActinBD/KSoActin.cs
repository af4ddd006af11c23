/*
 * Relays COM and Midas IAppServer calls to a session-based WCF service through the channel `com`
 * that Set_Appserver builds, so Set_Appserver has to run before any other call. Each method turns
 * COM variant arguments into the object[] shapes the contract needs, replacing DBNull with a
 * one-item array holding an empty string. It rethrows service faults and other errors as
 * COMException. On a CommunicationException, and for a few methods also a TimeoutException, some
 * methods call InicializaServer. That method rebuilds the channel from the stored address and
 * endpoint and replays the last ProgramLogin input, after which the original call is tried once
 * more. The retry is outside any try block, so its own exceptions reach the caller unwrapped.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Midas;
using KSoActinBD;
using KSoActinBD.ServiceReference;
using KactusDiscovery;

namespace KSoActinBD
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual), GuidAttribute("2C4DC301-7276-47D6-AE52-872EA6064F17"), ProgIdAttribute("KSoActinBD.KSoActin")]
    public class KSoActin : IKSoActin, IAppServer, IDisposable
    {
        /// <summary>
        /// Fixed user-facing text about an inactivity timeout; several catch blocks append it to
        /// the exception type name instead of the exception's own message.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Service channel; it stays null until Set_Appserver runs and is replaced on every
        /// reconnect.
        /// </summary>
        private IKSoActinWCF com;
        /// <summary>
        /// Input of the most recent ProgramLogin call, kept so InicializaServer can log in again on
        /// a new channel.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        /// <summary>
        /// Error text from a replayed login; it becomes the COMException message when that login
        /// returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Address and endpoint name saved by Set_Appserver so InicializaServer can rebuild the
        /// same channel.
        /// </summary>
        private string g_direccion;
        private string g_nombreEndpoint;

        #region Server
        /// <summary>
        /// Reconnects and logs in again with the saved input. It is meaningful only after both
        /// Set_Appserver and ProgramLogin have run.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_direccion, g_nombreEndpoint);
            // Only a return of 1 is treated as failure. If the login itself hits a communication
            // or timeout error, ProgramLogin returns 0, so no exception is thrown here and the
            // caller goes on to retry.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1) throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string direccion, string nombreEndpoint)
        {
            g_direccion = direccion;
            g_nombreEndpoint = nombreEndpoint;
            com = new ServiceWrapper<IKSoActinWCF>(direccion, nombreEndpoint).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        #endregion

        /// <summary>
        /// A faulted channel is aborted because closing a WCF channel in the Faulted state throws;
        /// any other state gets an orderly Close.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
        }

        #region Implementation of Midas.IAppServer
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref Object OwnerData)
        {
            object resultado;
            // FaultException derives from CommunicationException, so its catch must stay first or
            // service faults would trigger a reconnect instead of being reported. TimeoutException
            // is separate and needs its own handler.
            try
            {
                resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is turned into DBNull.Value so the COM caller receives a null
                // variant rather than an empty reference.
                if (resultado == null)
                    return DBNull.Value;
                else
                    return resultado;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException) { InicializaServer(); resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); if (resultado == null) return DBNull.Value; else return resultado; }
            catch (TimeoutException) { InicializaServer(); resultado = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData); if (resultado == null) return DBNull.Value; else return resultado; }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Normalizes the COM arguments before the call. A null CommandText becomes "". A DBNull
        /// Params becomes "" and is then wrapped, giving { "" }, and a scalar such as 5 becomes { 5
        /// }. An existing object[] is passed through as is. A reconnect and retry happens on either
        /// a communication or a timeout error.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null) CommandText = "";
            if (Params is DBNull) Params = "";
            object[] retorno;
            if (Params is object[]) retorno = (object[])Params; else retorno = new object[] { Params };
            object resultado;
            try
            {
                resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref retorno, ref OwnerData);
                // Params is always handed back to the caller as "", so any change the service
                // makes to retorno is never returned.
                Params = "";
                return resultado;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException) { InicializaServer(); resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref retorno, ref OwnerData); Params = ""; return resultado; }
            catch (TimeoutException) { InicializaServer(); resultado = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref retorno, ref OwnerData); Params = ""; return resultado; }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] retorno;
            // The cast runs before the try block, so input that is neither DBNull nor object[]
            // raises InvalidCastException without being converted to COMException.
            if (!(Data is DBNull)) retorno = (object[])Data; else retorno = new object[] { "" };
            try
            {
                // Only a communication failure leads to a reconnect; a timeout is reported with
                // the inactivity message.
                return com.AS_DataRequest(ProviderName, retorno);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException) { InicializaServer(); return com.AS_DataRequest(ProviderName, retorno); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Retries once after a communication failure and reports a timeout with the inactivity
        /// message.
        /// </summary>
        public Object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException) { InicializaServer(); return com.AS_GetProviderNames(); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames. OwnerData passes through to the service by
        /// reference.
        /// </summary>
        public Object AS_GetParams(string ProviderName, ref Object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException) { InicializaServer(); return com.AS_GetParams(ProviderName, ref OwnerData); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Same error handling as AS_GetProviderNames. Row is passed to the service without
        /// conversion.
        /// </summary>
        public Object AS_RowRequest(string ProviderName, object Row, int RequestType, ref Object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException) { InicializaServer(); return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Never reconnects: a communication failure is reported straight away with its own
        /// message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref Object Params, ref Object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        #endregion

        #region MetodosImplementacionIQProg

        /// <summary>
        /// Sends the input to the service and returns its result code. A communication or timeout
        /// failure does not throw. Instead it returns 0, sets p_data_out to the integer 0 and puts
        /// the exception message in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the call, so even a failed login replaces the data that later
                // reconnects replay.
                g_data_in = p_data_in;
                object[] dataOut;
                int retVal = com.ProgramLogin((object[])p_data_in, out dataOut, out p_txtError);
                p_data_out = dataOut;
                return retVal;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { p_data_out = 0; p_txtError = ex.Message; return 0; }
            catch (TimeoutException ex) { p_data_out = 0; p_txtError = ex.Message; return 0; }
            catch (Exception ex) { throw new COMException(ex.Message); }
        }

        /// <summary>
        /// DBNull input is sent as { "" }. Communication and timeout failures are reported with the
        /// inactivity message, with no reconnect.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] rIn;
            if (pDataIN is DBNull) rIn = new object[] { "" }; else rIn = (object[])pDataIN;
            try
            {
                object[] dataOut;
                int retVal = com.Generic(rIn, out dataOut);
                pDataOUT = dataOut;
                return retVal;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + ex.Message); }
        }

        /// <summary>
        /// Has no reconnect logic; every failure except a service fault is reported with the
        /// exception type name.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// The cast sits inside the try block, so a non-array pArrPrograma is reported as a
        /// COMException naming InvalidCastException.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] rIn = (object[])pArrPrograma;
                object[] dataOut;
                com.BuscarPathProgramaArreglo(rIn, pStParams, pStTipUsua, pStCodUsua, out dataOut);
                pDataOUT = dataOut;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// Returns the service's integer result. Input handling and errors follow
        /// BuscarPathProgramaArreglo.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] rIn = (object[])pDataIN;
                return com.GenerarRMT(rIn);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// Input handling and errors follow BuscarPathProgramaArreglo.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] rIn = (object[])pDataIN;
                com.AsignaEmpresa(rIn);
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (TimeoutException ex) { throw new COMException(ex.GetType().FullName + "  " + Message); }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        /// <summary>
        /// The only method here that converts input inside the try block and also reconnects on
        /// both communication and timeout errors. The retry converts pDataIN again and sends the
        /// same input once more.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] rIn = (object[])pDataIN;
                object[] dataOut;
                int retVal = com.EjecutarSQL(rIn, out dataOut, out pStError);
                pDataOUT = dataOut;
                return retVal;
            }
            catch (FaultException ex) { throw new COMException(ex.Message); }
            catch (CommunicationException) { InicializaServer(); object[] rIn = (object[])pDataIN; object[] dataOut; int retVal = com.EjecutarSQL(rIn, out dataOut, out pStError); pDataOUT = dataOut; return retVal; }
            catch (TimeoutException) { InicializaServer(); object[] rIn = (object[])pDataIN; object[] dataOut; int retVal = com.EjecutarSQL(rIn, out dataOut, out pStError); pDataOUT = dataOut; return retVal; }
            catch (Exception ex) { throw new COMException(ex.GetType().FullName + "  " + ex.Message); }
        }

        #endregion
    }
}
