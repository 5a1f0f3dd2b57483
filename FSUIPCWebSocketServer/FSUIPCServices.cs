/*
 * Owns the shared FSUIPC connection and turns JSON offset requests into FSUIPC offset groups. A
 * 2-second timer keeps calling Open until the connection for the configured class ID is up, then
 * stops itself; Process restarts it when a group call fails and the connection is found closed.
 * Each group is named client ID, a tilde, then the request name, so RegisterOffsets, Process,
 * GetOffsets, SetOffsets and RemoveOffsets must get the same client ID and request name to address
 * the same group. Offsets must be registered before they are read, written or removed, and
 * StatusChanged fires on start, stop, connect and a detected loss of connection.
 */
using FSUIPC;
using FSUIPCWebSocketServer.JSONDataStructures;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;

namespace FSUIPCWebSocketServer
{
    public class FSUIPCServices
    {
        /// <summary>
        /// Reflects only Start and Stop calls, not whether FSUIPC is reachable; IsConnected reports
        /// that.
        /// </summary>
        public bool ServiceRunning { get; private set; } = false;
        public event EventHandler<System.EventArgs> StatusChanged;

        /// <summary>
        /// Queried from the library on every read, so it can turn false without this class raising
        /// any event.
        /// </summary>
        public bool IsConnected { get { return FSUIPCConnection.IsConnectionOpenForClass(FSUIPCWebSocketServer.Properties.Settings.Default.FSUIPCClassID); } }

        /// <summary>
        /// Reconnect timer at 2000 ms; it runs from Start until a connection opens, and again
        /// whenever Process finds the connection lost. Its Elapsed handler runs on a thread-pool
        /// thread, not the UI thread.
        /// </summary>
        System.Timers.Timer timerConnection = new System.Timers.Timer(2000);
        /// <summary>
        /// Serializes registering, reading, writing and removing offsets, which may be reached from
        /// different threads at once.
        /// </summary>
        private object lockObject = new object();

        public FSUIPCServices()
        {
            // Wired once here; Start and Stop only switch the timer on and off, so the handler is
            // never attached twice.
            timerConnection.Elapsed += TimerConnection_Elapsed;


        }

        public void Start()
        {
            // The first connection attempt waits for the first 2-second tick, so the StatusChanged
            // raised just below comes before any attempt has been made.
            timerConnection.Start();
            ServiceRunning = true;
            StatusChanged?.Invoke(this, new System.EventArgs());
        }

        public void Stop()
        {
            timerConnection.Stop();
            // Closes the connection as well as stopping retries, so a later Start reconnects from
            // scratch on its next tick.
            FSUIPCConnection.Close();
            ServiceRunning = false;
            StatusChanged?.Invoke(this, new System.EventArgs());
        }

