using System;
using System.Runtime.InteropServices;
using Xunit;
using static ComBridge.Tests.Server;

namespace ComBridge.Tests
{
    public class RuleTests
    {
        object owner = null;

        [Fact]
        public void LostConnectionIsRebuiltWithStoredLogin()
        {
            using (Server server = new Server())
            {
                ComBridge2 bridge = server.Login();
                int errors, recsOut;
                // The static store keeps this record across the restart, so reading it back shows
                // that the bridge got a working session after the old one was dropped.
                bridge.AS_ApplyUpdates("Areas", Packet("1;Ventas"), 0, out errors, ref owner);
                server.Restart();
                object param = DBNull.Value;
                Assert.Equal("1;Ventas", Text(bridge.AS_GetRecords("Areas", -1, out recsOut, 0, null, ref param, ref owner)));
            }
        }

        [Fact]
        public void FailuresBecomeCOMException()
        {
            // Even with no server named, the call is expected to throw COMException.
            Assert.Throws<COMException>(() => new ComBridge2().AS_GetProviderNames());
            using (Server server = new Server())
            {
                // The server's fault text arrives as the exception message.
                Assert.Equal("Sesion no iniciada", Assert.Throws<COMException>(() => server.Bridge().AS_GetProviderNames()).Message);
                ComBridge2 bridge = server.Login(), other = server.Login();
                Assert.Equal("Proveedor Nadie no existe", Assert.Throws<COMException>(() => bridge.AS_GetParams("Nadie", ref owner)).Message);
                // After the abort a data call throws, but the test expects ProgramLogin to return
                // 0 and to report the failure through a non-empty error instead.
                server.Host.Abort();
                object dataOut;
                string error;
                Assert.Throws<COMException>(() => bridge.Generic(new object[] { "a" }, out dataOut));
                Assert.Equal(0, other.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
                Assert.NotEmpty(error);
            }
        }

        [Fact]
        public void DisposeClosesTheChannel()
        {
            using (Server server = new Server())
            {
                ComBridge2 bridge = server.Login();
                bridge.Dispose();
                Assert.Throws<COMException>(() => bridge.BuscarFechaServidor());
                ComBridge2 orphan = server.Login();
                // Disposing a bridge after its host is gone is expected not to throw.
                server.Host.Abort();
                orphan.Dispose();
            }
        }
    }
}
