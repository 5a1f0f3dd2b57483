using System.Linq;

namespace FSUIPCWebSocketServer.JSONDataStructures
{
    public class JSONVarRequest : JSONIntervalRequest
    {
        public bool changesOnly;
        public VarDefinition[] vars;
        public bool allowCreate;
        public string code;         // Code to be supplied by user and perhaps by extras to be passed to WASM Library
        public string notify;       // Variable to be incremented next time we request the update from the WASM library
    }

    public class VarDefinition
    {
        public string name;     // Variable Name
        public double value;    // Variable value 
    }
}
