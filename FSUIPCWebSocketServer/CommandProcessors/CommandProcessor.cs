/*
 * Base for the processors that turn a request and subcommand into a JSON response, and that keep
 * repeating per-client timers keyed by name. Subclasses override Process and fall back to its
 * UnknownCommand error. createOrAmendTimer wires every new timer to the subclass's timer_Elapsed,
 * which takes the stored request back from the timer to build its reply. ClientListenerClosing
 * stops all timers when the client goes away.
 */
using System.Collections.Generic;
using FSUIPCWebSocketServer.JSONDataStructures;
using System.Timers;

namespace FSUIPCWebSocketServer.CommandProcessors {
    public abstract class CommandProcessor {
        protected ClientListener listener;
        /// <summary>
        /// Keyed by timer name; VarsProcessor uses the variable-group name, so each group has at
        /// most one timer.
        /// </summary>
        protected Dictionary<string, ClientTimer> clientTimers = new Dictionary<string, ClientTimer>();

        public CommandProcessor(ClientListener Listener) {
            this.listener = Listener;
        }

        protected abstract void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e);

        public virtual JSONResponseBase Process(JSONRequestBase Request, string SubCommand) {
            var response = new JSONResponseBase(Request.command, Request.name);
            response.errorCode = "UnknownCommand";
            response.errorMessage = "'"+Request.command+"' is not a valid command";
            return response;
        }

        public virtual void ClientListenerClosing() {
            var enumerator = clientTimers.GetEnumerator();
            while (enumerator.MoveNext()) {
                enumerator.Current.Value.Stop();
            }
        }

        protected JSONResponseBase getNoSimError(JSONRequestBase request, string serviceName) {
            var response = new JSONResponseBase(request.command, request.name);
            response.errorCode = "NoFlightSim";
            response.errorMessage = "The "+serviceName+" service has no connection to the flight sim";
            return response;
        }

        /// <summary>
        /// An existing timer gets the new request and interval, so a later read with another
        /// interval changes the same timer instead of adding a second one.
        /// </summary>
        protected void createOrAmendTimer(JSONIntervalRequest request, string timerName) {
            if (!clientTimers.ContainsKey(timerName)) {
                // create a timer
                ClientTimer myTimer = new ClientTimer(request);
                clientTimers.Add(timerName, myTimer);
                myTimer.Elapsed+=new ElapsedEventHandler(timer_Elapsed);
                myTimer.Start();
            } else {
                // Change the interval
                ClientTimer myTimer = clientTimers[timerName];
                myTimer.Request=request;
                myTimer.Interval=request.interval;
                myTimer.Start();
            }
        }

        /// <summary>
        /// Stopping keeps the timer in the dictionary so createOrAmendTimer can restart it;
        /// removeTimer also drops it. Unknown names are ignored by both.
        /// </summary>
        protected void stopTimer(string timerName) {
            if (clientTimers.ContainsKey(timerName)) {
                clientTimers[timerName].Stop();
            }
        }

        protected void removeTimer(string timerName) {
            if (clientTimers.ContainsKey(timerName)) {
                ClientTimer myTimer = clientTimers[timerName];
                myTimer.Stop();
                clientTimers.Remove(timerName);
            }
        }
    }
}