        private void TimerConnection_Elapsed(object sender, ElapsedEventArgs e)
        {
            //should get called every 2 seconds
            //try to connect to FSUIPC and call process on the local instance
            try
            {
                // A failed open throws FSUIPCException, caught below; the timer keeps running and
                // the next attempt comes 2 seconds later.
                FSUIPCConnection.Open(FSUIPCWebSocketServer.Properties.Settings.Default.FSUIPCClassID);
                // The timer is stopped only after the class's connection is confirmed open, so a
                // silent failure still leaves retries going.
                if (FSUIPCConnection.IsConnectionOpenForClass(FSUIPCWebSocketServer.Properties.Settings.Default.FSUIPCClassID) == true)
                {
                    //stop the timer if we're connected
                    timerConnection.Stop();
                    StatusChanged?.Invoke(this, new System.EventArgs());
                }
            }
            catch (FSUIPCException)
            {
                //do nothing, it;ll try again
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Version, sim version, statistics and WideClient are filled only while connected;
        /// otherwise they keep their default values beside IsConnected false.
        /// </summary>
        internal FSUIPCStatus GetStatus()
        {
            FSUIPCStatus status = new FSUIPCStatus();
            status.IsConnected = FSUIPCConnection.IsConnectionOpenForClass(FSUIPCWebSocketServer.Properties.Settings.Default.FSUIPCClassID);
            if(status.IsConnected == true)
            {
                status.FSUIPCVersion = FSUIPCConnection.FSUIPCVersionForClass(FSUIPCWebSocketServer.Properties.Settings.Default.FSUIPCClassID);
                status.FlightSimVersion = FSUIPCConnection.FlightSimVersionForClass(FSUIPCWebSocketServer.Properties.Settings.Default.FSUIPCClassID);
                status.Stats = FSUIPCConnection.StatisticsForClass(FSUIPCWebSocketServer.Properties.Settings.Default.FSUIPCClassID);
                status.WideClient = FSUIPCConnection.WideClientForClass(FSUIPCWebSocketServer.Properties.Settings.Default.FSUIPCClassID);
            }
            return status;
        }

        /// <summary>
        /// Creates one Offset per definition, all in one group, e.g. client "a1" and request
        /// "engine" give group "a1~engine". The returned map from definition name to Offset is what
        /// GetOffsets and SetOffsets later look values up in. An empty offsets list yields an empty
        /// map.
        /// </summary>
        internal Dictionary<string, Offset> RegisterOffsets(JSONOffsetRequest request, string clientID)
        {
            //register the offsets with the FSUIPCConnection object
            //Offset class supports the type conversion that's needed rather than using the
            //default read/write methods that *always* treat the payload as an int

            lock(lockObject)
            {
                Dictionary<string, Offset> offsets = new Dictionary<string, Offset>();
                string fullGroupName = clientID + "~" + request.name;
                foreach (OffsetDefinition offsetValue in request.offsets)
                {
                    Offset offset = new Offset(fullGroupName, offsetValue.address, offsetValue.size);
                    // Dictionary.Add throws ArgumentException if two definitions in the request
                    // share a name.
                    offsets.Add(offsetValue.name, offset);
                }
                return offsets;
            }
        }

        /// <summary>
        /// Reads and writes every offset in the group in one call; values set by SetOffsets reach
        /// the sim here. If it fails while the connection is still open, the failure is dropped
        /// without any event.
        /// </summary>
        internal void Process(JSONOffsetRequest request, string clientID)
        {
            //create the name for the client/group
            string fullGroupName = clientID + "~" + request.name;

            //call the process method for the connection this group
            try
            {
                // Uses the same clientID~name key that RegisterOffsets created the group under.
                FSUIPCConnection.Process(fullGroupName);
            }
            catch (Exception)
            {
                //an exception could have been thrown because we were disconnected from FSUIPC
                //check the connection and start the connection timer if we're disconnected
                if (FSUIPCConnection.IsConnectionOpenForClass(FSUIPCWebSocketServer.Properties.Settings.Default.FSUIPCClassID) == false)
                {
                    // StatusChanged lets listeners see the lost connection, and restarting the
                    // timer resumes the 2-second reconnect attempts.
                    StatusChanged?.Invoke(this, new System.EventArgs());
                    timerConnection.Start();
                }
            }
        }

        /// <summary>
        /// Walks the request's definitions in order, silently skipping names not in the registered
        /// map, and converts each Offset by the definition's type and size.
        /// </summary>
        internal Dictionary<string, object> GetOffsets(JSONOffsetRequest request, Dictionary<string, Offset> offsets, string clientID)
        {
            //loop through the current collection of offsets and get the values 
            //convert to the appropriate system type

            lock (lockObject)
            {
                // Example: with changesOnly true and none of three offsets changed, the method
                // returns null so the caller can skip sending; if one changed, the dictionary
                // holds only that one. With changesOnly false a dictionary of all known names is
                // always returned.
                bool doAtLeastOneValueHaveChanged = false;
                Dictionary<string, object> offsetValues = new Dictionary<string, object>();
                foreach (OffsetDefinition offsetValue in request.offsets)
                {
                    if (offsets.ContainsKey(offsetValue.name) == true)
                    {
                        Offset offset = offsets[offsetValue.name];
                        object value = null;

                        //see if any of the values changed
                        if (offset.ValueChanged == true)
                        {
                            doAtLeastOneValueHaveChanged = true;
                        }

                        // With changesOnly false every known offset is included; with true only
                        // those whose ValueChanged is set.
                        if(request.changesOnly == false || (request.changesOnly == true && offset.ValueChanged == true))
                        {
                            // A type and size pair not listed below, such as "int" with size 3 or
                            // "float" with size 2, or an unknown type, leaves value null, and the
                            // name is still added with that null.
                            switch (offsetValue.type)
                            {
                                case "int":
                                    switch (offsetValue.size)
                                    {
                                        case 1:
                                            // Signed one-byte read, so a raw 0xFF comes back as -1
                                            // here but as 255 under "uint".
                                            value = offset.GetValue<sbyte>();
                                            break;

                                        case 2:
                                            value = offset.GetValue<Int16>();
                                            break;

                                        case 4:
                                            value = offset.GetValue<Int32>();
                                            break;

                                        case 8:
                                            value = offset.GetValue<Int64>();
                                            break;
                                    }
                                    break;


                                case "uint":
                                    switch (offsetValue.size)
                                    {
                                        case 1:
                                            value = offset.GetValue<byte>();
                                            break;

                                        case 2:
                                            value = offset.GetValue<UInt16>();
                                            break;
                                        
                                        case 4:
                                            value = offset.GetValue<UInt32>();
                                            break;

                                        case 8:
                                            value = offset.GetValue<UInt64>();
                                            break;
                                    }
                                    break;


                                case "float":
                                    switch (offsetValue.size)
                                    {
                                        case 4:
                                            value = offset.GetValue<float>();
                                            break;

                                        case 8:
                                            value = offset.GetValue<double>();
                                            break;

                                    }
                                    break;


                                case "string":
                                    value = offset.GetValue<string>();
                                    break;

                                case "lat":
                                    // Latitude and longitude are returned as decimal degrees in a
                                    // double rather than the raw offset value.
                                    FsLatitude latitude = offset.GetValue<FsLatitude>();
                                    value = latitude.DecimalDegrees;
                                    break;

                                case "lon":
                                    FsLongitude longitude = offset.GetValue<FsLongitude>();
                                    value = longitude.DecimalDegrees;
                                    break;

                                case "bits":
                                    // Sent as a map from bit index to state; with changesOnly only
                                    // flipped bits appear, e.g. bits 2 and 5 changing gives just
                                    // those two entries.
                                    FsBitArray bits = offset.GetValue<FsBitArray>();
                                    Dictionary<int, bool> bitValues = new Dictionary<int, bool>();
                                    for (int r = 0; r < bits.Count; r++)
                                    {
                                        if (request.changesOnly == false || (request.changesOnly == true && bits.Changed[r] == true))
                                        {
                                            bitValues.Add(r, bits[r]);
                                        }
                                    }
                                    value = bitValues;
                                    break;
                            }
                            // Dictionary.Add throws if the request names the same offset twice.
                            offsetValues.Add(offsetValue.name, value);
                        }
                    }
                }

                //return the values of any have changed OR if they were 
                //requested regardless of whether they changed.
                return doAtLeastOneValueHaveChanged == true || request.changesOnly == false ? offsetValues : null;
            }   
        }
   
        /// <summary>
        /// Conversion type and size come from the registered definitions in offsetDefs, matched by
        /// name; from the request entry only the name and value are used. Each entry is handled
        /// independently, so one bad entry does not stop the others from being set. Nothing is sent
        /// to the sim here; writes go out at the group's next Process call.
        /// </summary>
        internal JSONResponseBase SetOffsets(JSONOffsetRequest request, Dictionary<string, Offset> offsets, OffsetDefinition[] offsetDefs, string clientID)
        {
            //walk through the offsets in the request and set their values based on the type and matching with the pre-registered offset value
            lock(lockObject)
            {
                // success starts true and turns false on any failed entry, so one failure marks
                // the whole response as failed.
                JSONResponseBase response = new JSONResponseBase(request.command, request.name);
                response.success = true;
                foreach (OffsetDefinition offsetValue in request.offsets)
                {
                    if (offsets.ContainsKey(offsetValue.name) == true)
                    {
                        Offset offset = offsets[offsetValue.name];
                        // The value arrives as whatever the JSON parser produced, often a string
                        // or a double.
                        object newValue = offsetValue.value;

                        //the value will come typed from the json parse, but will typed as
                        //the JSON type, which could be a string or a double, so
                        //we have to use the type parameter to convert it to the right native type
                        //In the case of string, it could be a string that has
                        //been converted to a byte array using whatever encoding you want
                        //see the comments about this in the method DecodeString in the JSONService class
                        object properlyTypedValue = null;

                        //get the name and size of the offset
                        OffsetDefinition registeredOffsetValue = offsetDefs.First(o => o.name == offsetValue.name);

                        // Conversion and SetValue are both inside the try, so a failure in either
                        // is reported as TypeMismatch.
                        try
                        {
                            switch (registeredOffsetValue.type)
                            {
                                case "int":
                                    switch (registeredOffsetValue.size)
                                    {
                                        case 1:
                                            // Convert rounds doubles to the nearest integer with
                                            // ties to even, e.g. 2.5 becomes 2 and 3.5 becomes 4,
                                            // and throws OverflowException when out of range.
                                            properlyTypedValue = Convert.ToSByte(newValue);
                                            break;

                                        case 2:
                                            properlyTypedValue = Convert.ToInt16(newValue);
                                            break;

                                        case 4:
                                            properlyTypedValue = Convert.ToInt32(newValue);
                                            break;

                                        case 8:
                                            properlyTypedValue = Convert.ToInt64(newValue);
                                            break;
                                    }
                                    break;


                                case "uint":
                                    switch (registeredOffsetValue.size)
                                    {
                                        case 1:
                                            // Example: a 1-byte "uint" given 300 overflows here,
                                            // and the response reads "could not be converted to a
                                            // 1 byte uint".
                                            properlyTypedValue = Convert.ToByte(newValue);
                                            break;

                                        case 2:
                                            properlyTypedValue = Convert.ToUInt16(newValue);
                                            break;

                                        case 4:
                                            properlyTypedValue = Convert.ToUInt32(newValue);
                                            break;

                                        case 8:
                                            properlyTypedValue = Convert.ToUInt64(newValue);
                                            break;
                                    }
                                    break;


                                case "float":
                                    switch (registeredOffsetValue.size)
                                    {
                                        case 4:
                                            // Narrowing to a 4-byte float can lose precision from
                                            // the parsed double.
                                            properlyTypedValue = Convert.ToSingle(newValue);
                                            break;

                                        case 8:
                                            properlyTypedValue = Convert.ToDouble(newValue);
                                            break;

                                    }

                                    break;
                                case "string":
                                    // Any value is accepted as a string through its ToString text.
                                    properlyTypedValue = newValue.ToString();
                                    break;

                                case "lat":
                                    // Built from the value converted to double, the counterpart of
                                    // the DecimalDegrees read in GetOffsets.
                                    properlyTypedValue = new FsLatitude(Convert.ToDouble(newValue));
                                    break;

                                case "lon":
                                    properlyTypedValue = new FsLongitude(Convert.ToDouble(newValue));
                                    break;

                                case "bits":
                                    // Read-modify-write: starts from the current bit array and
                                    // changes only the listed bits. E.g. a value of
                                    // [{"bit":3,"value":true}] sets bit 3 and leaves the rest as
                                    // they are.
                                    FsBitArray bits = offset.GetValue<FsBitArray>();
                                    var bitValues = Newtonsoft.Json.JsonConvert.DeserializeObject<List<BitValue>>(newValue.ToString());
                                    for (int r = 0; r < bitValues.Count; r++)
                                    {
                                        bits[bitValues[r].bit] = bitValues[r].value;
                                    }
                                    properlyTypedValue = bits;
                                    break;
                            }

                            //set the new value
                            offset.SetValue(properlyTypedValue);
                            //and flag it for transmission in the next Process call
                            offset.ActionAtNextProcess = OffsetAction.Write;
                        }
                        catch (Exception)
                        {
                            //tada, they send the wrong type of value for the conversion
                            response.success = false;
                            // Each failure overwrites errorCode and errorMessage, so a response
                            // with several bad entries reports only the last one.
                            response.errorCode = "TypeMismatch";
                            response.errorMessage = "The data given for offset '" + offsetValue.name + "' could not be converted to a " + registeredOffsetValue.size.ToString() + " byte " + registeredOffsetValue.type;
                        }
                    }
                    else
                    {
                        //error
                        response.success = false;
                        // The name was not among the offsets registered under this request's name.
                        response.errorCode = "UnknownName";
                        response.errorMessage = "No offset named '" + offsetValue.name + "' found in request '" + request.name + "'";
                    }
                }
                return response;
            }
            
        }
        /// <summary>
        /// Deletes the group by the same clientID~name key, so every offset registered for that
        /// request is dropped together.
        /// </summary>
        internal void RemoveOffsets(JSONRequestBase request, string clientID)
        {
            //remove the group - this will prevent automatic processing of the offsets
            lock(lockObject)
            {
                FSUIPCConnection.DeleteGroup(clientID + "~" + request.name);
            }
        }

    }

    /// <summary>
    /// Snapshot filled by GetStatus; fields other than IsConnected are set only when a connection
    /// is open.
    /// </summary>
    class FSUIPCStatus
    {
        internal bool IsConnected;
        internal FsVersion FlightSimVersion;
        internal FSUIPCVersion FSUIPCVersion;
        internal bool WideClient;
        internal Statistics Stats;
    }

}
