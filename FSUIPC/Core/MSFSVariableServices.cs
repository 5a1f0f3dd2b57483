/*
 * Keeps a polled link to the simulator for its L: and H: variables. Start arms a one-shot timer
 * whose tick connects when there is no link and reads both name lists on connecting; each later
 * tick rereads only the L: names and values, then re-arms the timer. One lock guards the link, the
 * timer and the running flag, and send, Reload and Stop take it too, so a request never
 * interleaves with a poll. Changes in the lists and values, and log entries, reach callers through
 * events raised while that lock is held.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace FSUIPC
{
    /// <summary>
    /// MSFS local (L:) and HTML (H:) variables, read and set through the simulator link. Start keeps trying to reach the
    /// simulator, logs "Connected to MSFS" once linked, then polls the L: values LVARUpdateFrequency times a second.
    /// </summary>
    public class MSFSVariableServices
    {
        /// <summary>
        /// Guards link, timer and IsRunning, and keeps each request on the link apart from a poll.
        /// </summary>
        private readonly object sync = new object();
        /// <summary>
        /// Null whenever not connected; IsConnected and send test it, and disconnect disposes and
        /// clears it.
        /// </summary>
        private SimulatorLink link;
        /// <summary>
        /// A one-shot timer that each tick re-arms; null once Stop has run.
        /// </summary>
        private Timer timer;

        public event EventHandler<LogEventArgs> OnLogEntryReceived;
        public event EventHandler OnValuesChanged;
        public event EventHandler OnVariableListChanged;

        /// <summary>
        /// Polls per second while connected; a value below 1 is treated as 1 when the next tick is
        /// scheduled.
        /// </summary>
        public int LVARUpdateFrequency { get; set; } = 6;
        public LOGLEVEL LogLevel { get; set; } = LOGLEVEL.LOG_LEVEL_INFO;
        public int SimConfigConnection { get; set; }
        public LVarCollection LVars { get; } = new LVarCollection();
        public HVarCollection HVars { get; } = new HVarCollection();

        /// <summary>The variables travel over the simulator link, so no WASM client DLL is needed</summary>
        public bool DLLExists => true;
        public bool IsRunning { get; private set; }
        public bool IsConnected => link != null;

        public void Init(IntPtr WindowHandle)
        {
            log(LOGLEVEL.LOG_LEVEL_DEBUG, "Initialised");
        }

        public void Start()
        {
            lock (sync)
            {
                // A second Start while running does nothing, so only one chain of ticks exists.
                if (IsRunning) return;
                IsRunning = true;
                // Due at once and never periodic: each tick schedules the next itself, so ticks
                // cannot overlap.
                timer = new Timer(_ => tick(), null, 0, Timeout.Infinite);
            }
        }

        public void Stop()
        {
            lock (sync)
            {
                // Cleared first, so a tick already waiting on the lock returns without
                // reconnecting or re-arming.
                IsRunning = false;
                timer?.Dispose();
                timer = null;
                // Disposes the link and logs the disconnection, if there was a link.
                disconnect(null);
            }
        }

        public void LogLVars()
        {
            foreach (FsLVar v in LVars.Values) log(LOGLEVEL.LOG_LEVEL_INFO, "LVar: " + v.Name + " = " + v.Value.ToString(CultureInfo.InvariantCulture));
        }

        public void LogHVars()
        {
            foreach (string n in HVars.Names) log(LOGLEVEL.LOG_LEVEL_INFO, "HVar: " + n);
        }

        /// <summary>Reads the lists of variables from the simulator again</summary>
        public void Reload()
        {
            lock (sync)
                if (link != null) readLists(true);
        }

        public void CreateLVar(string Name, double Value)
        {
            // The "R" format in invariant culture sends a value that parses back to the same
            // double, with a dot as separator whatever the local culture.
            send("NEWL " + Name + " " + Value.ToString("R", CultureInfo.InvariantCulture));
            // Rereads both lists so the new variable shows up in LVars and OnVariableListChanged
            // fires; not reached when send throws.
            Reload();
        }

        public void ExecuteCalculatorCode(string Code)
        {
            send("CALC " + Code);
        }

        internal void send(string line)
        {
            lock (sync)
            {
                // A request fails at once while not connected; nothing is queued.
                if (link == null)
                    throw new FSUIPCException(FSUIPCError.FSUIPC_ERR_NOTOPEN, "The MSFS variable services are not connected to the flight simulator.");
                try
                {
                    link.Request(line);
                }
                catch (IOException ex)
                {
                    // The link is dropped before rethrowing, so the next tick connects again.
                    disconnect(ex.Message);
                    throw new FSUIPCException(FSUIPCError.FSUIPC_ERR_SENDMSG, "The connection to the flight simulator was lost: " + ex.Message, ex);
                }
            }
        }

        private void tick()
        {
            lock (sync)
            {
                // A tick that fires after Stop does nothing.
                if (!IsRunning) return;
                try
                {
                    if (link == null)
                    {
                        link = SimulatorLink.Connect();
                        log(LOGLEVEL.LOG_LEVEL_INFO, "Connected to MSFS");
                        // H: names are read only here and in Reload, not on every poll.
                        readLists(true);
                    }
                    else
                        readLists(false);
                }
                catch (FSUIPCException ex)
                {
                    // An FSUIPCException, such as a failed connection, is only logged at debug
                    // level; the next tick tries again.
                    log(LOGLEVEL.LOG_LEVEL_DEBUG, ex.Message);
                }
                catch (IOException ex)
                {
                    // A broken link is dropped and the next tick tries to connect again.
                    disconnect(ex.Message);
                }
                // Re-arms the one-shot timer: 2000 ms while not connected, otherwise 1000 divided
                // by the frequency in whole milliseconds, so 6 per second gives 166 ms and 0 gives
                // 1000 ms.
                timer?.Change(link == null ? 2000 : 1000 / Math.Max(1, LVARUpdateFrequency), Timeout.Infinite);
            }
        }

        /// <summary>Reads L: names and values (and H: names when asked); raises the events for what changed</summary>
        private void readLists(bool withHVars)
        {
            // listChanged covers added or removed names, valuesChanged only new values for names
            // already known; a variable seen for the first time counts only as a list change.
            bool listChanged = false, valuesChanged = false;
            var seen = new HashSet<string>();
            foreach (string pair in link.Request("LVARS").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The last '=' splits the pair, so a name that itself holds '=' keeps it:
                // "a=b=1.5" gives the name "a=b" and the value 1.5.
                int eq = pair.LastIndexOf('=');
                string name = pair.Substring(0, eq);
                double value = double.Parse(pair.Substring(eq + 1), CultureInfo.InvariantCulture);
                seen.Add(name);
                if (!LVars.Exists(name))
                {
                    LVars.add(name, new FsLVar(this, name, value));
                    listChanged = true;
                }
                else if (LVars[name].Value != value && !(double.IsNaN(value) && double.IsNaN(LVars[name].Value)))
                {
                    // NaN never equals NaN, so the extra test stops a variable that stays NaN from
                    // counting as changed on every poll.
                    LVars[name].Value = value;
                    valuesChanged = true;
                }
            }
            // Names missing from this reply are removed.
            listChanged |= LVars.removeAllExcept(seen) > 0;
            if (withHVars)
            {
                var names = link.Request("HVARS").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string name in names)
                    if (!HVars.Exists(name)) { HVars.add(name, new FsHVar(this, name)); listChanged = true; }
                listChanged |= HVars.removeAllExcept(new HashSet<string>(names)) > 0;
            }
            // The events come only after both lists are updated, so a handler sees the lists as
            // they stand after this read.
            if (listChanged)
            {
                log(LOGLEVEL.LOG_LEVEL_DEBUG, LVars.Names.Count + " LVars and " + HVars.Names.Count + " HVars");
                OnVariableListChanged?.Invoke(this, EventArgs.Empty);
            }
            if (valuesChanged)
                OnValuesChanged?.Invoke(this, EventArgs.Empty);
        }

        private void disconnect(string reason)
        {
            // Does nothing when there is no link, so Stop can call it whether or not a connection
            // exists.
            if (link == null) return;
            link.Dispose();
            link = null;
            log(LOGLEVEL.LOG_LEVEL_INFO, "Disconnected from MSFS" + (reason != null ? ": " + reason : ""));
        }

        private void log(LOGLEVEL level, string entry)
        {
            // An entry passes when its level is at or below LogLevel, unless logging is disabled.
            if (level <= LogLevel && LogLevel != LOGLEVEL.LOG_LEVEL_DISABLED)
                OnLogEntryReceived?.Invoke(this, new LogEventArgs(entry));
        }
    }

    /// <summary>Variables by name (an "L:" or "H:" prefix is accepted)</summary>
    public class VarCollection<T> where T : class
    {
        /// <summary>
        /// Keyed by the name without its prefix; the dictionary also serves as the lock for every
        /// member.
        /// </summary>
        private readonly Dictionary<string, T> vars = new Dictionary<string, T>();
        private readonly string prefix;

        internal VarCollection(string prefix) { this.prefix = prefix; }

        /// <summary>
        /// Strips the collection's prefix: for LVars, "L:Foo" and "Foo" both give "Foo".
        /// </summary>
        private string key(string name) => name != null && name.StartsWith(prefix) ? name.Substring(prefix.Length) : name;

        public bool Exists(string Name) { lock (vars) return Name != null && vars.ContainsKey(key(Name)); }
        /// <summary>
        /// An unknown name gives null rather than an exception.
        /// </summary>
        public T this[string Name] { get { lock (vars) return vars.TryGetValue(key(Name), out T v) ? v : null; } }
        /// <summary>
        /// Copies are taken under the lock, so callers can iterate them while a poll adds or
        /// removes entries.
        /// </summary>
        public List<string> Names { get { lock (vars) return vars.Keys.ToList(); } }
        internal List<T> Values { get { lock (vars) return vars.Values.ToList(); } }
        /// <summary>
        /// Stores the name as given without stripping a prefix, and replaces any existing entry.
        /// </summary>
        internal void add(string name, T v) { lock (vars) vars[name] = v; }
        /// <summary>
        /// Returns how many entries were removed; readLists treats any non-zero count as a list
        /// change.
        /// </summary>
        internal int removeAllExcept(HashSet<string> names)
        {
            lock (vars)
            {
                var gone = vars.Keys.Where(n => !names.Contains(n)).ToList();
                gone.ForEach(n => vars.Remove(n));
                return gone.Count;
            }
        }
    }

    /// <summary>The L: variables by name</summary>
    public class LVarCollection : VarCollection<FsLVar> { internal LVarCollection() : base("L:") { } }

    /// <summary>The H: variables by name</summary>
    public class HVarCollection : VarCollection<FsHVar> { internal HVarCollection() : base("H:") { } }

    /// <summary>
    /// An L: variable as last read; the owning services refresh its Value on each poll.
    /// </summary>
    public class FsLVar
    {
        private readonly MSFSVariableServices services;

        internal FsLVar(MSFSVariableServices services, string name, double value)
        {
            this.services = services;
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        /// <summary>The value at the last poll (or the last SetValue)</summary>
        public double Value { get; internal set; }

        public void SetValue(double NewValue)
        {
            // Value is updated only after send returns, so a failed send leaves the old value; the
            // next poll replaces it with the simulator's value.
            services.send("SETL " + Name + " " + NewValue.ToString("R", CultureInfo.InvariantCulture));
            Value = NewValue;
        }

        public override string ToString() => Name;
    }

    public class FsHVar
    {
        private readonly MSFSVariableServices services;

        internal FsHVar(MSFSVariableServices services, string name)
        {
            this.services = services;
            Name = name;
        }

        public string Name { get; private set; }

        /// <summary>Activates the H: variable in the simulator</summary>
        public void Set() => services.send("SETH " + Name);

        public override string ToString() => Name;
    }
}
