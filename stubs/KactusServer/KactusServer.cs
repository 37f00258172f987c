// Stand-in for the Kactus application server, which can't be had here: a plain WCF host of IKGnAccajWCF
// on net.tcp, so that KGnAccaj's code runs. It has no database: each session keeps its user, its company
// and the data packets saved under each provider's name, and every answer is computed from those and the
// call's arguments. Under Mono's WCF, slots declared object carry byte[], strings, numbers or null only.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Threading;
using KGnAccajBD.ServiceReference;

namespace KactusServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class KactusService : IKGnAccajWCF
    {
        private string usuario = "";
        private string empresa = "";
        private readonly Dictionary<string, object> paquetes = new Dictionary<string, object>();

        private static string Texto(object[] datos)
        {
            return datos.Length + "[" + string.Join(",", Array.ConvertAll(datos, Convert.ToString)) + "]";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string user = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[0];
            if (user == "")
            {
                pStError = "Usuario no valido";
                return 1;
            }
            usuario = user;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            empresa = Convert.ToString(pDataIN[0]);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            paquetes[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            if (CommandText == null)
                throw new FaultException("CommandText nulo");
            object paquete;
            paquetes.TryGetValue(ProviderName, out paquete);
            RecsOut = paquete == null ? 0 : 1;
            OwnerData = CommandText + ":" + Texto(Params);
            return paquete;
        }

        public object AS_GetProviderNames()
        {
            return string.Join(",", paquetes.Keys);
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return ProviderName + ".Params";
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            OwnerData = RequestType;
            return Row;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return ProviderName + ":" + Texto(Data);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            OwnerData = ProviderName + ":" + CommandText + ":" + Params;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = new object[] { usuario, Texto(pDataIN) };
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Codigo de programa vacio");
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = Array.ConvertAll(pArrPrograma, p => (object)(empresa + "/" + p + ".exe " + pStParams + " " + pStTipUsua + " " + pStCodUsua));
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string sql = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[0];
            if (sql == "")
            {
                pStError = "Sentencia SQL vacia";
                return 1;
            }
            pDataOUT = new object[] { usuario, sql };
            pStError = "";
            return 0;
        }
    }

    public static class Program
    {
        public static ServiceHost Abrir(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(KactusService));
            host.AddServiceEndpoint(typeof(IKGnAccajWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + puerto + "/IKGnAccajWCF");
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(int.Parse(args[0]));
            Console.WriteLine("Kactus (stand-in) en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
