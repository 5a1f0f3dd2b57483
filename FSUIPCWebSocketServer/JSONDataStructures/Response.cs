using Newtonsoft.Json;

namespace FSUIPCWebSocketServer.JSONDataStructures
{
    /// <summary>
    /// Every API call response has three basic properties, used for pending request marshalling.
    /// </summary>
    public class JSONResponseBase
    {
        public string command { get; set; }    // The specific command that triggered the response. Useful for troubleshooting and
                                               // for ignoring responses that have been resolved.

        public string name { get; set; }       // The name that triggered the response. Useful when troubleshooting or when 
                                               // a request generated multiple nearly simultaneous responses.

        public bool success { get; set; }      // A boolean property that states if the API call succeeded or failed. Use
                                               // to validate before attempting to display or use the first level data structures.

        public string errorMessage { get; set; }    // The full explanation text for the error.

        public string errorCode { get; set; }       // The code for the error. Useful for translating.

        public JSONResponseBase(string Command, string Name)
        {
            this.command = Command;
            this.name = Name;
        }
    }

    /// <summary>
    /// A wrapper for non-strongly-typed responses
    /// </summary>
    public class JSONResponseWrapper : JSONResponseBase
    {
        public object data { get; set; }

        public JSONResponseWrapper(string Command, string Name) : base(Command, Name)
        {

        }
    }

    /// <summary>
    /// A wrapper for a strongly-typed response.
    /// </summary>
    public class JSONResponseWrapper<T> : JSONResponseBase
    {
        public T data { get; set; }

        public JSONResponseWrapper(string Command, string Name) : base(Command, Name)
        {

        }
    }
}
