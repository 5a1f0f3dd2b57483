/*
 * Static helpers: building the server's web socket URL from settings, and checking a unit name
 * against a pipe-separated list of allowed units.
 */
using FSUIPCWebSocketServer.JSONDataStructures;
using System;
using System.Linq;


namespace FSUIPCWebSocketServer
{
    public static class Utils
    {
        public static string GetWebSocketURL(string Protocol)
        {
            FSUIPCWebSocketServer.Properties.Settings settings = FSUIPCWebSocketServer.Properties.Settings.Default;

            //add some brackets around the IP if it has a colon, i.e. its an ipv6 address
            string ip = settings.ListenIP;

            return Protocol + (settings.UseSSL == true ? "s" : "") + "://" 
                + (ip.Contains(':') ? "[" : "") + ip + (ip.Contains(':') ? "]" : "")
                + ":" + settings.ListenPort.ToString() + "/" + settings.BaseRoute + "/";
        }

        public static JSONResponseBase ValidateUnit(JSONRequestBase request, string unit, string unitType, string knownUnits)
        {
            //returns null if there are no errors
            string[] units = knownUnits.ToLower().Split('|');

            JSONResponseBase response = null;

            // Case-insensitive match, e.g. "Feet" passes against "feet|metres"; null means the
            // unit is valid.
            if (units.Contains(unit.ToLower()) == false)
            {
                response = new JSONResponseBase(request.command, request.name);
                response.success = false;
                response.errorCode = "BadUnit";
                response.errorMessage = "'" + unit + "' is not known unit of " + unitType + ". Must be one of: " + knownUnits;
            }

            return response;
        }
    }
}
