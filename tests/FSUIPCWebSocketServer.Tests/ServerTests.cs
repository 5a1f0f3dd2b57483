/*
 * Integration tests that drive the WebSocket server through a Client, sending JSON commands and
 * checking the JSON replies against a fake simulator whose state the tests read and change
 * directly. Every test opens its own Client and shares the single ServerFixture, so groups must be
 * declared before they are read or written. A stop ends interval pushes, and a remove frees the
 * group name. Pushed messages are checked with Receive, which returns null when nothing arrives
 * before its timeout.
 */
using System;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSUIPCWebSocketServer.Tests
{
    /// <summary>
    /// xUnit gives every test in the "server" collection the same ServerFixture instance and runs
    /// them one at a time, so the fake simulator's state carries over from test to test.
    /// </summary>
    [Collection("server")]
    public class ServerTests
    {
        private ServerFixture server;

        public ServerTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Declares four offsets under the given group name and returns the reply unchecked, so
        /// callers can assert success or an error; a second call with the same name on one client
        /// gives DuplicateName.
        /// </summary>
        private static JObject declarePosition(Client client, string name)
        {
            return client.Request(new
            {
                command = "offsets.declare", name,
                offsets = new object[] {
                    new { name = "lat", address = 0x560, type = "lat", size = 8 },
                    new { name = "onGround", address = 0x366, type = "uint", size = 2 },
                    new { name = "folder", address = 0x3E00, type = "string", size = 256 },
                    new { name = "pause", address = 0x264, type = "int", size = 2 },
                }
            });
        }

        [Fact]
        public void AboutReadReportsTheSimulator()
        {
            using (Client client = new Client(server.Url))
            {
                // The version values asserted below are the ones the fixture's fake simulator
                // reports.
                JObject reply = client.Request(new { command = "about.read", name = "about" });
                Assert.True((bool)reply["success"], reply.ToString());
                Assert.True((bool)reply["data"]["isConnectionOpen"]);
                Assert.Equal("MSFS", (string)reply["data"]["flightSim"]);
                Assert.Equal(13, (int)reply["data"]["flightSimVersionCode"]);
                Assert.Equal("7.430e", (string)reply["data"]["FSUIPCVersion"]);
                Assert.NotNull((string)reply["data"]["FSUIPCWebSocketServerVersion"]);
            }
        }

        [Fact]
        public void OffsetsDeclareReadWriteStopRemove()
        {
            using (Client client = new Client(server.Url))
            {
                Assert.True((bool)declarePosition(client, "pos")["success"]);

                JObject read = client.Request(new { command = "offsets.read", name = "pos" });
                Assert.Equal("offsets.read", (string)read["command"]);
                // The latitude is compared to 4 decimal places.
                Assert.Equal(51.4775, (double)read["data"]["lat"], 4);
                Assert.Equal(1, (int)read["data"]["onGround"]);
                Assert.Equal(@"C:\MSFS\MakeRunways", (string)read["data"]["folder"]);

                JObject write = client.Request(new { command = "offsets.write", name = "pos", offsets = new[] { new { name = "pause", value = 1 } } });
                Assert.True((bool)write["success"], write.ToString());
                // BitConverter reads the two bytes now stored at the pause offset; on a
                // little-endian machine the written value 1 is stored as {1, 0} and reads back as
                // 1.
                Assert.Equal(1, BitConverter.ToInt16(server.Simulator.State.Read(0x264, 2), 0));

                // with an interval and changesOnly only what changed in the simulator is pushed
                Assert.Null(client.Request(new { command = "offsets.read", name = "pos", interval = 50, changesOnly = true }));
                // Changing onGround from 1 to 0 is the only change, so the push must hold exactly
                // that one field, as the Single assert checks.
                server.Simulator.State.Write(0x366, new byte[] { 0, 0 });
                JObject pushed = client.Receive();
                Assert.Equal(0, (int)pushed["data"]["onGround"]);
                Assert.Single(pushed["data"].Children());

                Assert.True((bool)client.Request(new { command = "offsets.stop", name = "pos" })["success"]);
                // After the stop, changing onGround back to 1 must produce no push within 300 ms.
                server.Simulator.State.Write(0x366, new byte[] { 1, 0 });
                Assert.Null(client.Receive(300));

                Assert.True((bool)client.Request(new { command = "offsets.remove", name = "pos" })["success"]);
                Assert.Equal("UnknownName", (string)client.Request(new { command = "offsets.read", name = "pos" })["errorCode"]);
            }
        }

        [Fact]
        public void VarsDeclareReadWriteStopRemove()
        {
            using (Client client = new Client(server.Url))
            {
                var state = server.Simulator.State;
                object[] vars = { new { name = "XMLVAR_Baro1_Mode" }, new { name = "A32NX_PARK_BRAKE_LEVER_POS" } };
                Assert.True((bool)client.Request(new { command = "vars.declare", name = "v", vars })["success"]);
                JObject read = client.Request(new { command = "vars.read", name = "v" });
                Assert.Equal("vars.read", (string)read["command"]);
                Assert.Equal(1.0, (double)read["data"]["A32NX_PARK_BRAKE_LEVER_POS"]);

                // The write uses a group name "w" that was never declared; the names carry L: and
                // H: prefixes or none, and allowCreate lets the new TEST_CREATED variable be made.
                JObject write = client.Request(new
                {
                    command = "vars.write", name = "w", allowCreate = true,
                    vars = new object[] {
                        new { name = "L:A32NX_PARK_BRAKE_LEVER_POS", value = 0 },
                        new { name = "TEST_CREATED", value = 3.5 },
                        new { name = "H:A320_Neo_CDU_1_BTN_INIT", value = 0 },
                    }
                });
                Assert.True((bool)write["success"], write.ToString());
                Assert.Equal(0, state.LVars["A32NX_PARK_BRAKE_LEVER_POS"]);
                Assert.Equal(3.5, state.LVars["TEST_CREATED"]);
                // Writing an H: variable counts as one activation, whatever value is given.
                Assert.Equal(1, state.HVarActivations["A320_Neo_CDU_1_BTN_INIT"]);

                // an interval read pushes the values that change in the simulator
                JObject first = client.Request(new { command = "vars.read", name = "v", interval = 50, changesOnly = true });
                Assert.Equal(0.0, (double)first["data"]["A32NX_PARK_BRAKE_LEVER_POS"]);
                state.SetLVar("XMLVAR_Baro1_Mode", 2, false);
                JObject pushed = client.Receive();
                Assert.Equal(2.0, (double)pushed["data"]["XMLVAR_Baro1_Mode"]);

                Assert.True((bool)client.Request(new { command = "vars.stop", name = "v" })["success"]);
                state.SetLVar("XMLVAR_Baro1_Mode", 3, false);
                // After vars.stop, the change to 3 must not be pushed within 500 ms.
                Assert.Null(client.Receive(500));
                Assert.True((bool)client.Request(new { command = "vars.remove", name = "v" })["success"]);
                Assert.Equal("UnknownName", (string)client.Request(new { command = "vars.read", name = "v" })["errorCode"]);
            }
        }

        /// <summary>
        /// Reads the same group twice with no change in between, to check that the second read
        /// still returns full data and not null.
        /// </summary>
        [Fact]
        public void ReadOfAllValuesWithNothingChanged()
        {
            using (Client client = new Client(server.Url))
            {
                declarePosition(client, "pos");
                client.Request(new { command = "offsets.read", name = "pos" });
                JObject offsets = client.Request(new { command = "offsets.read", name = "pos" });
                Assert.NotNull(offsets);
                Assert.Equal(1, (int)offsets["data"]["onGround"]);

                client.Request(new { command = "vars.declare", name = "v", vars = new[] { new { name = "A32NX_PARK_BRAKE_LEVER_POS" } } });
                client.Request(new { command = "vars.read", name = "v" });
                JObject vars = client.Request(new { command = "vars.read", name = "v" });
                Assert.NotNull(vars);
                Assert.NotNull(vars["data"]["A32NX_PARK_BRAKE_LEVER_POS"]);
            }
        }

        [Fact]
        public void VarsListReloadAndCalc()
        {
            using (Client client = new Client(server.Url))
            {
                var state = server.Simulator.State;
                JObject list = client.Request(new { command = "vars.list", name = "list", notify = "auto" });
                Assert.Contains("XMLVAR_Baro1_Mode", list["data"]["lvars"].Values<string>());
                Assert.Contains("A320_Neo_MFD_BTN_CSTR_1", list["data"]["hvars"].Values<string>());

                // a variable that appears in the simulator is announced with a new list
                state.SetLVar("TEST_LISTED", 1, true);
                JObject pushed = client.Receive();
                Assert.Equal("vars.list", (string)pushed["command"]);
                Assert.Contains("TEST_LISTED", pushed["data"]["lvars"].Values<string>());
                // Stopping list notifications gets no reply.
                Assert.Null(client.Request(new { command = "vars.list", name = "list", notify = "stop" }));

                Assert.True((bool)client.Request(new { command = "vars.reload", name = "r" })["success"]);
                // The RPN code adds 20 and 22, stores 42 in L:TEST_CALC, then activates the H:
                // variable once.
                JObject calc = client.Request(new { command = "vars.calc", name = "c", code = "20 22 + (>L:TEST_CALC) (>H:A320_Neo_MFD_BTN_CSTR_1)" });
                Assert.True((bool)calc["success"], calc.ToString());
                Assert.Equal(42, state.LVars["TEST_CALC"]);
                Assert.Equal(1, state.HVarActivations["A320_Neo_MFD_BTN_CSTR_1"]);
            }
        }

        [Fact]
        public void BadRequestsGetErrorReplies()
        {
            using (Client client = new Client(server.Url))
            {
                JObject unknown = client.Request(new { command = "engines.read", name = "e" });
                Assert.Equal("BadMessage", (string)unknown["errorCode"]);
                Assert.Equal("Command 'engines.read' is not recognised.", (string)unknown["errorMessage"]);
                Assert.False((bool)unknown["success"]);

                // The raw text is cut off mid-JSON, so the command cannot be parsed and the reply
                // names it "Unknown".
                JObject badJson = client.Request("{\"command\":\"offsets.read\", \"name\": ");
                Assert.Equal("BadMessage", (string)badJson["errorCode"]);
                Assert.Equal("Unknown", (string)badJson["command"]);

                Assert.Equal("UnknownName", (string)client.Request(new { command = "offsets.read", name = "none" })["errorCode"]);
                Assert.Equal("UnknownName", (string)client.Request(new { command = "offsets.write", name = "none", offsets = new object[0] })["errorCode"]);
                Assert.Equal("UnknownName", (string)client.Request(new { command = "vars.read", name = "none" })["errorCode"]);

                declarePosition(client, "pos");
                Assert.Equal("DuplicateName", (string)declarePosition(client, "pos")["errorCode"]);
                // An interval of 10 is rejected, while the tests in this file use 50 without
                // error.
                Assert.Equal("IntervalTooSmall", (string)client.Request(new { command = "offsets.read", name = "pos", interval = 10 })["errorCode"]);
                JObject mismatch = client.Request(new { command = "offsets.write", name = "pos", offsets = new[] { new { name = "pause", value = "abc" } } });
                Assert.Equal("TypeMismatch", (string)mismatch["errorCode"]);
                // The error message takes its 2 byte size and int type from the declaration in
                // declarePosition.
                Assert.Equal("The data given for offset 'pause' could not be converted to a 2 byte int", (string)mismatch["errorMessage"]);
                Assert.False((bool)mismatch["success"]);
            }
        }

        [Fact]
        public void ServerKeepsRunningWhenClientsDisconnect()
        {
            // Takes the connected count first, so the wait below can tell when both test clients
            // are gone.
            int before = ServerContext.webServices.clientsConnected;
            // This client closes normally while its offset and variable interval reads are still
            // running.
            Client closing = new Client(server.Url);
            declarePosition(closing, "pos");
            closing.Request(new { command = "offsets.read", name = "pos", interval = 50 });
            closing.Request(new { command = "vars.declare", name = "v", vars = new[] { new { name = "XMLVAR_Baro1_Mode" } } });
            closing.Request(new { command = "vars.read", name = "v", interval = 50 });
            closing.Dispose();

            // This client drops its socket without a close handshake while list notifications are
            // on.
            Client aborting = new Client(server.Url);
            aborting.Request(new { command = "vars.list", name = "list", notify = "auto" });
            aborting.Socket.Abort();
            ServerFixture.WaitFor(() => ServerContext.webServices.clientsConnected <= before);

            using (Client client = new Client(server.Url))
            {
                Assert.True((bool)client.Request(new { command = "about.read", name = "about" })["success"]);
                // the closed client's group name is free again for a new client
                Assert.True((bool)declarePosition(client, "pos")["success"]);
                // A newly listed variable makes a list notification to send; the sleep gives it
                // time to be handled with both earlier clients gone before checking that the
                // service is still running.
                server.Simulator.State.SetLVar("TEST_AFTER_CLOSE", 1, true);
                Thread.Sleep(500);
                Assert.True(ServerContext.webServices.ServiceRunning);
            }
        }

        [Fact]
        public void NoFlightSimUntilTheSimulatorStarts()
        {
            // Stops the fake simulator and both services, then restarts the services aimed at a
            // free port where nothing listens, so they start with no flight sim.
            server.Simulator.Dispose();
            ServerContext.fsuipcServices.Stop();
            ServerContext.variableServices.Stop();
            int port = ServerFixture.FreePort();
            // The environment variable is set for the whole test process, so it stays in effect
            // after this test.
            Environment.SetEnvironmentVariable("FSUIPC_SIMULATOR", "127.0.0.1:" + port);
            ServerContext.fsuipcServices.Start();
            ServerContext.variableServices.Start();
            using (Client client = new Client(server.Url))
            {
                JObject offsets = declarePosition(client, "pos");
                Assert.Equal("NoFlightSim", (string)offsets["errorCode"]);
                Assert.Equal("The FSUIPC service has no connection to the flight sim", (string)offsets["errorMessage"]);
                Assert.Equal("NoFlightSim", (string)client.Request(new { command = "vars.list", name = "list" })["errorCode"]);
                // about.read still succeeds without a flight sim and only reports the connection
                // as closed.
                Assert.False((bool)client.Request(new { command = "about.read", name = "about" })["data"]["isConnectionOpen"]);

                // Starting the simulator on the same port lets the running services connect
                // without a restart; the fixture is left on this new port.
                server.StartSimulator(port);
                server.WaitForSimulator();
                Assert.True((bool)declarePosition(client, "pos")["success"]);
                Assert.True((bool)client.Request(new { command = "vars.list", name = "list" })["success"]);
            }
        }
    }
}
