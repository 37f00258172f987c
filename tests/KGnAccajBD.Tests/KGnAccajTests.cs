/*
 * Runs KGnAccaj against KactusService, which is hosted in-process on a loopback port, and checks
 * both what each call returns and how its arguments arrive at the server. xUnit builds a new
 * instance for each test, so every test gets its own port, host and KGnAccaj, and Dispose closes
 * both afterwards. KactusService keeps state per session, so tests that read back the user or
 * company log in first. Expected strings follow the Texto format: the item count, then the items
 * joined with commas inside brackets.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KGnAccajBD;
using Xunit;

namespace KGnAccajBD.Tests
{
    // Drives KGnAccaj as the Delphi client does, against the stand-in Kactus server opened in-process on loopback.
    public class KGnAccajTests : IDisposable
    {
        private readonly int port;
        private ServiceHost host;
        private readonly KGnAccaj server = new KGnAccaj();

        public KGnAccajTests()
        {
            // Binding to port 0 lets the system choose a free port; the listener is then stopped
            // so that the host can take that port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = KactusServer.Program.Abrir(port);
            server.Set_Appserver("localhost", port.ToString());
        }

        public void Dispose()
        {
            server.Dispose();
            host.Close();
        }

        /// <summary>
        /// Asserts that the login succeeded, so the session holds the user that later answers echo
        /// back.
        /// </summary>
        private void Login(string user)
        {
            object dataOut;
            string error;
            Assert.Equal(0, server.ProgramLogin(new object[] { user }, out dataOut, out error));
        }

        [Fact]
        public void ProgramLogin_AnswersTheServersDataOrItsRefusal()
        {
            object dataOut;
            string error;
            Assert.Equal(0, server.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);

            Assert.Equal(1, server.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Usuario no valido", error);
        }

        [Fact]
        public void AsignaEmpresa_ChoosesTheCompanyOfTheProgramPaths()
        {
            Login("ana");
            server.AsignaEmpresa(new object[] { "E01" });
            object paths;
            server.BuscarPathProgramaArreglo(new object[] { "NM001", "CT002" }, "-p", "A", "ana", out paths);
            Assert.Equal(new object[] { "E01/NM001.exe -p A ana", "E01/CT002.exe -p A ana" }, (object[])paths);
        }

        [Fact]
        public void AS_ApplyUpdates_SavesThePacketThatTheReadCallsHandBack()
        {
            Login("ana");
            byte[] packet = { 1, 2, 3 };
            object ownerData = null;
            int errorCount, recsOut;
            // KactusService returns null here, and the test expects KGnAccaj to pass it on as
            // DBNull.Value.
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("clientes", packet, -1, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);

            // Only this test's session has saved a packet, so the joined provider names are just
            // "clientes".
            Assert.Equal("clientes", server.AS_GetProviderNames());
            Assert.Equal("clientes.Params", server.AS_GetParams("clientes", ref ownerData));
            object parameters = new object[] { "a", 7 };
            Assert.Equal(packet, server.AS_GetRecords("clientes", -1, out recsOut, 0, "SELECT", ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            // With two params the result is "SELECT:2[a,7]": the command text, a colon, the count
            // 2, then "a" and "7" joined in brackets.
            Assert.Equal("SELECT:2[a,7]", ownerData);
            // After the call the test expects parameters to come back as an empty string, not as
            // the array that was sent.
            Assert.Equal("", parameters);
            // KactusService echoes the row and puts the request type, 4, into OwnerData.
            Assert.Equal(packet, server.AS_RowRequest("clientes", packet, 4, ref ownerData));
            Assert.Equal(4, ownerData);
        }

        [Fact]
        public void AS_GetRecords_SendsNullCommandTextDBNullAndSingleParamsAsTheServerTakesThem()
        {
            object ownerData = null, parameters = DBNull.Value;
            int recsOut;
            // KactusService faults on a null CommandText, so the answer ":1[]" shows that KGnAccaj
            // sent empty text instead. It also shows that the DBNull params went out as a one-item
            // array whose item converts to empty text. No packet was saved in this session, so the
            // result is null and recsOut is 0.
            Assert.Null(server.AS_GetRecords("clientes", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(0, recsOut);
            Assert.Equal(":1[]", ownerData);
            Assert.Equal("", parameters);

            // A single value is sent as a one-item array, which gives "1[5]".
            parameters = 5;
            server.AS_GetRecords("clientes", -1, out recsOut, 0, "", ref parameters, ref ownerData);
            Assert.Equal(":1[5]", ownerData);
        }

        [Fact]
        public void AS_Execute_RunsTheProvidersCommand()
        {
            object parameters = "x", ownerData = null;
            server.AS_Execute("clientes", "DELETE", ref parameters, ref ownerData);
            Assert.Equal("clientes:DELETE:x", ownerData);
        }

        [Fact]
        public void AS_DataRequest_SendsDataAndDBNullAsOneEmptyItem()
        {
            Assert.Equal("clientes:2[a,1]", server.AS_DataRequest("clientes", new object[] { "a", 1 }));
            // DBNull data reaches the server as one empty item, hence the count 1 with nothing in
            // the brackets.
            Assert.Equal("clientes:1[]", server.AS_DataRequest("clientes", DBNull.Value));
        }

        [Fact]
        public void Generic_SendsDataAndDBNullAsOneEmptyItem()
        {
            Login("ana");
            object dataOut;
            Assert.Equal(2, server.Generic(new object[] { "f", 1 }, out dataOut));
            Assert.Equal(new object[] { "ana", "2[f,1]" }, (object[])dataOut);
            // Generic answers the item count, so DBNull sent as one empty item gives 1.
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "ana", "1[]" }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_AnswersTheServersClock()
        {
            // Server and test share the machine's clock, so a minute either way covers the call's
            // delay.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ActualizarSalidas_ServerFaultReachesTheCallerAsCOMExceptionWithItsText()
        {
            server.ActualizarSalidas("NM001");
            // The FaultException thrown by KactusService reaches the caller as a COMException
            // whose message contains the fault's text.
            COMException e = Assert.Throws<COMException>(() => server.ActualizarSalidas(""));
            Assert.Contains("Codigo de programa vacio", e.Message);
        }

        [Fact]
        public void GenerarRMT_AnswersTheServersResult()
        {
            // KactusService answers the number of items sent, so three items give 3.
            Assert.Equal(3, server.GenerarRMT(new object[] { "2026", "11", "E01" }));
        }

        [Fact]
        public void EjecutarSQL_AnswersTheDataOrTheServersError()
        {
            Login("ana");
            object dataOut;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana", "SELECT 1" }, (object[])dataOut);
            Assert.Equal(1, server.EjecutarSQL(new object[] { "" }, out dataOut, out error));
            Assert.Equal("Sentencia SQL vacia", error);
        }

        [Fact]
        public void ALostConnectionLogsInAgainWithTheSavedLoginDataAndRetries()
        {
            Login("ana");
            // Closing the host and reopening it on the same port drops the session, so the new
            // session starts with an empty user.
            host.Close();
            host = KactusServer.Program.Abrir(port);
            object dataOut;
            string error;
            Assert.Equal(0, server.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            // Getting "ana" back shows that KGnAccaj logged in again with its saved login data
            // before retrying the call.
            Assert.Equal(new object[] { "ana", "SELECT 1" }, (object[])dataOut);
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            server.Dispose();
            // After Dispose, a call fails with a COMException instead of reaching the server.
            Assert.Throws<COMException>(() => server.BuscarFechaServidor());
        }
    }
}
