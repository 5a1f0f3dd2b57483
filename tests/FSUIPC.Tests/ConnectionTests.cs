/*
 * Drives FSUIPCConnection against the Simulator fixture, whose offset memory the tests read and
 * write through sim.Host.State. The first test opens class instance 0 and checks the reported
 * versions. It then follows offsets through Process calls: reads, change flags, one-shot writes,
 * bit arrays, a deleted group and Close. The second test drops the host during a session, then
 * opens with FSUIPC_SIMULATOR naming the dead address. The third test takes the MakeRunways folder
 * and the player position from offsets to check placement at the airport, on a runway and at a
 * gate.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using Xunit;

namespace FSUIPC.Tests
{
    public class ConnectionTests
    {
        [Fact]
        public void OpenProcessWritesAndReadsTheSimulatorsOffsets()
        {
            using (var sim = new Simulator())
            {
                // Only instance 0 is opened. Instance 1 stays closed, and the version queries
                // below are made per instance.
                FSUIPCConnection.Open(0);
                Assert.True(FSUIPCConnection.IsConnectionOpenForClass(0));
                Assert.False(FSUIPCConnection.IsConnectionOpenForClass(1));
                FsVersion fs = FSUIPCConnection.FlightSimVersionForClass(0);
                Assert.Equal(FlightSim.MSFS, fs.Simulator);
                Assert.Equal(13, fs.VersionCode);
                Assert.Equal("7.430e", FSUIPCConnection.FSUIPCVersionForClass(0).ToString());
                Assert.False(FSUIPCConnection.WideClientForClass(0));
                FSUIPCConnection.Open(0); // already open: nothing happens

                // Each offset joins the named group "conn", and Process("conn") transfers the
                // whole group in one call.
                var lat = new Offset<FsLatitude>("conn", 0x560);
                var lon = new Offset<FsLongitude>("conn", 0x568);
                var folder = new Offset<string>("conn", 0x3E00, 256);
                // A plain Offset holds raw bytes of the given size, here 2, read back as whatever
                // type GetValue asks for.
                var onGround = new Offset("conn", 0x366, 2);
                var magVar = new Offset<short>("conn", 0x2A0);
                FSUIPCConnection.Process("conn");
                Assert.Equal(51.4775, lat.Value.DecimalDegrees, 7);
                Assert.Equal(-0.461941, lon.Value.DecimalDegrees, 7);
                Assert.Equal(@"C:\MSFS\MakeRunways", folder.Value);
                // The short maps a full circle of 65536 to 360 degrees, so a stored value near 182
                // is 1.0 degree.
                Assert.Equal(1.0, magVar.Value * 360 / 65536.0, 2);
                // The first Process after an offset is created reports it as changed.
                Assert.True(onGround.ValueChanged);
                Assert.Equal((ushort)1, onGround.GetValue<ushort>());
                Assert.Equal(1, onGround.GetValue<int>());

                // A second Process with unchanged simulator data clears ValueChanged.
                FSUIPCConnection.Process("conn");
                Assert.False(onGround.ValueChanged);

                // writes go to the simulator once, then the offset is read again
                onGround.SetValue((ushort)0);
                Assert.Equal(OffsetAction.Write, onGround.ActionAtNextProcess);
                // Assigning Value to a typed offset queues a write in the same way; the next read
                // returns -33.9461.
                lat.Value = new FsLatitude(-33.9461);
                FSUIPCConnection.Process("conn");
                Assert.Equal(new byte[] { 0, 0 }, sim.Host.State.Read(0x366, 2));
                Assert.Equal(OffsetAction.Read, onGround.ActionAtNextProcess);
                // The simulator side changes the value back, so the next Process flags a change.
                sim.Host.State.Write(0x366, new byte[] { 1, 0 });
                FSUIPCConnection.Process("conn");
                Assert.True(onGround.ValueChanged);
                Assert.Equal((short)1, onGround.GetValue<short>());
                Assert.Equal(-33.9461, lat.Value.DecimalDegrees, 7);

                // bits: read, changed flags, write one bit
                var bits = new Offset("bits", 0x264, 1);
                // 0x05 sets bits 0 and 2, which the bit array reports as b[0] and b[2].
                sim.Host.State.Write(0x264, new byte[] { 0x05 });
                FSUIPCConnection.Process("bits");
                FsBitArray b = bits.GetValue<FsBitArray>();
                Assert.Equal(8, b.Count);
                Assert.True(b[0] && !b[1] && b[2]);
                // Setting bit 3 on 0x05 gives 0x0D once it is written back.
                b[3] = true;
                bits.SetValue(b);
                FSUIPCConnection.Process("bits");
                Assert.Equal(0x0D, sim.Host.State.Read(0x264, 1)[0]);
                // Going from 0x0D to 0x0C clears only bit 0, so Changed is true at index 0 alone.
                sim.Host.State.Write(0x264, new byte[] { 0x0C });
                FSUIPCConnection.Process("bits");
                Assert.Equal(new[] { true, false, false, false, false, false, false, false }, bits.GetValue<FsBitArray>().Changed);

                // a deleted group is no longer transferred
                FSUIPCConnection.DeleteGroup("bits");
                sim.Host.State.Write(0x264, new byte[] { 0xFF });
                FSUIPCConnection.Process("bits");
                // The byte keeps 0x0C, the last value read before the group was deleted.
                Assert.Equal(0x0C, bits.GetValue<byte>());

                FSUIPCConnection.Close();
                Assert.False(FSUIPCConnection.IsConnectionOpenForClass(0));
                // After Close, processing a group throws FSUIPC_ERR_NOTOPEN.
                var notOpen = Assert.Throws<FSUIPCException>(() => FSUIPCConnection.Process("conn"));
                Assert.Equal(FSUIPCError.FSUIPC_ERR_NOTOPEN, notOpen.FSUIPCErrorCode);
                FSUIPCConnection.DeleteGroup("conn");
            }
        }

        [Fact]
        public void LostLinkAndNoSimulatorGiveFSUIPCException()
        {
            string address;
            using (var sim = new Simulator())
            {
                // The address is kept so that FSUIPC_SIMULATOR can point at it after the host is
                // gone.
                address = sim.Host.EndPoint.ToString();
                FSUIPCConnection.Open(0);
                var o = new Offset<int>("lost", 0x3304);
                // Disposing the host while the connection is open simulates a lost link.
                sim.Host.Dispose();
                var lost = Assert.Throws<FSUIPCException>(() => FSUIPCConnection.Process("lost"));
                Assert.Equal(FSUIPCError.FSUIPC_ERR_SENDMSG, lost.FSUIPCErrorCode);
                // A failed send leaves instance 0 closed.
                Assert.False(FSUIPCConnection.IsConnectionOpenForClass(0));
                FSUIPCConnection.DeleteGroup("lost");
            }
            // With the variable naming an address nothing listens on, Open throws FSUIPC_ERR_NOFS
            // and the instance stays closed.
            Environment.SetEnvironmentVariable("FSUIPC_SIMULATOR", address);
            var none = Assert.Throws<FSUIPCException>(() => FSUIPCConnection.Open(0));
            Assert.Equal(FSUIPCError.FSUIPC_ERR_NOFS, none.FSUIPCErrorCode);
            Assert.False(FSUIPCConnection.IsConnectionOpenForClass(0));
        }

        [Fact]
        public void AirportsDatabaseAndPlayerPositionComeFromTheSimulator()
        {
            using (var folder = new MakeRunwaysFolder())
            using (var sim = new Simulator())
            {
                // Encodes the fixture folder path in the same 256-byte string form that the first
                // test read at 0x3E00.
                sim.Host.State.Write(0x3E00, FlightSimulator.SimulatorState.Encode("string:256", folder.Path));
                FSUIPCConnection.Open(0);
                AirportsDatabase db = FSUIPCConnection.AirportsDatabaseForClass(0);
                db.DatabaseFolder = folder.DatabasePath;
                db.MakeRunwaysFolder = null; // taken from offset 0x3E00
                Assert.True(db.MakeRunwaysFilesExist);
                // Wait blocks on the rebuild because the test method is synchronous.
                db.RebuildDatabaseAsync().Wait();
                db.Load();
                FsAirport airport = db.Airports["TEST"];
                airport.LoadComponents(AirportComponents.Runways | AirportComponents.Gates);

                // the player sits on runway 09L, on the ground, heading east
                FsRunway r09 = airport.Runways[0];
                // A point 500 m past the threshold along the true heading. The "R" format keeps
                // every digit of the coordinates written to the offsets.
                FsLatLonPoint onRunway = r09.ThresholdLocation.OffsetByMetres(r09.HeadingTrue, 500);
                sim.Host.State.Write(0x560, FlightSimulator.SimulatorState.Encode("lat", onRunway.Latitude.DecimalDegrees.ToString("R")));
                sim.Host.State.Write(0x568, FlightSimulator.SimulatorState.Encode("lon", onRunway.Longitude.DecimalDegrees.ToString("R")));
                airport.SetReferenceLocation(AirportComponents.Runways | AirportComponents.Gates);
                Assert.True(airport.IsPlayerAtAirport);
                Assert.True(r09.IsPlayerOnRunway);
                Assert.False(airport.Runways[1].IsPlayerOnRunway);
                Assert.Equal(500, r09.DistanceMetres, 0);
                // Looking back at the threshold gives 270 true, and 269 magnetic reflects a
                // 1-degree variation.
                Assert.Equal(270.0, r09.BearingToTrue, 1);
                Assert.Equal(269.0, r09.BearingToMagnetic, 1);

                // moving the aircraft to a gate puts it there, unpaused
                airport.Gates[0].MoveAircraftHere(false);
                airport.SetReferenceLocation(AirportComponents.Gates);
                Assert.True(airport.Gates[0].IsPlayerAtGate);
                // Offset 0x262 is read as a 16-bit value and is expected to be 0 after
                // MoveAircraftHere(false).
                Assert.Equal(0, BitConverter.ToInt16(sim.Host.State.Read(0x262, 2), 0));

                // From here on, the MakeRunways folder no longer comes from the simulator.
                db.MakeRunwaysFolder = folder.Path;
                FSUIPCConnection.Close();
                // With the connection closed, setting the reference from the player's position
                // throws FSUIPCException.
                Assert.Throws<FSUIPCException>(() => airport.SetReferenceLocation(AirportComponents.Runways));
            }
        }
    }
}
