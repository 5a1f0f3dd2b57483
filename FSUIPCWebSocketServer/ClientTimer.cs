/*
 * A System.Timers timer that carries its interval request and fires every request.interval
 * milliseconds.
 */
using FSUIPCWebSocketServer.JSONDataStructures;
using System.Timers;

namespace FSUIPCWebSocketServer
{
    public class ClientTimer : Timer
    {
        public JSONIntervalRequest Request;
        public ClientTimer(JSONIntervalRequest request)
        {
            Request = request;
            Interval = request.interval;
        }
    }
}
