/*
 * Answers the "about" read with the server's version and, when the flight-sim connection is open,
 * the simulator and FSUIPC details. Any other subcommand keeps the base class's UnknownCommand
 * error.
 */
using System;
using FSUIPCWebSocketServer.JSONDataStructures;
using System.Reflection;
using System.Timers;

namespace FSUIPCWebSocketServer.CommandProcessors {
    public class AboutProcessor : CommandProcessor {
        public AboutProcessor(ClientListener Listener):base(Listener) {
        }

        public override JSONResponseBase Process(JSONRequestBase Request, string SubCommand) {
            JSONResponseBase response=base.Process(Request, SubCommand);
            // Only "read" replaces the base response; a subcommand such as "write" returns the
            // UnknownCommand error built by the base class.
            if (SubCommand == "read") {
                response = read(Request);
            }
            return response;
        }

        private JSONResponseBase read(JSONRequestBase request) {
            var result = new JSONResponseWrapper<JSONAboutResponse>(request.command, request.name);
            JSONAboutResponse data = new JSONAboutResponse();
            var status=ServerContext.fsuipcServices.GetStatus();
            data.isConnectionOpen = status.IsConnected;
            // Uses the entry assembly's full four-part version, unlike the "V" major.minor.build
            // string of the version checker (this assembly when a host without one loads the server).
            data.FSUIPCWebSocketServerVersion = (Assembly.GetEntryAssembly() ?? typeof(AboutProcessor).Assembly).GetName().Version.ToString();
            // The sim and FSUIPC fields are filled only while connected, so a disconnected reply
            // carries just the connection flag and the server version.
            if (data.isConnectionOpen) {
                data.flightSim = status.FlightSimVersion.Simulator.ToString();
                data.flightSimVersionCode = status.FlightSimVersion.VersionCode;
                data.flightSimVersionText = status.FlightSimVersion.ToString();
                data.FSUIPCVersion = status.FSUIPCVersion.ToString();
                data.isConnectedToWideClient = status.WideClient;
            }
            result.data = data;
            result.success = true;
            return result;
        }

        /// <summary>
        /// This processor creates no timers, so the required handler has nothing to do.
        /// </summary>
        protected override void timer_Elapsed(object sender, ElapsedEventArgs e) {

        }
    }
}
