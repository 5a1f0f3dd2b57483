/*
 * Serves one client's MSFS variable requests. It declares named groups of LVars and reads them
 * once or on a timer, writes or creates LVars and triggers HVars, runs calculator code, reloads
 * the variable service and lists variable names. varDeclarations and varValues share the group
 * name as key and are added and removed together; varValues holds each group's last sent values so
 * reads can report only changes. Request handling and each timer tick run under a lock on
 * varDeclarations. The processor subscribes to the service's VariableListChanged event when built
 * and unsubscribes in ClientListenerClosing, which also stops its timers.
 */
using System;
using System.Collections.Generic;
using FSUIPCWebSocketServer.JSONDataStructures;
using System.Timers;
using FSUIPC;

namespace FSUIPCWebSocketServer.CommandProcessors {
    class VarsProcessor : CommandProcessor {
        /// <summary>
        /// Declaration request of each group, kept to know which variable names belong to it.
        /// </summary>
        private Dictionary<string, JSONVarRequest> varDeclarations = new Dictionary<string, JSONVarRequest>();
        /// <summary>
        /// Last value sent per group and variable name; entries start at NaN when the group is
        /// declared.
        /// </summary>
        private Dictionary<string, Dictionary<string, double>> varValues = new Dictionary<string, Dictionary<string, double>>();
        /// <summary>
        /// Set by list with notify "auto"; while true, every change of the variable list pushes a
        /// fresh list tagged with listRequestName.
        /// </summary>
        private bool autoNotifyList = false;
        private string listRequestName = "";
        private VariableServices VS;

        public VarsProcessor(ClientListener Listener):base(Listener) {
            this.VS = ServerContext.variableServices;
            // Attach handler for when the variable list changes
            VS.VariableListChanged += new EventHandler(VS_VariableListChanged);
        }

        public override JSONResponseBase Process(JSONRequestBase Request, string SubCommand) {
            JSONVarRequest request = Request as JSONVarRequest;
            // Unknown subcommands fall through the switch and return this response unchanged; a
            // lost connection returns NoFlightSim instead.
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            if (VS.IsConnected) {
                // Holding the lock keeps a handler from interleaving with a timer tick that
                // composes values for the same group.
                lock (varDeclarations) {
                    switch (SubCommand) {
                        case "declare":
                            response = declare(request);
                            break;
                        case "remove":
                            response = remove(request);
                            break;
                        case "read":
                            response = read(request);
                            break;
                        case "write":
                            response=write(request);
                            break;
                        case "stop":
                            response = stop(request);
                            break;
                        case "list":
                            response = list(request);
                            break;
                        case "reload":
                            response = reload(request);
                            break;
                        case "calc":
                            response = calc(request);
                            break;
                        default:
                            break;
                    }
                }
            } else {
                response = getNoSimError(request, "MSFS Variables");
            }
            return response;
        }

        private JSONResponseBase read(JSONVarRequest request) {
            JSONResponseBase response = null;
            if (varDeclarations.ContainsKey(request.name)) {
                // Interval 0 means a single read that also stops any running timer; a positive
                // interval must be at least MinInterval. E.g. with MinInterval 100, interval 50
                // gives IntervalTooSmall, while 250 replies now and again on each 250 ms tick.
                if (request.interval == 0 || request.interval >= Properties.Settings.Default.MinInterval) {
                    // Can be null when only changes are asked for and nothing changed since the last read.
                    response = composeVarValuesMessage(request);
                    // The timer repeats the read with this request, so its changesOnly setting
                    // also applies to every tick.
                    if (request.interval>0) createOrAmendTimer(request, request.name);
                    else stopTimer(request.name);
                } else {
                    response = new JSONResponseBase(request.command, request.name);
                    response.success = false;
                    response.errorCode = "IntervalTooSmall";
                    response.errorMessage = "Read interval too small. Cannot be less than " + Properties.Settings.Default.MinInterval.ToString() + "ms";
                }
            } else {
                response = new JSONResponseBase(request.command, request.name);
                response.success = false;
                response.errorCode = "UnknownName";
                response.errorMessage = "Variable group with the name '" + request.name + "' cannot be found.";
            }
            return response;
        }

