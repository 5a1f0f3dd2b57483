/*
 * Keeps one simulator link per class instance and exchanges groups of offsets with the simulator
 * as one text request per Process call. Open connects, sends HELLO and a version read, and stores
 * the link with the decoded FSUIPC and simulator versions. Register collects offsets into named
 * groups shared by all instances. Process builds one request from a group, then passes each read
 * reply back to its offset and resets written ones to Read. The MoveAircraft overloads build and
 * process a temporary group of position offsets, and every shared dictionary is used only under
 * the sync lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace FSUIPC
{
    /// <summary>
    /// Connections to the flight simulator's FSUIPC interface, one per class instance, and the groups of offsets
    /// that Process transfers.
    /// </summary>
    public static class FSUIPCConnection
    {
        private static readonly object sync = new object();
        private static readonly Dictionary<string, List<Offset>> groups = new Dictionary<string, List<Offset>>();
        /// <summary>
        /// Keyed by class instance. An entry exists only while that connection is open, and Process
        /// removes it when the link fails.
        /// </summary>
        private static readonly Dictionary<byte, Connection> connections = new Dictionary<byte, Connection>();
        /// <summary>
        /// Kept apart from connections, so a class instance's database survives Close.
        /// </summary>
        private static readonly Dictionary<byte, AirportsDatabase> airportsDatabases = new Dictionary<byte, AirportsDatabase>();

        private sealed class Connection
        {
            internal SimulatorLink Link;
            internal FSUIPCVersion FSUIPCVersion;
            internal FsVersion FlightSimVersion;
            internal bool WideClient;
            internal Statistics Statistics = new Statistics();
        }

        /// <summary>
        /// An offset added twice appears twice in its group and is transferred twice.
        /// </summary>
        internal static void Register(Offset offset)
        {
            lock (sync)
            {
                if (!groups.TryGetValue(offset.GroupName, out var list))
                    groups.Add(offset.GroupName, list = new List<Offset>());
                list.Add(offset);
            }
        }

        /// <summary>Opens the connection for the class instance; FSUIPCException when the simulator cannot be reached. Does nothing when it is open.</summary>
        public static void Open(int ClassInstance)
        {
            // The int is truncated to a byte, so 256 maps to class instance 0.
            byte classInstance = (byte)ClassInstance;
            lock (sync)
            {
                // Checking inside the lock keeps two callers from both connecting the same class
                // instance.
                if (connections.ContainsKey(classInstance))
                    return;
                SimulatorLink link = SimulatorLink.Connect();
                try
                {
                    // A first HELLO token of "1" marks a WideClient connection. The second request
                    // reads 4 bytes at 0x3304 and 2 at 0x3308, which are decoded below into the
                    // two version objects.
                    string[] hello = link.Request("HELLO").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    string[] versions = link.Request("P r3304:4 r3308:2").Split(' ');
                    connections.Add(classInstance, new Connection
                    {
                        Link = link,
                        WideClient = hello.Length > 0 && hello[0] == "1",
                        FSUIPCVersion = new FSUIPCVersion(BitConverter.ToUInt32(SimulatorLink.FromHex(versions[0]), 0)),
                        FlightSimVersion = new FsVersion(BitConverter.ToInt16(SimulatorLink.FromHex(versions[1]), 0)),
                    });
                }
                catch (Exception ex) when (ex is IOException || ex is InvalidOperationException || ex is IndexOutOfRangeException || ex is ArgumentException)
                {
                    // For these exception types the link is disposed before throwing, so the
                    // failed Open leaves no entry in connections.
                    link.Dispose();
                    throw new FSUIPCException(FSUIPCError.FSUIPC_ERR_NOFS, "The flight simulator did not answer the version request: " + ex.Message, ex);
                }
            }
        }

        /// <summary>Closes every open connection</summary>
        public static void Close()
        {
            lock (sync)
            {
                foreach (Connection c in connections.Values)
                    c.Link.Dispose();
                connections.Clear();
            }
        }

        public static bool IsConnectionOpenForClass(byte ClassInstance)
        {
            lock (sync)
                return connections.ContainsKey(ClassInstance);
        }

        /// <summary>Transfers the offsets of the group over the connection of class instance 0</summary>
        public static void Process(string GroupName) => Process(0, GroupName);

        /// <summary>
        /// Transfers every offset of the group: those marked Write are written, the others read (ValueChanged is updated).
        /// FSUIPCException when the connection is not open, or when it is lost (the connection is then closed).
        /// </summary>
        public static void Process(byte ClassInstance, string GroupName)
        {
            lock (sync)
            {
                Connection c = open(ClassInstance);
                // An unknown or empty group sends nothing, but open still requires the connection
                // to exist.
                if (!groups.TryGetValue(GroupName, out var offsets) || offsets.Count == 0)
                    return;
                StringBuilder request = new StringBuilder("P");
                // Each offset adds one token in list order: " w<hex address>:<hex data>" for a
                // write, " r<hex address>:<length>" for a read. For example, an 8-byte read at
                // 0x570 adds " r570:8".
                foreach (Offset o in offsets)
                {
                    if (o.ActionAtNextProcess == OffsetAction.Write)
                        request.Append(" w").Append(o.Address.ToString("X")).Append(':').Append(SimulatorLink.ToHex(o.data));
                    else
                        request.Append(" r").Append(o.Address.ToString("X")).Append(':').Append(o.DataLength.ToString(CultureInfo.InvariantCulture));
                }
                string[] reply;
                try
                {
                    reply = c.Link.Request(request.ToString()).Split(' ');
                }
                catch (IOException ex)
                {
                    // Only an IOException drops the connection, and the caller must Open again
                    // before the next Process.
                    c.Link.Dispose();
                    connections.Remove(ClassInstance);
                    throw new FSUIPCException(FSUIPCError.FSUIPC_ERR_SENDMSG, "The connection to the flight simulator was lost: " + ex.Message, ex);
                }
                // Reply tokens are matched to offsets by position, so a write still takes a slot.
                // Written offsets switch back to Read, so the next Process reads them unless they
                // are marked Write again.
                for (int i = 0; i < offsets.Count; i++)
                {
                    if (offsets[i].ActionAtNextProcess == OffsetAction.Write)
                        offsets[i].ActionAtNextProcess = OffsetAction.Read;
                    else
                        offsets[i].Received(SimulatorLink.FromHex(reply[i]));
                }
            }
        }

        /// <summary>Forgets the group and its offsets</summary>
        public static void DeleteGroup(string GroupName)
        {
            lock (sync)
                groups.Remove(GroupName);
        }

        /// <summary>
        /// This and the next three accessors throw FSUIPC_ERR_NOTOPEN when the instance has no open
        /// connection.
        /// </summary>
        public static FSUIPCVersion FSUIPCVersionForClass(byte ClassInstance)
        {
            lock (sync) return open(ClassInstance).FSUIPCVersion;
        }

        public static FsVersion FlightSimVersionForClass(byte ClassInstance)
        {
            lock (sync) return open(ClassInstance).FlightSimVersion;
        }

        public static Statistics StatisticsForClass(byte ClassInstance)
        {
            lock (sync) return open(ClassInstance).Statistics;
        }

        /// <summary>True when the connection runs through WideClient rather than to the simulator's own machine</summary>
        public static bool WideClientForClass(byte ClassInstance)
        {
            lock (sync) return open(ClassInstance).WideClient;
        }

        /// <summary>The airports database of the class instance (one per instance, created on first use)</summary>
        public static AirportsDatabase AirportsDatabaseForClass(byte ClassInstance)
        {
            lock (sync)
            {
                // The database is created on first request, even when no connection is open for
                // the instance.
                if (!airportsDatabases.TryGetValue(ClassInstance, out AirportsDatabase db))
                    airportsDatabases.Add(ClassInstance, db = new AirportsDatabase(ClassInstance));
                return db;
            }
        }

        public static void MoveAircraft(FsGate Gate, bool LeavePaused)
            => moveAircraft(Gate.Location, Gate.Airport?.AltitudeFeet ?? 0, Gate.HeadingTrue, LeavePaused);

        public static void MoveAircraft(FsHelipad Helipad, bool LeavePaused)
            => moveAircraft(Helipad.Location, Helipad.AltitudeFeet, Helipad.HeadingTrue, LeavePaused);

        public static void MoveAircraft(FsRunway Runway, bool LeavePaused)
            => moveAircraft(Runway.StartLocation, Runway.Airport?.AltitudeFeet ?? 0, Runway.HeadingTrue, LeavePaused);

        /// <summary>Places the player at the location (pausing the simulator while it moves) through the position offsets</summary>
        private static void moveAircraft(FsLatLonPoint location, double altitudeFeet, double headingTrue, bool leavePaused)
        {
            // Deleting the fixed group first clears offsets left by an earlier move whose Process
            // threw. Deleting it afterwards keeps these offsets out of later requests.
            const string group = "~MoveAircraft~";
            DeleteGroup(group);
            // The request lists offsets in the order they were added, so 0x262 is set to 1 before
            // the position is written and to the leavePaused state after it.
            new Offset<short>(group, 0x262).Value = 1;
            new Offset<FsLatitude>(group, 0x560).Value = location.Latitude;
            new Offset<FsLongitude>(group, 0x568).Value = location.Longitude;
            // Feet are converted to metres and scaled by 65536 × 65536 = 2^32, so the whole metres
            // sit in the upper 32 bits and the fraction in the lower.
            new Offset<long>(group, 0x570).Value = (long)(altitudeFeet / Geo.FeetPerMetre * 65536.0 * 65536.0);
            // The heading is first brought into 0 to under 360 (−90 gives 270), then scaled so a
            // full circle spans the uint range: 270 gives 0xC0000000.
            new Offset<uint>(group, 0x580).Value = (uint)((headingTrue % 360 + 360) % 360 * 65536.0 * 65536.0 / 360.0);
            new Offset<short>(group, 0x262).Value = (short)(leavePaused ? 1 : 0);
            Process(group);
            DeleteGroup(group);
        }

        /// <summary>
        /// Callers hold sync. Throws FSUIPC_ERR_NOTOPEN for an instance without an open connection.
        /// </summary>
        private static Connection open(byte classInstance)
        {
            if (!connections.TryGetValue(classInstance, out Connection c))
                throw new FSUIPCException(FSUIPCError.FSUIPC_ERR_NOTOPEN, "The connection to FSUIPC is not open.");
            return c;
        }
    }

    /// <summary>The FSUIPC version (offset 0x3304: major in the top hex digit, minor in the next three, build letter number below)</summary>
    public class FSUIPCVersion
    {
        internal FSUIPCVersion(uint value)
        {
            // The top 4 bits are Major, the next 12 Minor and the low 16 Build: 0x71230002 gives
            // 7, 0x123 and 2.
            Major = (int)(value >> 28);
            Minor = (int)((value >> 16) & 0xFFF);
            Build = (int)(value & 0xFFFF);
        }

        public int Major { get; private set; }
        public int Minor { get; private set; }
        public int Build { get; private set; }

        /// <summary>
        /// Minor prints as three hex digits and a Build of 1 to 26 as a letter a to z, so the value
        /// above prints "7.123b". Any other Build adds nothing.
        /// </summary>
        public override string ToString()
            => Major + "." + Minor.ToString("X3") + (Build > 0 && Build <= 26 ? ((char)('a' + Build - 1)).ToString() : "");
    }

    /// <summary>The flight simulator's version (offset 0x3308)</summary>
    public class FsVersion
    {
        internal FsVersion(short versionCode)
        {
            VersionCode = versionCode;
            // A code not defined in FlightSim becomes Unknown, while VersionCode keeps the raw
            // number.
            Simulator = Enum.IsDefined(typeof(FlightSim), (int)versionCode) ? (FlightSim)versionCode : FlightSim.Unknown;
        }

        public FlightSim Simulator { get; private set; }
        public short VersionCode { get; private set; }

        public override string ToString() => Simulator + " (version code " + VersionCode + ")";
    }

    /// <summary>Statistics of a connection</summary>
    public class Statistics { }
}
