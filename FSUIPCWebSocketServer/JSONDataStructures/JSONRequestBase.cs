using FSUIPC;

namespace FSUIPCWebSocketServer.JSONDataStructures
{
    /// <summary>
    /// The base for all JSON Web Requests.
    /// </summary>
    public class JSONRequestBase
    {
        public string command;  // The command requested. Verifies that the web request is valid and supported by FSUIPC WebSocket Server.
        public string name;     // An ID to pass the client so it can verify that the response matches the request.
    }
}
