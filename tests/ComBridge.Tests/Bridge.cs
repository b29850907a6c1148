using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Text;
using AppServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
namespace ComBridge.Tests
{
    /// <summary>
    /// Opens the application server stand-in in-process on a free loopback port and connects
    /// bridges to it as the desktop client does.
    /// </summary>
    public class Server : IDisposable
    {
        public const string Name = "KNmRplns";
        public readonly int Port;
        public ServiceHost Host;

        public Server()
        {
            // Port 0 lets the system pick a free port, and the listener is stopped at once so that
            // the host can bind that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Host = AppServerStandIn.Open(Port, Name);
        }

        public ComBridge2 Bridge()
        {
            ComBridge2 bridge = new ComBridge2();
            bridge.Set_Appserver("localhost:" + Port, Name);
            return bridge;
        }

        public ComBridge2 Login()
        {
            ComBridge2 bridge = Bridge();
            object dataOut;
            string error;
            // A failed login fails the calling test rather than returning a bridge that has no
            // session.
            Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
            return bridge;
        }

        public void Restart()
        {
            // Abort ends every session at once, and bridges made before it keep their old
            // channels.
            Host.Abort();
            Host = AppServerStandIn.Open(Port, Name);
        }

        public void Dispose()
        {
            Host.Abort();
        }

        public static byte[] Packet(string text)
        {
            return Encoding.UTF8.GetBytes(text);
        }

        public static string Text(object packet)
        {
            return Encoding.UTF8.GetString((byte[])packet);
        }
    }
}
