/*
 * Wraps the FSUIPC library's MSFSVariableServices for the server: forwards its log, value and
 * variable-list events, keeps a bindable log, and exposes the LVar and HVar collections plus a few
 * pass-through actions. Start only runs when the variable services DLL is present, applying the
 * saved log level, frequency and SimConnect ID between Init and Start. IsConnected is not read
 * from the library; it turns true when a log entry containing "Connected" arrives and back to
 * false only on Stop.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using FSUIPC;
using FSUIPCWebSocketServer;

namespace FSUIPCWebSocketServer
{
    public class VariableServices
    {
        public event EventHandler<FSUIPC.LogEventArgs> LogEntryReceived;
        public event EventHandler ValuesChanged;
        public event EventHandler VariableListChanged;

        /// <summary>
        /// A BindingList so bound UI controls see each added entry; it grows until ClearLog is
        /// called.
        /// </summary>
        public BindingList<string> Log { get; private set; } = new BindingList<string>();

        public int Frequency
        {
            set
            {
                VS.LVARUpdateFrequency = value;
            }
        }

        public bool IsConnected { get; private set; }

        public string LogLevel
        {
            set
            {
                // Matching is exact and case-sensitive, so any string that is not a LOGLEVEL
                // member name falls back to LOG_LEVEL_INFO.
                if (Enum.IsDefined(typeof(LOGLEVEL), value) == true)
                {
                    VS.LogLevel = (LOGLEVEL)Enum.Parse(typeof(LOGLEVEL), value);
                }
                else
                {
                    VS.LogLevel = LOGLEVEL.LOG_LEVEL_INFO;
                }
            }
        }

        public int SimConnectID
        {
            set
            {
                VS.SimConfigConnection = value;
            }
        }

        public LVarCollection LVars
        {
            get
            {
                return VS.LVars;
            }
        }

        public HVarCollection HVars
        {
            get
            {
                return VS.HVars;
            }
        }

        private object lockObject = new object();
        private MSFSVariableServices VS = new MSFSVariableServices();
        /// <summary>
        /// A hidden form, used only to give Init a window handle.
        /// </summary>
        private Form fakeForm = new Form();

        public VariableServices()
        {
            VS.OnLogEntryReceived += VS_OnLogEntryReceived;
            VS.OnValuesChanged += VS_OnValuesChanged;
            VS.OnVariableListChanged += VS_OnVariableListChanged;
        }

        public bool ServiceRunning { get; private set; }
        public event System.EventHandler<System.EventArgs> StatusChanged;

        public void Start()
        {
            if(VS.DLLExists == true)
            {
                // Init must come before the settings are applied and before VS.Start.
                VS.Init(fakeForm.Handle);
                
                //configure based on the local settings
                LogLevel = FSUIPCWebSocketServer.Properties.Settings.Default.WASMLogLevel;
                Frequency = FSUIPCWebSocketServer.Properties.Settings.Default.WASMFrequency;
                SimConnectID = FSUIPCWebSocketServer.Properties.Settings.Default.WASMSimConnectID;

                VS.Start();

                // Taken from the library after Start; IsConnected stays false here until the
                // connected log entry arrives.
                ServiceRunning = VS.IsRunning;
            }
            else
            {
                Log.Add("The MSFS Variable Services cannot be started.");
                Log.Add("Could not find the FSUIPC_WAPID.DLL.");
                // The two lines are added to Log directly, so an empty entry is raised to let
                // listeners refresh.
                LogEntryReceived?.Invoke(this, new FSUIPC.LogEventArgs(""));
            }
            // Raised in both branches, so the tray icon updates even when the DLL is missing.
            StatusChanged?.Invoke(this, new EventArgs());
        }

        public void Stop()
        {
            VS.Stop();
            ServiceRunning = false;
            IsConnected = false;
            StatusChanged?.Invoke(this, new EventArgs());
        }

        public void LogLVars()
        {
            VS.LogLVars();
        }

        public void LogHVars()
        {
            VS.LogHVars();
        }

        public void Reload()
        {
            VS.Reload();
        }

        public void ClearLog()
        {
            Log.Clear();
        }

        public void CreateLVar(string Name, double Value)
        {
            VS.CreateLVar(Name, Value);
        }

        public void ExecuteCalculatorCode(string Code)
        {
            VS.ExecuteCalculatorCode(Code);
        }


        private void VS_OnVariableListChanged(object sender, EventArgs e)
        {
            VariableListChanged?.Invoke(sender, e);
        }

        private void VS_OnValuesChanged(object sender, EventArgs e)
        {
            ValuesChanged?.Invoke(sender, e);
        }

        private void VS_OnLogEntryReceived(object sender, LogEventArgs e)
        {
            Log.Add(e.LogEntry);
            LogEntryReceived?.Invoke(sender, e);

            // Connection is inferred from log text, case-sensitively; once true it is reset only
            // by Stop.
            if(IsConnected == false && e.LogEntry.Contains("Connected") == true)
            {
                IsConnected = true;
                StatusChanged?.Invoke(this, new EventArgs());
            }
        }
    }
}
