using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;
using static ComBridge.Tests.Server;

namespace ComBridge.Tests
{
    public class JobTests : IClassFixture<Server>
    {
        readonly Server server;
        /// <summary>
        /// owner is passed by ref to every data call and may be rewritten by it; AS_Execute leaves
        /// the count of removed records in it.
        /// </summary>
        object owner = null;

        public JobTests(Server server)
        {
            this.server = server;
        }

        ComBridge2 WithRecords(string provider, string records)
        {
            ComBridge2 bridge = server.Login();
            int errors;
            bridge.AS_ApplyUpdates(provider, Packet(records), 0, out errors, ref owner);
            return bridge;
        }

        [Fact]
        public void ProgramLoginChecksUserAndPassword()
        {
            ComBridge2 bridge = server.Bridge();
            object dataOut;
            string error;
            Assert.Equal(0, bridge.ProgramLogin(new object[] { "ana", "clave" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            // An empty password gives 1 and the error text rather than an exception.
            Assert.Equal(1, bridge.ProgramLogin(new object[] { "ana", "" }, out dataOut, out error));
            Assert.Equal("Usuario o clave invalida", error);
        }

        [Fact]
        public void ApplyUpdatesStoresRecordsAndReturnsDBNull()
        {
            ComBridge2 bridge = server.Login();
            int errors;
            Assert.Equal(DBNull.Value, bridge.AS_ApplyUpdates("Cargos", Packet("1;Jefe\n2;Auxiliar"), 0, out errors, ref owner));
            Assert.Equal(0, errors);
            // AS_GetParams gives the number of records under the provider: 2 after the two-line
            // delta.
            Assert.Equal(2, bridge.AS_GetParams("Cargos", ref owner));
            // Under Mono the first call on a lost session times out; a timed-out delta is not resent.
            server.Restart();
            Assert.Throws<COMException>(() => bridge.AS_ApplyUpdates("Cargos", Packet("3;Gerente"), 0, out errors, ref owner));
            // The store is static, so it outlives the restart; a new login still counts 2, which
            // shows that 3;Gerente never arrived.
            Assert.Equal(2, server.Login().AS_GetParams("Cargos", ref owner));
        }

        [Fact]
        public void GetRecordsWrapsParamsAndClearsThem()
        {
            ComBridge2 bridge = WithRecords("Empleados", "10;Ana\n11;Luis\n20;Eva");
            int recsOut;
            // A string param filters by prefix: "1" matches 10;Ana and 11;Luis but not 20;Eva. The
            // test expects the bridge to send it wrapped in an array and to hand param back as "".
            object param = "1";
            Assert.Equal("10;Ana\n11;Luis", Text(bridge.AS_GetRecords("Empleados", -1, out recsOut, 0, "", ref param, ref owner)));
            Assert.Equal(2, recsOut);
            Assert.Equal("", param);
            param = DBNull.Value;
            // DBNull means no filter and Count -1 means no limit, so all three records come back.
            Assert.Equal("10;Ana\n11;Luis\n20;Eva", Text(bridge.AS_GetRecords("Empleados", -1, out recsOut, 0, null, ref param, ref owner)));
            Assert.Equal(3, recsOut);
            // Count 1 keeps only the first match.
            Assert.Equal("10;Ana", Text(bridge.AS_GetRecords("Empleados", 1, out recsOut, 0, null, ref param, ref owner)));
            Assert.Equal(1, recsOut);
        }

        [Fact]
        public void ProviderNamesAndParams()
        {
            ComBridge2 bridge = WithRecords("Bancos", "1;Central");
            Assert.Contains("Bancos", Text(bridge.AS_GetProviderNames()).Split('\n'));
            Assert.Equal(1, bridge.AS_GetParams("Bancos", ref owner));
        }

        [Fact]
        public void DataAndRowRequests()
        {
            ComBridge2 bridge = WithRecords("Sedes", "1;Norte\n2;Sur");
            // The test expects DBNull as data to give an empty packet, and an array to give one
            // line per item: a and b become "a\nb".
            Assert.Equal("", Text(bridge.AS_DataRequest("Sedes", DBNull.Value)));
            Assert.Equal("a\nb", Text(bridge.AS_DataRequest("Sedes", new object[] { "a", "b" })));
            // The row is matched as a prefix of the stored records, so "2;" finds 2;Sur.
            Assert.Equal("2;Sur", Text(bridge.AS_RowRequest("Sedes", "2;", 0, ref owner)));
        }

        [Fact]
        public void ExecuteRemovesMatchingRecords()
        {
            ComBridge2 bridge = WithRecords("Turnos", "1;Dia\n1;Tarde\n2;Noche");
            // Every record starting with "1;" is removed, two of the three, and that count comes
            // back in owner; only 2;Noche remains.
            object param = "1;";
            bridge.AS_Execute("Turnos", "DELETE", ref param, ref owner);
            Assert.Equal(2, owner);
            Assert.Equal(1, bridge.AS_GetParams("Turnos", ref owner));
        }

        [Fact]
        public void GenericReturnsOutputAndCount()
        {
            object dataOut;
            // Generic echoes its input and returns its length, so two items give 2.
            Assert.Equal(2, server.Login().Generic(new object[] { "a", 7 }, out dataOut));
            Assert.Equal(new object[] { "a", 7 }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidorGivesServerDate()
        {
            // Server and test share one clock here, so the server date must fall within a minute
            // either way of now.
            Assert.InRange(server.Login().BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidasReachesServer()
        {
            ComBridge2 bridge = server.Login();
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                bridge.ActualizarSalidas("NOM042");
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("ActualizarSalidas(NOM042)", printed.ToString());
        }

        [Fact]
        public void ProgramPathsFollowCompany()
        {
            ComBridge2 bridge = server.Login();
            // The company is kept in this server session and prefixes each program path, so NOM
            // becomes EMP1/NOM.exe.
            bridge.AsignaEmpresa(new object[] { "EMP1" });
            object paths;
            bridge.BuscarPathProgramaArreglo(new object[] { "NOM", "CON" }, "", "A", "ana", out paths);
            Assert.Equal(new object[] { "EMP1/NOM.exe", "EMP1/CON.exe" }, paths);
        }

        [Fact]
        public void GenerarRMTReturnsCount()
        {
            // GenerarRMT returns the number of items sent: 3.
            Assert.Equal(3, server.Login().GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQLRunsOrReportsEmptyStatement()
        {
            ComBridge2 bridge = server.Login();
            object dataOut;
            string error;
            Assert.Equal(0, bridge.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            // An empty statement gives 1 and the error text rather than an exception.
            Assert.Equal(1, bridge.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Sentencia vacia", error);
            server.Restart();
            // The bridge still holds the session from before the restart, and the test expects
            // this call to surface as COMException.
            Assert.Throws<COMException>(() => bridge.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        }
    }
}
