/*
 * Keeps one client's named offset groups and serves their subcommands from a single entry point. A
 * "declare" call stores the request and registers its offsets with FSUIPCServices, and "read",
 * "write", "stop" and "remove" then act on that group by name. Reads either answer once or start a
 * timer whose ticks send the same values, and "stop" or "remove" ends that timer. One lock on
 * offsetDeclarations covers both dictionaries in subcommands, timer ticks and client shutdown. A
 * group can be read or written only after it has been declared.
 */
using System.Collections.Generic;
using FSUIPC;
using FSUIPCWebSocketServer.JSONDataStructures;
using System.Timers;

namespace FSUIPCWebSocketServer.CommandProcessors {
    /// <summary>
    /// Handles "offsets" subcommands for one client: named groups of offsets registered with
    /// FSUIPC (group name "clientID~name"), read once or on a timer, written and removed.
    /// </summary>
    public class OffsetsProcessor : CommandProcessor {
        /// <summary>
        /// Each declare request kept by group name, so later reads and writes use its offset list
        /// rather than one sent with the later request.
        /// </summary>
        private Dictionary<string, JSONOffsetRequest> offsetDeclarations = new Dictionary<string, JSONOffsetRequest>();
        /// <summary>
        /// The Offset objects that RegisterOffsets returned for each group, under the same key as
        /// offsetDeclarations; the two dictionaries are added to and removed from together.
        /// </summary>
        private Dictionary<string, Dictionary<string, Offset>> offsetRegistrations = new Dictionary<string, Dictionary<string, Offset>>();
        private FSUIPCServices fsuipc;

        public OffsetsProcessor(ClientListener Listener):base(Listener) {
            this.fsuipc = ServerContext.fsuipcServices;
        }

        /// <summary>
        /// Every subcommand needs the connection to the flight sim.
        /// </summary>
        public override JSONResponseBase Process(JSONRequestBase Request, string SubCommand) {
            JSONOffsetRequest request = Request as JSONOffsetRequest;
            // This check runs before the lock, so a missing simulator is reported without waiting
            // on a running timer tick.
            if (!fsuipc.IsConnected) {
                return getNoSimError(request, "FSUIPC");
            }
            // Timer ticks take this same lock, so a tick cannot read a group while a subcommand is
            // adding or removing it.
            lock (offsetDeclarations) {
                switch (SubCommand) {
                    case "declare":
                        return declare(request);
                    case "read":
                        return read(request);
                    case "write":
                        return write(request);
                    case "stop":
                        return stop(request);
                    case "remove":
                        return remove(request);
                    default:
                        return base.Process(Request, SubCommand);
                }
            }
        }

        private JSONResponseBase declare(JSONOffsetRequest request) {
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            // A repeated name is refused and the first declaration stays as it was; it is not
            // replaced.
            if (!offsetDeclarations.ContainsKey(request.name)) {
                offsetRegistrations.Add(request.name, fsuipc.RegisterOffsets(request, listener.ID));
                offsetDeclarations.Add(request.name, request);
                response.success = true;
            } else {
                response.errorCode = "DuplicateName";
                response.errorMessage = "Offset group with the name '" + request.name + "' has already been set up.";
            }
            return response;
        }

        private JSONResponseBase read(JSONOffsetRequest request) {
            JSONResponseBase response = null;
            if (offsetDeclarations.ContainsKey(request.name)) {
                // An interval of 0 means read once; any other value must be at least the
                // configured minimum.
                if (request.interval == 0 || request.interval >= Properties.Settings.Default.MinInterval) {
                    // the declared offsets, read as this request asks
                    JSONOffsetRequest readRequest = new JSONOffsetRequest() {
                        command = request.command, name = request.name, interval = request.interval,
                        changesOnly = request.changesOnly, offsets = offsetDeclarations[request.name].offsets
                    };
                    // Can be null when only changes are asked for and nothing changed since the last read.
                    response = composeOffsetValuesMessage(readRequest);
                    // The timer keeps readRequest, so each tick reads the declared offsets with
                    // this request's changesOnly setting. A later read with the same name amends
                    // that timer, and a later read with interval 0 stops it.
                    if (request.interval > 0) createOrAmendTimer(readRequest, request.name);
                    else stopTimer(request.name);
                } else {
                    response = new JSONResponseBase(request.command, request.name);
                    response.errorCode = "IntervalTooSmall";
                    response.errorMessage = "Read interval too small. Cannot be less than " + Properties.Settings.Default.MinInterval.ToString() + "ms";
                }
            } else {
                response = getUnknownNameError(request);
            }
            return response;
        }

