/*
 * Logs in to the application server through the bridge, stores two records under the provider
 * Empleados, reads every record back and prints the server date. ComBridge2 is used through two
 * interfaces: IComBridge for the login and server calls, and Midas.IAppServer for the
 * data-provider calls. The server is named with Set_Appserver before ProgramLogin runs, and the
 * data calls run only when the login returned 0.
 */
using System;
using System.Text;
using ComBridge;
namespace Example
{
    /// <summary>
    /// Does what the desktop client does through COM with the class that ProgId
    /// KNmRplnsBD.KNmRplns names. Arguments: server (host:port), service name, user, password.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            ComBridge2 bridge = new ComBridge2();
            IComBridge server = bridge;
            Midas.IAppServer provider = bridge;

            server.Set_Appserver(args[0], args[1]);
            object login;
            string error;
            int result = server.ProgramLogin(new object[] { args[2], args[3] }, out login, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + error);
            if (result == 0)
            {
                int errors, recsOut;
                // param starts as DBNull, which the tests pass to mean no filter.
                object ownerData = null, param = DBNull.Value;
                provider.AS_ApplyUpdates("Empleados", Encoding.UTF8.GetBytes("1;Ana\n2;Luis"), 0, out errors, ref ownerData);
                // Count -1 asks for no limit, and the packet that comes back is UTF-8 text with
                // one record a line.
                object records = provider.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref param, ref ownerData);
                Console.WriteLine("RecsOut: " + recsOut);
                Console.WriteLine(Encoding.UTF8.GetString((byte[])records));
                Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            }
            // After Dispose the bridge's channel is closed, and RuleTests expects later calls on
            // it to throw COMException.
            bridge.Dispose();
        }
    }
}
