// Plain stand-in for the application server, a host program of its own that is not rebuilt here.
// It serves the bridge's contract over net.tcp, one instance per session, and answers each call
// from its input and from one in-memory store (provider name -> records) shared by all sessions.
// A data packet is a byte[] of UTF-8 text, one record or item a line.
// Run: AppServer.exe <port> <name>; it prints one line per call and runs until it is stopped.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Text;
using System.Threading;
using ComBridge.ServiceReference;
namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServerStandIn : IAppServerService
    {
        static readonly Dictionary<string, List<string>> store = new Dictionary<string, List<string>>();
        string user;
        string company;

        static void Main(string[] args)
        {
            Open(int.Parse(args[0]), args[1]);
            Console.WriteLine("AppServer listening on net.tcp://localhost:" + args[0] + "/" + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Opens the host at net.tcp://localhost:{port}/{name} and returns it, so that a caller
        /// can abort it and open it again.
        /// </summary>
        public static ServiceHost Open(int port, string name)
        {
            ServiceHost host = new ServiceHost(typeof(AppServerStandIn));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + port + "/" + name);
            host.Open();
            return host;
        }

        static string Text(object value)
        {
            byte[] bytes = value as byte[];
            if (bytes != null)
                return Encoding.UTF8.GetString(bytes);
            object[] items = value as object[];
            if (items != null)
                return "{ " + string.Join(", ", items.Select(Text)) + " }";
            return Convert.ToString(value);
        }

        static byte[] Packet(IEnumerable<string> lines)
        {
            return Encoding.UTF8.GetBytes(string.Join("\n", lines));
        }

        void Call(string operation, params object[] args)
        {
            Console.WriteLine(operation + "(" + string.Join(", ", args.Select(Text)).Replace("\n", " | ") + ")");
            if (user == null && operation != "ProgramLogin")
                throw new FaultException("Sesion no iniciada");
        }

        static List<string> Records(string provider)
        {
            List<string> records;
            if (!store.TryGetValue(provider, out records))
                throw new FaultException("Proveedor " + provider + " no existe");
            return records;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Call("AS_ApplyUpdates", ProviderName, Delta, MaxErrors, OwnerData);
            lock (store)
            {
                if (!store.ContainsKey(ProviderName))
                    store[ProviderName] = new List<string>();
                store[ProviderName].AddRange(Text(Delta).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Call("AS_GetRecords", ProviderName, Count, Options, CommandText, Params, OwnerData);
            string key = Params != null && Params.Length > 0 ? Params[0] as string : null;
            lock (store)
            {
                IEnumerable<string> records = Records(ProviderName);
                if (!string.IsNullOrEmpty(key))
                    records = records.Where(r => r.StartsWith(key));
                if (Count >= 0)
                    records = records.Take(Count);
                List<string> found = records.ToList();
                RecsOut = found.Count;
                return Packet(found);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Call("AS_DataRequest", ProviderName, Data);
            return Packet(Data.Select(Text));
        }

        public object AS_GetProviderNames()
        {
            Call("AS_GetProviderNames");
            lock (store)
                return Packet(store.Keys.OrderBy(k => k, StringComparer.Ordinal));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Call("AS_GetParams", ProviderName, OwnerData);
            lock (store)
                return Records(ProviderName).Count;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Call("AS_RowRequest", ProviderName, Row, RequestType, OwnerData);
            List<string> records;
            lock (store)
            {
                store.TryGetValue(ProviderName, out records);
                string found = records == null ? null : records.FirstOrDefault(r => r.StartsWith(Text(Row)));
                return found == null ? null : Packet(new[] { found });
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Call("AS_Execute", ProviderName, CommandText, Params, OwnerData);
            string key = Text(Params);
            List<string> records;
            lock (store)
            {
                store.TryGetValue(ProviderName, out records);
                OwnerData = records == null ? 0 : records.RemoveAll(r => r.StartsWith(key));
            }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("ProgramLogin", pDataIN);
            string name = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            string password = pDataIN != null && pDataIN.Length > 1 ? pDataIN[1] as string : null;
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password))
            {
                pDataOUT = new object[0];
                pStError = "Usuario o clave invalida";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Call("Generic", pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Call("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Call("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Call("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            string folder = string.IsNullOrEmpty(company) ? "" : company + "/";
            pDataOUT = pArrPrograma.Select(code => (object)(folder + Text(code) + ".exe")).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Call("GenerarRMT", pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Call("AsignaEmpresa", pDataIN);
            company = Text(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Call("EjecutarSQL", pDataIN);
            if (string.IsNullOrEmpty(Text(pDataIN[0])))
            {
                pDataOUT = new object[0];
                pStError = "Sentencia vacia";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
