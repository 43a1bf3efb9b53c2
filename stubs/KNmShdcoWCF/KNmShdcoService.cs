// Plain stand-in for the back end's WCF service, which can't be had here. It hosts the contract
// IKNmShdcoWCF over net.tcp on this machine, prints each call it receives and answers from the
// values it receives. Start: mono stubs/KNmShdcoWCF/bin/Debug/net48/KNmShdcoWCF.exe PORT
using System;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmShdcoBD.ServiceReference;
namespace KNmShdcoWCF
{
    // Mono's WCF sends a fault's own text to the client only when exception details are included.
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmShdcoService : IKNmShdcoWCF
    {
        /// <summary>
        /// The user this session logged in as, or null before ProgramLogin accepted one.
        /// </summary>
        string usuario = null;

        static void Main(string[] args)
        {
            ServiceHost host = Hospedar(args[0]);
            Console.WriteLine("KNmShdcoWCF escucha en " + host.Description.Endpoints[0].Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the service at net.tcp://localhost:PORT/IKNmShdcoWCF, the address that
        /// KactusDiscovery.ServiceWrapper builds for "localhost" and PORT.
        /// </summary>
        public static ServiceHost Hospedar(string port)
        {
            ServiceHost host = new ServiceHost(typeof(KNmShdcoService));
            host.AddServiceEndpoint(typeof(IKNmShdcoWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/IKNmShdcoWCF");
            host.Open();
            return host;
        }

        static string Texto(object valor)
        {
            if (valor == null) return "null";
            if (valor is object[]) return "[" + string.Join(", ", ((object[])valor).Select(Texto)) + "]";
            if (valor is string) return "\"" + valor + "\"";
            return valor.ToString();
        }

        /// <summary>
        /// Prints the call and refuses it with a fault when the session has not logged in. The
        /// text it returns names the session's user, the operation and the values received.
        /// </summary>
        string Recibir(string operacion, params object[] valores)
        {
            string linea = operacion + "(" + string.Join(", ", valores.Select(Texto)) + ")";
            Console.WriteLine(linea);
            if (operacion != "ProgramLogin" && usuario == null)
                throw new FaultException("La sesion no ha ingresado: llame antes a ProgramLogin");
            return usuario + ": " + linea;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibir("ProgramLogin", (object)pDataIN);
            pDataOUT = null;
            pStError = "";
            if (pDataIN == null || pDataIN.Length < 1 || string.IsNullOrEmpty(pDataIN[0] as string)) pStError = "Falta el usuario";
            else if (pDataIN.Length < 2 || string.IsNullOrEmpty(pDataIN[1] as string)) pStError = "Falta la clave";
            if (pStError != "") return 1;
            usuario = (string)pDataIN[0];
            pDataOUT = new object[] { usuario };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Recibir("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            string texto = Recibir("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Count;
            return texto;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Recibir("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            return Recibir("AS_GetProviderNames");
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Recibir("AS_GetParams", ProviderName, OwnerData);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Recibir("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Recibir("AS_Execute", ProviderName, CommandText, Params, OwnerData);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibir("Generic", (object)pDataIN);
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
            pDataOUT = pArrPrograma.Select(programa => (object)(programa + " " + pStParams + " " + pStTipUsua + " " + pStCodUsua)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibir("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibir("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibir("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
