/*
 * Reads and changes the loaded aircraft's payload stations and fuel tanks for one client through
 * FSUIPC offsets, converting units in both directions. The first read, write or autoload registers
 * a fixed read group of offsets, and every call then refreshes it. "read" builds a full report
 * once or on a timer. "write" and "autoload" first turn the request into station pounds and tank
 * gallons. writeLoad then checks every index and sends the values through a one-shot write group
 * that is removed right after use. A lock on readGroup serializes subcommands and timer ticks,
 * because they share the Offset fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Timers;
using FSUIPC;
using FSUIPCWebSocketServer.JSONDataStructures;

namespace FSUIPCWebSocketServer.CommandProcessors {
    /// <summary>
    /// Handles "payload" subcommands for one client: the aircraft's payload stations and fuel tanks, read once or on
    /// a timer, and loaded, through these FSUIPC offsets:
    ///   0x0AF4 short   fuel weight in lbs per US gallon x 256
    ///   each tank in tankOffsets: level uint (percent of capacity x 128 x 65536), capacity uint (US gallons; 0 = no tank)
    ///   0x1330 double  empty weight (lbs), 0x1338 double maximum gross weight (lbs)
    ///   0x13FC int     number of payload stations
    ///   0x1400 + 48 x station: weight double (lbs), lateral, vertical, longitudinal double (ft), name (16 bytes)
    /// Percents in requests and replies are fractions from 0.0 to 1.0.
    /// </summary>
    public class PayloadProcessor : CommandProcessor {
        /// <summary>
        /// Allowed unit names, given to Utils.ValidateUnit as lists separated by '|'. Values inside
        /// this class are always pounds, US gallons and feet.
        /// </summary>
        private const string WeightUnits = "lbs|kg", VolumeUnits = "gal|l", LengthUnits = "m|ft";
        private const double LbsPerKg = 2.20462262185, LitresPerGallon = 3.785411784, MetresPerFoot = 0.3048;
        /// <summary>
        /// The raw level of a full tank: 100 percent × 128 × 65536 = 838,860,800. This fits in a
        /// uint, so a level of 419,430,400 reads as 0.5.
        /// </summary>
        private const double FullTank = 100.0 * 128 * 65536;
        /// <summary>
        /// Only the first 61 stations are read or written. Each station record takes 48 bytes, so
        /// the block at 0x1400 is 2,928 bytes long.
        /// </summary>
        private const int MaxStations = 61, StationSize = 48;

        // level and capacity offsets of each tank
        private static readonly Dictionary<FSFuelTanks, int[]> tankOffsets = new Dictionary<FSFuelTanks, int[]>() {
            { FSFuelTanks.Centre_Main, new[] { 0x0B74, 0x0B78 } }, { FSFuelTanks.Left_Main, new[] { 0x0B7C, 0x0B80 } },
            { FSFuelTanks.Left_Aux, new[] { 0x0B84, 0x0B88 } }, { FSFuelTanks.Left_Tip, new[] { 0x0B8C, 0x0B90 } },
            { FSFuelTanks.Right_Main, new[] { 0x0B94, 0x0B98 } }, { FSFuelTanks.Right_Aux, new[] { 0x0B9C, 0x0BA0 } },
            { FSFuelTanks.Right_Tip, new[] { 0x0BA4, 0x0BA8 } }, { FSFuelTanks.Centre_2, new[] { 0x1244, 0x1248 } },
            { FSFuelTanks.Centre_3, new[] { 0x124C, 0x1250 } }, { FSFuelTanks.External_1, new[] { 0x1254, 0x1258 } },
            { FSFuelTanks.External_2, new[] { 0x125C, 0x1260 } },
        };

        // payload.autoload without a fuelDistributionPlan fills the wings from the root outwards, then the centre
        private static readonly FSFuelTanks[][] defaultDistributionPlan = new FSFuelTanks[][] {
            new[] { FSFuelTanks.Left_Main, FSFuelTanks.Right_Main }, new[] { FSFuelTanks.Left_Aux, FSFuelTanks.Right_Aux },
            new[] { FSFuelTanks.Left_Tip, FSFuelTanks.Right_Tip }, new[] { FSFuelTanks.Centre_Main },
            new[] { FSFuelTanks.Centre_2 }, new[] { FSFuelTanks.Centre_3 }, new[] { FSFuelTanks.External_1, FSFuelTanks.External_2 },
        };

        private FSUIPCServices fsuipc;
        /// <summary>
        /// Serves as the lock object as well, and its group name keeps these offsets apart from
        /// groups that clients declare.
        /// </summary>
        private JSONOffsetRequest readGroup = new JSONOffsetRequest() { name = "~payload~" };
        private JSONOffsetRequest writeGroup = new JSONOffsetRequest() { name = "~payload.write~" };
        private Offset<short> fuelWeight;
        private Dictionary<FSFuelTanks, Offset<uint>> tankLevels, tankCapacities;
        private Offset<double> emptyWeight, maxGrossWeight;
        private Offset<int> stationCount;
        /// <summary>
        /// Null until refresh first runs, and refresh uses it as the marker that every field above
        /// has been created.
        /// </summary>
        private Offset stations;

        public PayloadProcessor(ClientListener Listener):base(Listener) {
            this.fsuipc = ServerContext.fsuipcServices;
        }

        /// <summary>
        /// Every subcommand needs the connection to the flight sim.
        /// </summary>
        public override JSONResponseBase Process(JSONRequestBase Request, string SubCommand) {
            JSONPayloadRequest request = Request as JSONPayloadRequest;
            if (!fsuipc.IsConnected) {
                return getNoSimError(request, "FSUIPC");
            }
            // readGroup is never reassigned, so every caller and every tick locks the same object.
            lock (readGroup) {
                switch (SubCommand) {
                    case "read":
                        return read(request);
                    case "write":
                        return write(request);
                    case "autoload":
                        return autoload(request);
                    case "stop":
                        return stop(request);
                    default:
                        return base.Process(Request, SubCommand);
                }
            }
        }

        private JSONResponseBase read(JSONPayloadRequest request) {
            // A null result means all units are valid, so the read can go ahead.
            JSONResponseBase response = validateUnits(request, true);
            if (response == null) {
                if (request.interval == 0 || request.interval >= Properties.Settings.Default.MinInterval) {
                    response = composePayloadMessage(request);
                    // The timer keeps this request, so each tick reports in the units it names. An
                    // interval of 0 stops any timer with this name.
                    if (request.interval > 0) createOrAmendTimer(request, request.name);
                    else stopTimer(request.name);
                } else {
                    response = new JSONResponseBase(request.command, request.name);
                    response.errorCode = "IntervalTooSmall";
                    response.errorMessage = "Read interval too small. Cannot be less than " + Properties.Settings.Default.MinInterval.ToString() + "ms";
                }
            }
            return response;
        }

        private JSONResponseBase stop(JSONPayloadRequest request) {
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            // clientTimers belongs to the base class. Only a name that currently has a timer
            // counts as known here.
            if (clientTimers.ContainsKey(request.name)) {
                stopTimer(request.name);
                response.success = true;
            } else {
                response.errorCode = "UnknownName";
                response.errorMessage = "Payload read with the name '" + request.name + "' could not be found.";
            }
            return response;
        }

        /// <summary>
        /// Sets the stations and tanks given by index: 'automatic' fills tanks by percent, otherwise ('manual') tanks take
        /// the volume, or the weight when no volume is given; stations always take the weight.
        /// </summary>
        private JSONResponseBase write(JSONPayloadRequest request) {
            // Units are checked first, then the offsets are read, because the capacities and
            // lbsPerGallon below need fresh values. Either step's error ends the call here.
            JSONResponseBase response = validateUnits(request, false) ?? refresh(request);
            if (response != null) return response;
            Dictionary<int, double> stationLbs = new Dictionary<int, double>();
            Dictionary<FSFuelTanks, double> tankGallons = new Dictionary<FSFuelTanks, double>();
            foreach (JSONPayloadItemValue station in request.payloadStations ?? new JSONPayloadItemValue[0]) {
                stationLbs[station.index] = fromWeight(station.weight, request.weightUnit);
            }
            foreach (JSONPayloadItemValue tank in request.fuelTanks ?? new JSONPayloadItemValue[0]) {
                FSFuelTanks key = (FSFuelTanks)tank.index;
                // An index that is not a known tank gets capacity 0 here, and writeLoad then
                // rejects it as an unknown index.
                double capacity = tankCapacities.ContainsKey(key) ? tankCapacities[key].Value : 0;
                // Example: with method "automatic", percent 0.5 and capacity 40 gallons, the tank
                // gets 20 gallons. In manual mode, a volume of 0 makes the weight be used, divided
                // by the fuel's pounds per gallon.
                tankGallons[key] = request.method == "automatic" ? tank.percent * capacity
                    : tank.volume != 0 ? fromVolume(tank.volume, request.volumeUnit) : fromWeight(tank.weight, request.weightUnit) / lbsPerGallon();
            }
            return writeLoad(request, stationLbs, tankGallons);
        }

        /// <summary>
        /// Spreads totalPayloadWeight evenly over the stations, and the fuel (totalFuelWeight, else totalFuelVolume) over
        /// the tanks group by group in the order of the distribution plan: the tanks of a group fill to the same percent
        /// before the next group gets any, and tanks outside the plan are emptied.
        /// </summary>
        private JSONResponseBase autoload(JSONPayloadRequest request) {
            JSONResponseBase response = validateUnits(request, false) ?? refresh(request);
            if (response != null) return response;
            Dictionary<int, double> stationLbs = new Dictionary<int, double>();
            Dictionary<FSFuelTanks, double> tankGallons = new Dictionary<FSFuelTanks, double>();
            // Example: 1,000 lbs over 4 stations gives each one 250 lbs. When the aircraft reports
            // 0 stations the loop does not run and no station is written.
            int count = Math.Min(stationCount.Value, MaxStations);
            if (request.totalPayloadWeight.HasValue) {
                for (int i = 0; i < count; i++) {
                    stationLbs[i] = fromWeight(request.totalPayloadWeight.Value, request.weightUnit) / count;
                }
            }
            double? gallons = request.totalFuelWeight.HasValue ? fromWeight(request.totalFuelWeight.Value, request.weightUnit) / lbsPerGallon()
                : request.totalFuelVolume.HasValue ? fromVolume(request.totalFuelVolume.Value, request.volumeUnit) : (double?)null;
            if (gallons.HasValue) {
                double remaining = gallons.Value;
                // Every present tank starts at 0 gallons, so any tank the plan never fills is
                // written as empty.
                List<FSFuelTanks> present = tankOffsets.Keys.Where(t => tankCapacities[t].Value > 0).ToList();
                present.ForEach(t => tankGallons[t] = 0);
                foreach (FSFuelTanks[] group in request.fuelDistributionPlan ?? defaultDistributionPlan) {
                    // Tanks that are absent or listed twice in a group are dropped before its
                    // capacity is summed.
                    List<FSFuelTanks> tanks = group.Where(present.Contains).Distinct().ToList();
                    double groupCapacity = tanks.Sum(t => (double)tankCapacities[t].Value);
                    if (groupCapacity == 0) continue;
                    // Example: 1,000 gallons into mains of 300 + 300 gives fraction 1 and leaves
                    // 400. Aux tanks of 100 + 100 are then filled and leave 200. A centre tank of
                    // 500 gets fraction 0.4, or 200 gallons, and the groups after it get 0. Fuel
                    // beyond the plan's total capacity is not written anywhere.
                    double fraction = Math.Min(1, remaining / groupCapacity);
                    tanks.ForEach(t => tankGallons[t] = fraction * tankCapacities[t].Value);
                    remaining -= fraction * groupCapacity;
                }
            }
            return writeLoad(request, stationLbs, tankGallons);
        }

        private JSONResponseBase writeLoad(JSONPayloadRequest request, Dictionary<int, double> stationLbs, Dictionary<FSFuelTanks, double> tankGallons) {
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            int count = Math.Min(stationCount.Value, MaxStations);
            // Every index is checked before any offset is created, so one bad index means nothing
            // is written.
            foreach (int index in stationLbs.Keys) {
                if (index < 0 || index >= count) return getUnknownIndexError(request, "payload station", index);
            }
            foreach (FSFuelTanks tank in tankGallons.Keys) {
                if (!tankOffsets.ContainsKey(tank) || tankCapacities[tank].Value == 0) return getUnknownIndexError(request, "fuel tank", (int)tank);
            }
            string group = listener.ID + "~" + writeGroup.name;
            foreach (KeyValuePair<int, double> station in stationLbs) {
                // Only the weight double at the start of each 48-byte station record is written. A
                // negative weight becomes 0.
                new Offset<double>(group, 0x1400 + StationSize * station.Key).Value = Math.Max(0, station.Value);
            }
            foreach (KeyValuePair<FSFuelTanks, double> tank in tankGallons) {
                // Example: 60 gallons in a 40-gallon tank clamps to 1.0 and is written as
                // 838,860,800.
                double fraction = Math.Min(1, Math.Max(0, tank.Value / tankCapacities[tank.Key].Value));
                new Offset<uint>(group, tankOffsets[tank.Key][0]).Value = (uint)Math.Round(fraction * FullTank);
            }
            fsuipc.Process(writeGroup, listener.ID);
            // The write offsets serve for this one call only. They are removed right after
            // Process, so the next write starts a new group.
            fsuipc.RemoveOffsets(writeGroup, listener.ID);
            // Process may have lost the connection, and that is reported instead of success.
            if (!fsuipc.IsConnected) return getNoSimError(request, "FSUIPC");
            response.success = true;
            return response;
        }

        private JSONResponseBase getUnknownIndexError(JSONPayloadRequest request, string item, int index) {
            JSONResponseBase response = new JSONResponseBase(request.command, request.name);
            response.errorCode = "UnknownIndex";
            response.errorMessage = "There is no " + item + " with the index " + index + ".";
            return response;
        }

        private JSONResponseBase validateUnits(JSONPayloadRequest request, bool withLength) {
            // The first failing unit's error is returned. Length is checked only for read, the one
            // subcommand that reports positions.
            return Utils.ValidateUnit(request, request.weightUnit ?? "", "weight", WeightUnits)
                ?? Utils.ValidateUnit(request, request.volumeUnit ?? "", "volume", VolumeUnits)
                ?? (withLength ? Utils.ValidateUnit(request, request.lengthUnit ?? "", "length", LengthUnits) : null);
        }

        /// <summary>
        /// Reads the payload offsets (registering them the first time); a NoFlightSim error when the connection is lost.
        /// </summary>
        private JSONResponseBase refresh(JSONRequestBase request) {
            if (stations == null) {
                string group = listener.ID + "~" + readGroup.name;
                fuelWeight = new Offset<short>(group, 0x0AF4);
                tankLevels = tankOffsets.ToDictionary(t => t.Key, t => new Offset<uint>(group, t.Value[0]));
                tankCapacities = tankOffsets.ToDictionary(t => t.Key, t => new Offset<uint>(group, t.Value[1]));
                emptyWeight = new Offset<double>(group, 0x1330);
                maxGrossWeight = new Offset<double>(group, 0x1338);
                stationCount = new Offset<int>(group, 0x13FC);
                stations = new Offset(group, 0x1400, MaxStations * StationSize);
            }
            fsuipc.Process(readGroup, listener.ID);
            // Process may drop the connection, and a lost connection is reported as a NoFlightSim
            // error instead of stale values.
            return fsuipc.IsConnected ? null : getNoSimError(request, "FSUIPC");
        }

        private double lbsPerGallon() {
            // The raw value is pounds per gallon × 256, so a raw 1664 gives 6.5 lbs per gallon.
            return fuelWeight.Value / 256.0;
        }

        private JSONResponseBase composePayloadMessage(JSONPayloadRequest request) {
            JSONResponseBase error = refresh(request);
            if (error != null) return error;
            JSONPayloadResponse data = new JSONPayloadResponse() {
                weightUnit = request.weightUnit, volumeUnit = request.volumeUnit, lengthUnit = request.lengthUnit,
                fuelTanks = new List<JSONFuelTank>(), payloadStations = new List<JSONPayloadStation>(),
                tooManyPayloadStations = stationCount.Value > MaxStations,
                emptyWeight = toWeight(emptyWeight.Value, request.weightUnit),
                maxGrossWeight = toWeight(maxGrossWeight.Value, request.weightUnit),
            };
            // One block holds all 61 records, and each is decoded by its byte position inside the
            // block.
            byte[] block = stations.GetValue<byte[]>();
            for (int i = 0; i < Math.Min(stationCount.Value, MaxStations); i++) {
                int at = i * StationSize;
                // The 16-byte name at offset 32 is cut at its first NUL byte, and one with no NUL
                // is kept whole.
                string name = Encoding.UTF8.GetString(block, at + 32, 16);
                data.payloadStations.Add(new JSONPayloadStation() {
                    index = i,
                    name = name.Contains('\0') ? name.Substring(0, name.IndexOf('\0')) : name,
                    weight = toWeight(BitConverter.ToDouble(block, at), request.weightUnit),
                    position = new JSONPosition(toLength(BitConverter.ToDouble(block, at + 8), request.lengthUnit),
                        toLength(BitConverter.ToDouble(block, at + 24), request.lengthUnit), toLength(BitConverter.ToDouble(block, at + 16), request.lengthUnit)),
                });
            }
            double capacityGallons = 0, gallons = 0;
            foreach (FSFuelTanks tank in tankOffsets.Keys) {
                double capacity = tankCapacities[tank].Value;
                // A tank with capacity 0 reports fraction 0 and isPresent false, and adds nothing
                // to the totals.
                double fraction = capacity > 0 ? tankLevels[tank].Value / FullTank : 0;
                capacityGallons += capacity;
                gallons += fraction * capacity;
                data.fuelTanks.Add(new JSONFuelTank() {
                    index = (int)tank, name = tank.ToString(), isPresent = capacity > 0, percent = fraction,
                    volume = toVolume(fraction * capacity, request.volumeUnit), weight = toWeight(fraction * capacity * lbsPerGallon(), request.weightUnit),
                    capacityVolume = toVolume(capacity, request.volumeUnit), capacityWeight = toWeight(capacity * lbsPerGallon(), request.weightUnit),
                });
            }
            data.totalPayloadWeight = data.payloadStations.Sum(s => s.weight);
            data.totalFuelVolume = toVolume(gallons, request.volumeUnit);
            data.totalFuelWeight = toWeight(gallons * lbsPerGallon(), request.weightUnit);
            data.totalFuelCapacityVolume = toVolume(capacityGallons, request.volumeUnit);
            data.totalFuelCapacityWeight = toWeight(capacityGallons * lbsPerGallon(), request.weightUnit);
            // Totals are summed in gallons before conversion, and with no tank present the total
            // percent is 0 rather than a division by zero.
            data.totalFuelPercent = capacityGallons > 0 ? gallons / capacityGallons : 0;
            // Every term is already in the requested weight unit, so their sum is too.
            data.grossWeight = data.emptyWeight + data.totalPayloadWeight + data.totalFuelWeight;
            var message = new JSONResponseWrapper<JSONPayloadResponse>("payload.read", request.name);
            message.data = data;
            message.success = true;
            return message;
        }

        private static double toWeight(double lbs, string unit) => unit.ToLower() == "kg" ? lbs / LbsPerKg : lbs;
        private static double fromWeight(double weight, string unit) => unit.ToLower() == "kg" ? weight * LbsPerKg : weight;
        private static double toVolume(double gallons, string unit) => unit.ToLower() == "l" ? gallons * LitresPerGallon : gallons;
        private static double fromVolume(double volume, string unit) => unit.ToLower() == "l" ? volume / LitresPerGallon : volume;
        private static double toLength(double feet, string unit) => unit.ToLower() == "m" ? feet * MetresPerFoot : feet;

        public override void ClientListenerClosing() {
            base.ClientListenerClosing();
            // Only the read group is removed here, since each write group was removed when its
            // call ended.
            fsuipc.RemoveOffsets(readGroup, listener.ID);
        }

        /// <summary>
        /// Runs on a timer thread; while disconnected it sends a NoFlightSim error on every tick until stopped.
        /// </summary>
        protected override void timer_Elapsed(object sender, ElapsedEventArgs e) {
            JSONPayloadRequest request = (sender as ClientTimer).Request as JSONPayloadRequest;
            JSONResponseBase message;
            lock (readGroup) {
                // composePayloadMessage never returns null, so each tick sends either the report
                // or an error.
                message = fsuipc.IsConnected ? composePayloadMessage(request) : getNoSimError(request, "FSUIPC");
            }
            listener.sendMessageToClient(message);
        }
    }
}