        private JSONResponseBase stop(JSONVarRequest request) {
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            if (varDeclarations.ContainsKey(request.name)) {
                // Only the timer stops; the group stays declared and a later read can restart it.
                stopTimer(request.name);
                response.success = true;
            } else {
                response.success = false;
                response.errorCode = "UnknownName";
                response.errorMessage = "Variable group with the name '" + request.name + "' could not be found.";
            }
            return response;
        }

        private JSONResponseBase declare(JSONVarRequest request) {
            // First check valid - no duplicate names
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            if (!varDeclarations.ContainsKey(request.name)) {
                // Create a dictionary to hold the varvalues
                Dictionary<string, double> values = new Dictionary<string, double>();
                // NaN is unequal to every number, so the first read counts every present LVar as
                // changed. A repeated variable name in one request makes Add throw.
                for (int i=0; i<request.vars.Length; i++) {
                    values.Add(request.vars[i].name, double.NaN);
                }
                varValues.Add(request.name, values);
                // Stored only once its values are, so a declaration that throws leaves no group behind
                varDeclarations.Add(request.name, request);
                response.success = true;
            } else {
                response = new JSONResponseBase(request.command, request.name);
                response.success = false;
                response.errorCode = "DuplicateName";
                response.errorMessage = "Variable group with the name '" + request.name + "' has already been set up.";
            }
            return response;
        }

        private JSONResponseBase remove(JSONVarRequest request) {
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            if (varDeclarations.ContainsKey(request.name)) {
                // removeTimer stops and drops the timer, so a tick already waiting finds the group
                // gone in timer_Elapsed and sends nothing.
                removeTimer(request.name);
                varDeclarations.Remove(request.name);
                varValues.Remove(request.name);
                response.success = true;
            } else {
                response.success = false;
                response.errorCode = "UnknownName";
                response.errorMessage = "Variable group with the name '" + request.name + "' could not be found.";
            }
            return response;
        }


        private JSONResponseBase list(JSONVarRequest request) {
            // The list is composed even for notify "stop" and then dropped, so "stop" sends no
            // reply, while "auto" also answers with the current list.
            JSONResponseBase response = composeVarsListMessage(request.name);
            switch(request.notify) {
                case "auto":
                    autoNotifyList = true;
                    listRequestName = request.name;
                    break;
                case "stop":
                    autoNotifyList = false;
                    response = null;
                    break;
                default:
                    // we send a result
                    break;
            }
            return response;
        }

        private JSONResponseBase reload(JSONVarRequest request) {
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            try {
                VS.Reload();
                response.success = true;
            } catch (Exception ex) {
                response.success = false;
                response.errorCode = "Error";
                response.errorMessage = ex.Message;
            }
            return response;
        }

        private JSONResponseBase calc(JSONVarRequest request) {
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            try {
                // Blank or missing code is skipped and still reported as success.
                if(!string.IsNullOrWhiteSpace(request.code)) VS.ExecuteCalculatorCode(request.code);
                response.success = true;
            } catch (Exception ex) {
                response.success = false;
                response.errorCode = "Error";
                response.errorMessage = ex.Message;
            }
            return response;
        }

        private JSONResponseBase write(JSONVarRequest request) {
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            try {
                // A null vars list writes nothing and still reports success.
                if(request.vars!=null)foreach (VarDefinition myVariable in request.vars) {
                    // Get name without L: prefix
                    string name = myVariable.name;
                    // E.g. "L:MyVar" becomes "MyVar", "H:Btn" keeps its prefix and is looked up
                    // with it, "A:X" has ':' at index 1 and is skipped, and a one-letter name is
                    // treated as an LVar.
                    if (name.StartsWith("L:")) name = name.Substring(2);
                    if (name.StartsWith("H:")) {
                        // It is an HVar
                        if (VS.HVars.Exists(name)) {
                            VS.HVars[name].Set();
                        }
                    } else if (name.Length<2 || name[1]!=':') { // Could be an A: var, or anything else, we don't support it
                         // It is an LVar
                        if (VS.LVars.Exists(name)) {
                            VS.LVars[name].SetValue(myVariable.value);
                        } else if(request.allowCreate) {
                            // The var does not exist and request allows us to create it
                            VS.CreateLVar(name, myVariable.value);
                        }
                    }
                }
                // Unknown HVars, missing LVars without allowCreate and unsupported prefixes are
                // skipped without error.
                response.success = true;
            } catch (Exception ex) {
                // Any exception ends the loop, so variables after the failing one are not written;
                // success is not set on this path.
                response.errorCode = "Error";
                response.errorMessage = ex.Message;
            }
            return response;
        }