        private JSONResponseBase write(JSONOffsetRequest request) {
            if (!offsetDeclarations.ContainsKey(request.name)) {
                return getUnknownNameError(request);
            }
            // Values are matched to the declared offsets, not to any list in the write request,
            // and Process then sends them to the simulator.
            JSONResponseBase response = fsuipc.SetOffsets(request, offsetRegistrations[request.name], offsetDeclarations[request.name].offsets, listener.ID);
            fsuipc.Process(request, listener.ID);
            return response;
        }

        private JSONResponseBase stop(JSONOffsetRequest request) {
            if (!offsetDeclarations.ContainsKey(request.name)) {
                return getUnknownNameError(request);
            }
            // The group stays declared and registered, so it can be read or written again later.
            stopTimer(request.name);
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            response.success = true;
            return response;
        }

        private JSONResponseBase remove(JSONOffsetRequest request) {
            if (!offsetDeclarations.ContainsKey(request.name)) {
                return getUnknownNameError(request);
            }
            // The timer goes first so no tick runs against a group that no longer exists.
            removeTimer(request.name);
            fsuipc.RemoveOffsets(request, listener.ID);
            offsetDeclarations.Remove(request.name);
            offsetRegistrations.Remove(request.name);
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            response.success = true;
            return response;
        }

        private JSONResponseBase getUnknownNameError(JSONOffsetRequest request) {
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            response.errorCode = "UnknownName";
            response.errorMessage = "Offset group with the name '" + request.name + "' cannot be found.";
            return response;
        }

        /// <summary>
        /// Processes the group and returns its values, or null when only changes are asked for and no offset changed.
        /// </summary>
        private JSONResponseWrapper<Dictionary<string, object>> composeOffsetValuesMessage(JSONOffsetRequest request) {
            // Process must run before GetOffsets, so the values returned are the ones just fetched
            // from the simulator.
            fsuipc.Process(request, listener.ID);
            Dictionary<string, object> values = fsuipc.GetOffsets(request, offsetRegistrations[request.name], listener.ID);
            // With changesOnly, this null reaches the caller as it is: read returns it and
            // timer_Elapsed sends nothing.
            if (values == null) return null;
            var message = new JSONResponseWrapper<Dictionary<string, object>>("offsets.read", request.name);
            message.data = values;
            message.success = true;
            return message;
        }

        /// <summary>
        /// The client's groups are removed from FSUIPC when it goes away.
        /// </summary>
        public override void ClientListenerClosing() {
            // Each group's timer is removed before its offsets, and the dictionaries are cleared
            // so that later ticks find no group.
            base.ClientListenerClosing();
            lock (offsetDeclarations) {
                foreach (JSONOffsetRequest declaration in offsetDeclarations.Values) {
                    removeTimer(declaration.name);
                    fsuipc.RemoveOffsets(declaration, listener.ID);
                }
                offsetDeclarations.Clear();
                offsetRegistrations.Clear();
            }
        }

        /// <summary>
        /// Runs on a timer thread; while disconnected it sends a NoFlightSim error on every tick
        /// until stopped.
        /// </summary>
        protected override void timer_Elapsed(object sender, ElapsedEventArgs e) {
            JSONOffsetRequest request = (sender as ClientTimer).Request as JSONOffsetRequest;
            JSONResponseBase message;
            if (fsuipc.IsConnected) {
                lock (offsetDeclarations) {
                    // The group may have been removed between the tick firing and this lock; such
                    // a tick sends nothing.
                    if (!offsetDeclarations.ContainsKey(request.name)) return;
                    message = composeOffsetValuesMessage(request);
                }
            } else {
                message = getNoSimError(request, "FSUIPC");
            }
            if (message != null) {
                listener.sendMessageToClient(message);
            }
        }
    }
}
