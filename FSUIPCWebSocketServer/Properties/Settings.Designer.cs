namespace FSUIPCWebSocketServer.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        /// <summary>Indicates the type of class that FSUIPC will use for its internal styructures.</summary>
        /// <remarks>It is doubtful that anybody would want this set to anything other that 0 (zero).</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public byte FSUIPCClassID {
            get
            {
                return ((byte)(this["FSUIPCClassID"]));
            }
            set
            {
                this["FSUIPCClassID"] = value;
            }
        }
        
        /// <summary>Web Service's listening IP.</summary>
        /// <remarks>To listen to requests on all available IP addresses, enter an asterik (*). You may a specific IP for increased security.</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string ListenIP {
            get {
                return ((string)(this["ListenIP"]));
            }
            set {
                this["ListenIP"] = value;
            }
        }
        
        /// <summary>Web Service's listening port.</summary>
        /// <remarks>This is the port used to connect to the Web Service's WebSocket. The default is 2048, but you may use any port between 1 and 65535 (dependent upon your system configuration and permissions).</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2048")]
        public int ListenPort {
            get {
                return ((int)(this["ListenPort"]));
            }
            set {
                this["ListenPort"] = value;
            }
        }
        
        /// <summary>The base route used in WebSocket connections.</summary>
        /// <remarks>This value is applied to incomming connection as follows: ws://{ip}:{port}/{route}/{command}. The default value is 'fsuipc'.</remarks>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("fsuipc")]
        public string BaseRoute {
            get {
                return ((string)(this["BaseRoute"]));
            }
        }
        
        /// <summary>Determines if JSON responses sent to the client are formated (pretty printed) or not.</summary>
        /// <remarks>Formatted JSON is easier to read, but it is also bigger.</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FormatJSON {
            get {
                return ((bool)(this["FormatJSON"]));
            }
            set {
                this["FormatJSON"] = value;
            }
        }
        
        /// <summary>The size of the decode buffer. Defaults to 4096.</summary>
        /// <remarks>Increase the buffer size if you are getting "WebSocket Buffer is too small" exceptions.</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("4096")]
        public int DecodeBufferSize {
            get {
                return ((int)(this["DecodeBufferSize"]));
            }
            set {
                this["DecodeBufferSize"] = value;
            }
        }
        
        /// <summary>Determines if the Web Service will be started when the program starts.</summary>
        /// <remarks>When defined, the autostart will only occur after the ListenIP and ListenPort values have been validated and no error is encountered.</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoStartWebService {
            get {
                return ((bool)(this["AutoStartWebService"]));
            }
            set {
                this["AutoStartWebService"] = value;
            }
        }
        
        /// <summary>Auto start connection to Flight Simulator.</summary>
        /// <remarks>Connect to the flight simulator when FSUIPC WebServices starts.</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoStartFlightSimService {
            get {
                return ((bool)(this["AutoStartFlightSimService"]));
            }
            set {
                this["AutoStartFlightSimService"] = value;
            }
        }
        
        /// <summary>Shows the settings form on startup.</summary>
        /// <remarks>When set to false, the windows will remained hidden upon startup.</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowFormOnStartup {
            get {
                return ((bool)(this["ShowFormOnStartup"]));
            }
            set {
                this["ShowFormOnStartup"] = value;
            }
        }
        
        /// <summary>The minimum interval with which offsets will be retrieved.</summary>
        /// <remarks>A lower interval will result in more overhead. The minimum is 33 ms (1 frame if we assume 30 fps as the minimum framerate).</remarks>
		[global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("33")]
        public int MinInterval {
            get {
                return ((int)(this["MinInterval"]));
            }
        }
        
        /// <summary>Use SSL on network communication</summary>
        /// <remarks>Dont! Not Implemted</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseSSL {
            get {
                return ((bool)(this["UseSSL"]));
            }
            set {
                this["UseSSL"] = value;
            }
        }
        
        /// <summary>Autostart WASM Variable Service</summary>
        /// <remarks>Create the WASM Variable Service WideClient</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutostartVariableService {
            get {
                return ((bool)(this["AutostartVariableService"]));
            }
            set {
                this["AutostartVariableService"] = value;
            }
        }
        
        /// <summary>Determines how often Wide Client shall send variable updates (Hz)</summary>
        /// <remarks>Wide Client can potentially inflict a performance penalty for each variable request - the more frequently variables are passed the bigger potential performance penalty.  There is no requirement to consume each variable update so 'downscaling' to e.g. 6 Hz can save a lot of unnecessary network traffic</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("6")]
        public int WASMFrequency {
            get {
                return ((int)(this["WASMFrequency"]));
            }
            set {
                this["WASMFrequency"] = value;
            }
        }
        
        /// <summary>SimConnect communication port number to MSFS</summary>
        /// <remarks>0 means automatic selection from used TCP port ranges (50001..50255)</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int WASMSimConnectID {
            get {
                return ((int)(this["WASMSimConnectID"]));
            }
            set {
                this["WASMSimConnectID"] = value;
            }
        }
        
        /// <summary>WASM library log verbosity control</summary>
        /// <remarks>Seeting for library's logging output - FSLOG.LOG file in the AppData directory - More logging (LOG_LEVEL_TRACE) can have negative impact on performance</remarks>
		[global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("LOG_LEVEL_INFO")]
        public string WASMLogLevel {
            get {
                return ((string)(this["WASMLogLevel"]));
            }
            set {
                this["WASMLogLevel"] = value;
            }
        }
    }
}