        public override void ClientListenerClosing() {
            // A new delegate for the same instance method still removes the earlier subscription,
            // because delegates compare equal by target and method.
            VS.VariableListChanged -= new EventHandler(VS_VariableListChanged);
            base.ClientListenerClosing();
        }

        private JSONResponseWrapper<Dictionary<string, List<string>>> composeVarsListMessage(string requestName) {
            var message = new JSONResponseWrapper<Dictionary<string, List<string>>>("vars.list", requestName);
            message.data = new Dictionary<string, List<string>>();
            List<string> lvars = new List<string>();
            // Names are copied and sorted so both lists arrive in alphabetical order.
            VS.LVars.Names.ForEach(var => lvars.Add(var));
            lvars.Sort();
            message.data.Add("lvars", lvars);
            List<string> hvars = new List<string>();
            VS.HVars.Names.ForEach(var => hvars.Add(var));
            hvars.Sort();
            message.data.Add("hvars", hvars);
            message.success = true;
            return message;
        }

        private JSONResponseWrapper<Dictionary<string, double>> composeVarValuesMessage(JSONVarRequest request) {
            // Tagged "vars.read" whatever command triggered it, so timer ticks and direct reads
            // look the same to the client.
            JSONResponseWrapper<Dictionary<string, double>> message = new JSONResponseWrapper<Dictionary<string, double>>("vars.read", request.name);
            // Get our list of values for this var declaration (L vars only!)
            Dictionary<string, double> values = varValues[request.name];
            JSONVarRequest declaration = varDeclarations[request.name];
            Dictionary<string, double> changed = new Dictionary<string, double>();
            var lvars = VS.LVars;
            int numChanged = 0;
            // Iterates the stored declaration, not the incoming request, so any vars sent with a
            // read are ignored.
            for (int i=0; i< declaration.vars.Length; i++) {
                string name = declaration.vars[i].name;
                bool changedVar = false;
                if (lvars.Exists(name)) {
                    FsLVar lvar = lvars[name];
                    // E.g. last sent 5 and current 5 is unchanged; current 6 counts as a change
                    // and 6 is stored for the next comparison.
                    if (values[name] != lvars[name].Value) {
                        numChanged++;
                        changedVar=true;
                        values[name] = lvar.Value;
                    }
                    // With changesOnly, unchanged values are left out; otherwise all present LVars
                    // are sent.
                    if(!request.changesOnly || changedVar)changed.Add(lvar.Name, lvar.Value);
                } else {
                    // lvar is not set, so omit
                }
            }
            message.success = true;
            message.data = changed;
            // Returns null when only changes are asked for and no value changed, so unchanged
            // groups send nothing.
            if (numChanged > 0 || !request.changesOnly) return message;
            else return null;
        }

        protected override void timer_Elapsed(object sender, ElapsedEventArgs e) {
            // The request stored on the timer is the one from the latest read, set by
            // createOrAmendTimer.
            JSONVarRequest request = (sender as ClientTimer).Request as JSONVarRequest;
            if (ServerContext.variableServices.IsConnected) {
                JSONResponseWrapper<Dictionary<string, double>> message;
                // The requests run on the client's thread; a tick that was due when its group was removed sends nothing
                lock (varDeclarations) {
                    if (!varDeclarations.ContainsKey(request.name)) return;
                    message=composeVarValuesMessage(request);
                }
                if (message != null) {
                    listener.sendMessageToClient(message);
                }
            } else {
                // While disconnected, each tick sends a NoFlightSim error and the timer keeps
                // running.
                var message = getNoSimError(request, "MSFS Variables");
                listener.sendMessageToClient(message);
            }
        }

        private void VS_VariableListChanged(object sender, EventArgs e) {
            // Only sends while list notify "auto" is active, using the name of the last "auto"
            // request.
            if (autoNotifyList) {
                var message = composeVarsListMessage(listRequestName);
                listener.sendMessageToClient(message);
            }
        }
    }
}
