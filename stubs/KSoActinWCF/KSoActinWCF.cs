// Stand-in del servidor de aplicaciones: atiende el contrato IKSoActinWCF por net.tcp, una instancia por sesión,
// y responde con lo que recibe cada llamada y con el estado de la sesión. No es el servidor real.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KSoActinBD.ServiceReference;

namespace KSoActinWCF
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class ServidorKSoActin : IKSoActinWCF
    {
        static readonly Dictionary<string, List<string>> registros = new Dictionary<string, List<string>>();
        private string usuario;
        private string empresa = "";

        public static void Main(string[] args)
        {
            string direccion = "net.tcp://localhost:" + (args.Length > 0 ? args[0] : "8523") + "/KSoActinWCF";
            ServiceHost host = new ServiceHost(typeof(ServidorKSoActin));
            host.AddServiceEndpoint(typeof(IKSoActinWCF), new NetTcpBinding(SecurityMode.None), direccion);
            host.Open();
            Console.WriteLine("Escuchando en " + direccion);
            Thread.Sleep(Timeout.Infinite);
        }

        #region Sesion
        private static string Texto(object valor)
        {
            object[] arreglo = valor as object[];
            return arreglo == null ? Convert.ToString(valor) : "{" + string.Join(", ", arreglo.Select(Texto)) + "}";
        }

        private void Recibir(string operacion, params object[] argumentos)
        {
            Console.WriteLine(operacion + Texto(argumentos));
            if (usuario == null) throw new FaultException(operacion + ": la sesión no ha ingresado, llame primero ProgramLogin");
        }

        private static List<string> Proveedor(string nombre)
        {
            List<string> lista;
            if (!registros.TryGetValue(nombre, out lista)) registros[nombre] = lista = new List<string>();
            return lista;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Console.WriteLine("ProgramLogin" + Texto(pDataIN));
            string usuarioIN = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            pDataOUT = new object[] { usuarioIN };
            if (usuarioIN == "") { pStError = "Usuario no informado, ingreso rechazado"; return 1; }
            usuario = usuarioIN;
            pStError = "";
            return 0;
        }
        #endregion

        #region Midas
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Recibir("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (registros) Proveedor(ProviderName).Add(Texto(Delta));
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Recibir("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            string[] leidos;
            lock (registros) leidos = Proveedor(ProviderName).Take(Count == -1 ? int.MaxValue : Count).ToArray();
            RecsOut = leidos.Length;
            return string.Join("\n", leidos);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Recibir("AS_DataRequest", ProviderName, Data);
            return Texto(Data);
        }

        public object AS_GetProviderNames()
        {
            Recibir("AS_GetProviderNames");
            lock (registros) return string.Join(",", registros.Where(p => p.Value.Count > 0).Select(p => p.Key));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Recibir("AS_GetParams", ProviderName, OwnerData);
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Recibir("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Recibir("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }
        #endregion

        #region Servicios
        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibir("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Recibir("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Recibir("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Recibir("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Select(p => (object)Path.Combine(empresa, Convert.ToString(p))).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibir("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibir("AsignaEmpresa", pDataIN);
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibir("EjecutarSQL", pDataIN);
            string sentencia = Convert.ToString(pDataIN[0]).Trim();
            pDataOUT = new object[] { sentencia };
            if (sentencia == "") { pStError = "Sentencia SQL vacía"; return 1; }
            pStError = "";
            return 0;
        }
        #endregion
    }
}
