/*
 * COM-visible contract with a fixed GUID through which COM clients set the service address and run
 * login, generic data, server date, path lookup and SQL calls that KSoActin relays to a remote
 * service.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KSoActinBD
{
    [ComVisible(true)]
    [GuidAttribute("9BF6EE1A-D13D-40A5-9C8A-8CC8BDFD4D35")]
    public interface IKSoActin
    {
        /// <summary>
        /// Must be called first, because every other member of the implementation uses the channel
        /// built here.
        /// </summary>
        void Set_Appserver(string direccion, string nombreEndpoint);
        #region ImplementacionIIQProg
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        #endregion
    }
}
