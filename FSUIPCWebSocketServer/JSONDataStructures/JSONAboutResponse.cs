namespace FSUIPCWebSocketServer.JSONDataStructures
{
    /// <summary>
    /// Represents data returned for a request to the "about" endpoint.
    /// </summary>
    public class JSONAboutResponse
    {
        public bool isConnectionOpen;                   // Indicates if FSUIPC WebSocket Service is monitoring FSUIPC and has up-to-date data from the sim.
        public string flightSim;                        // Name of the flight sim.
        public short flightSimVersionCode;              // The flight simulator version code from FSUIPC.
        public string flightSimVersionText;             // The flight simulator version human readable string. Can be useful for formating purposes on the sim side.
        public string FSUIPCWebSocketServerVersion;     // The FSUIPC WebSocket Server version.
        public string FSUIPCVersion;                    // The version of FSUIPC installed in the sim.
        public bool isConnectedToWideClient;            // This will be 'true' if we are able to connect to the wide variables LUA module. Local "L" variables are only available if this is both true and the sim is the latest version.
    }
}
