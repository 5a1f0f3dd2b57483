/*
 * Tests the payload.read, payload.write, payload.autoload and payload.stop commands through a
 * WebSocket client against the shared server and simulator. The constructor copies the first 64 KB
 * of a freshly loaded scenario into the running simulator, so each test starts from the same
 * memory whatever an earlier test wrote. Expected figures come from the scenario values and
 * standard factors: 2.20462262185 lb per kg, 3.785411784 L per US gallon and 0.3048 m per foot.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using FlightSimulator;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSUIPCWebSocketServer.Tests
{
    /// <summary>payload.* against the small twin of the stand-in's scenario (reset before each test)</summary>
    [Collection("server")]
    public class PayloadTests
    {
        private ServerFixture server;

        public PayloadTests(ServerFixture server)
        {
            this.server = server;
            string scenario = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scenario.txt");
            // xUnit creates a new instance for each test, so this runs before every one. Read(0,
            // 0x10000) takes 65536 bytes from offset 0, and Write puts them back at offset 0.
            server.Simulator.State.Write(0, SimulatorState.Load(scenario).Read(0, 0x10000));
        }

        /// <summary>
        /// Defaults are pounds, US gallons and feet. When success is false the helper fails with
        /// the whole reply; otherwise it returns only the data.
        /// </summary>
        private static JToken read(Client client, string weight = "lbs", string volume = "gal", string length = "ft")
        {
            JObject reply = client.Request(new { command = "payload.read", name = "p", weightUnit = weight, volumeUnit = volume, lengthUnit = length });
            Assert.True((bool)reply["success"], reply.ToString());
            return reply["data"];
        }

        /// <summary>
        /// First throws when no tank has the name, which fails the calling test.
        /// </summary>
        private static JToken tank(JToken data, string name) => data["fuelTanks"].First(t => (string)t["name"] == name);

        [Fact]
        public void PayloadReadInPoundsAndKilograms()
        {
            using (Client client = new Client(server.Url))
            {
                JToken lbs = read(client);
                // Stations come back in this order, so index 2 is Passengers and index 3 is Cargo
                // in the assertions below.
                Assert.Equal(new[] { "Pilot", "Copilot", "Passengers", "Cargo" }, lbs["payloadStations"].Select(s => (string)s["name"]));
                Assert.Equal(1850, (double)lbs["totalPayloadWeight"], 6);
                Assert.Equal(2, (double)lbs["payloadStations"][2]["position"]["longitudinal"], 6);
                // Percent is a fraction: Left_Main at 0.5 holding 100 gal means a capacity of 200
                // gal.
                Assert.Equal(0.5, (double)tank(lbs, "Left_Main")["percent"], 6);
                Assert.Equal(100, (double)tank(lbs, "Left_Main")["volume"], 6);
                Assert.False((bool)tank(lbs, "Left_Tip")["isPresent"]);
                Assert.Equal(200, (double)lbs["totalFuelVolume"], 6);
                // 200 gal at 1715/256 lb per gallon is about 1339.84 lb.
                Assert.Equal(200 * 1715 / 256.0, (double)lbs["totalFuelWeight"], 6);
                Assert.Equal(500, (double)lbs["totalFuelCapacityVolume"], 6);
                // Gross is 9000 empty + 1850 payload + 1339.84 fuel ≈ 12189.84 lb, which shows an
                // empty weight of 9000 lb.
                Assert.Equal(9000 + 1850 + 200 * 1715 / 256.0, (double)lbs["grossWeight"], 6);
                Assert.Equal(16000, (double)lbs["maxGrossWeight"], 6);

                JToken kg = read(client, "kg", "l", "m");
                Assert.Equal("kg", (string)kg["weightUnit"]);
                // Totals convert on their own, yet the sums of station and tank weights must still
                // equal them in kilograms.
                Assert.Equal(1850 / 2.20462262185, (double)kg["totalPayloadWeight"], 6);
                Assert.Equal((double)kg["totalPayloadWeight"], kg["payloadStations"].Sum(s => (double)s["weight"]), 6);
                Assert.Equal((double)kg["totalFuelWeight"], kg["fuelTanks"].Sum(t => (double)t["weight"]), 6);
                Assert.Equal(200 * 3.785411784, (double)kg["totalFuelVolume"], 6);
                // Positions follow the length unit, so 2 ft becomes 0.6096 m.
                Assert.Equal(2 * 0.3048, (double)kg["payloadStations"][2]["position"]["longitudinal"], 6);
                Assert.Equal((double)kg["emptyWeight"] + (double)kg["totalPayloadWeight"] + (double)kg["totalFuelWeight"], (double)kg["grossWeight"], 6);
            }
        }

        [Fact]
        public void PayloadWriteThenReadBack()
        {
            using (Client client = new Client(server.Url))
            {
                // A manual write in kg sets Cargo (station 3) to 100 kg and tank 0 to 50 gal, and
                // empties tank 3 by giving both weight and volume as zero. The read-back shows
                // tank 0 is Centre_Main and tank 3 is Left_Main.
                JObject manual = client.Request(new
                {
                    command = "payload.write", name = "w", method = "manual", weightUnit = "kg", volumeUnit = "gal",
                    payloadStations = new[] { new { index = 3, weight = 100.0 } },
                    fuelTanks = new object[] { new { index = 0, volume = 50.0 }, new { index = 3, weight = 0.0, volume = 0.0 } },
                });
                Assert.True((bool)manual["success"], manual.ToString());
                // The automatic write sets tank 6, which reads back as Right_Main, to percent 1.0,
                // that is full.
                JObject automatic = client.Request(new
                {
                    command = "payload.write", name = "w", method = "automatic", weightUnit = "lbs", volumeUnit = "l",
                    fuelTanks = new[] { new { index = 6, percent = 1.0 } },
                });
                Assert.True((bool)automatic["success"], automatic.ToString());

                JToken data = read(client);
                // 100 kg read back in pounds is 220.462262185 lb.
                Assert.Equal(100 * 2.20462262185, (double)data["payloadStations"][3]["weight"], 6);
                Assert.Equal(50, (double)tank(data, "Centre_Main")["volume"], 4);
                Assert.Equal(0, (double)tank(data, "Left_Main")["volume"], 4);
                Assert.Equal(1, (double)tank(data, "Right_Main")["percent"], 6);

                // No method is given, and index 5 is rejected with errorCode UnknownIndex.
                JObject missing = client.Request(new { command = "payload.write", name = "w", weightUnit = "lbs", volumeUnit = "gal", fuelTanks = new[] { new { index = 5, volume = 1.0 } } });
                Assert.Equal("UnknownIndex", (string)missing["errorCode"]);
            }
        }

        [Fact]
        public void PayloadAutoloadWithAndWithoutPlan()
        {
            using (Client client = new Client(server.Url))
            {
                // With no plan, 2000 lb splits evenly over the four stations (500 lb each), and
                // 300 gal goes 150 gal to each main wing tank, leaving Centre_Main empty.
                JObject wings = client.Request(new { command = "payload.autoload", name = "a", weightUnit = "lbs", volumeUnit = "gal", totalPayloadWeight = 2000.0, totalFuelVolume = 300.0 });
                Assert.True((bool)wings["success"], wings.ToString());
                JToken data = read(client);
                Assert.All(data["payloadStations"], s => Assert.Equal(500, (double)s["weight"], 6));
                Assert.Equal(150, (double)tank(data, "Left_Main")["volume"], 4);
                Assert.Equal(150, (double)tank(data, "Right_Main")["volume"], 4);
                Assert.Equal(0, (double)tank(data, "Centre_Main")["volume"], 4);

                // The fuel is given as a weight in kg: 300 gal × 1715/256 lb/gal ÷ 2.20462262185 ≈
                // 911.6 kg, which is 300 gal again. The plan fills Centre_Main first and then
                // Left_Main and Right_Main together, so the centre reads full while Left_Main
                // holds 100 gal of its 200.
                JObject centreFirst = client.Request(new
                {
                    command = "payload.autoload", name = "a", weightUnit = "kg", volumeUnit = "l",
                    totalFuelWeight = 300 * 1715 / 256.0 / 2.20462262185,
                    fuelDistributionPlan = new[] { new[] { "Centre_Main" }, new[] { "Left_Main", "Right_Main" } },
                });
                Assert.True((bool)centreFirst["success"], centreFirst.ToString());
                data = read(client);
                Assert.Equal(1, (double)tank(data, "Centre_Main")["percent"], 6);
                Assert.Equal(0.5, (double)tank(data, "Left_Main")["percent"], 6);
                Assert.Equal(300, (double)data["totalFuelVolume"], 4);
                // Payload is still 2000 lb from the first autoload, since this request sets no
                // payload figure.
                Assert.Equal(2000, (double)data["totalPayloadWeight"], 6);
            }
        }

        [Fact]
        public void PayloadReadWithIntervalUntilStop()
        {
            using (Client client = new Client(server.Url))
            using (Client other = new Client(server.Url))
            {
                // Two named reads with a 50 ms interval keep pushing payload.read messages until
                // stopped. Each Request takes only one message from the queue.
                client.Request(new { command = "payload.read", name = "p", interval = 50, weightUnit = "lbs", volumeUnit = "gal", lengthUnit = "ft" });
                client.Request(new { command = "payload.read", name = "q", interval = 50, weightUnit = "lbs", volumeUnit = "gal", lengthUnit = "ft" });
                // Writing the double 200.0 at offset 0x1400 makes station 0 read 200 lb, which the
                // loop below waits to see.
                server.Simulator.State.Write(0x1400, BitConverter.GetBytes(200.0));
                JObject pushed = client.Receive();
                Assert.Equal("payload.read", (string)pushed["command"]);
                while ((double)pushed["data"]["payloadStations"][0]["weight"] != 200) pushed = client.Receive();

                // two reads at 50 ms leave the server free for other clients
                Thread.Sleep(1000);
                // After a second of both timers running, a single read on the second connection
                // must answer within 500 ms.
                Stopwatch watch = Stopwatch.StartNew();
                Assert.Equal(200, (double)read(other)["payloadStations"][0]["weight"]);
                Assert.True(watch.ElapsedMilliseconds < 500, watch.ElapsedMilliseconds + " ms");

                // Send is used rather than Request because pushed messages may sit ahead of the
                // stop replies. Replies are then counted by command and success until 300 ms pass
                // with nothing received.
                client.Send(new { command = "payload.stop", name = "p" });
                client.Send(new { command = "payload.stop", name = "q" });
                int stopped = 0;
                for (JObject message; (message = client.Receive(300)) != null; )
                    if ((string)message["command"] == "payload.stop" && (bool)message["success"]) stopped++;
                Assert.Equal(2, stopped);
                // Stopping a name that has no running read gives UnknownName.
                Assert.Equal("UnknownName", (string)client.Request(new { command = "payload.stop", name = "other" })["errorCode"]);
            }
        }

        [Fact]
        public void PayloadBadUnit()
        {
            using (Client client = new Client(server.Url))
            {
                JObject reply = client.Request(new { command = "payload.read", name = "p", weightUnit = "stone", volumeUnit = "gal", lengthUnit = "ft" });
                Assert.Equal("BadUnit", (string)reply["errorCode"]);
                // The message lists the accepted weight units, separated by |.
                Assert.Equal("'stone' is not known unit of weight. Must be one of: lbs|kg", (string)reply["errorMessage"]);
                // payload.autoload checks its units too, and an unknown volume unit gives the same
                // BadUnit code.
                Assert.Equal("BadUnit", (string)client.Request(new { command = "payload.autoload", name = "a", weightUnit = "kg", volumeUnit = "barrel" })["errorCode"]);
            }
        }
    }
}
