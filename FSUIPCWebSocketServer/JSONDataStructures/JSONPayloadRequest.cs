using FSUIPC;

namespace FSUIPCWebSocketServer.JSONDataStructures
{
    /// <summary>
    /// Helper object to carry over some of the data from the web request.
    /// </summary>
    public class JSONIntervalRequest : JSONRequestBase
    {
        public int interval;
    }

    /// <summary>
    /// An object that represents an FSUIPC Web Request for JSON Payload data.
    /// </summary>
    public class JSONPayloadRequest : JSONIntervalRequest
    {
        public string weightUnit;                               // The unit of measure for weight.
        public string volumeUnit;                               // The unit of measure for volume.
        public string lengthUnit;                               // The unit of measure for length.
        public double? totalPayloadWeight;                      // The total weight currently loaded across all payload stations. Given in the unit defined by weightUnit.
        public double? totalFuelWeight;                         // The total weight of all fuel currently loaded across all tanks. Given in the unit defined by weightUnit.
        public double? totalFuelVolume;                         // The total volume of all fuel currently loaded across all tanks. Given in the unit defined by volumeUnit.
        public string method;                                   // The transaction method (automatic or manual) by which the data is loaded.
        public JSONPayloadItemValue[] payloadStations;          // An array with the desired values to be set in each payload station.
        public JSONPayloadItemValue[] fuelTanks;                // An array with the desired values to be set in each fuel tank.
        public FSUIPC.FSFuelTanks[][] fuelDistributionPlan;     // An array with keys that define the tanks to be used for refueling. Can be used when distributing fuel in a way that is different from the plane's default behavior.
    }

    /// <summary>
    /// Data used to assign weight, volume or percent to a Payload station or Fuel tank.
    /// </summary>
    public class JSONPayloadItemValue
    {
        public int index;       // The index of the payload station or fuel tank that the requested values will be assigned to.
        public double weight;   // The quantity of weight to be requested when using 'manual' method, in the unit of measure as defined by 'weightUnit'. 
        public double volume;   // The quantity of volume to be requested when using 'manual' method, in the unit of measure as defined by 'volumeUnit'.
        public double percent;  // A percentage value (from 0.0 to 1.0) to be used when using 'automatic' method (payloads will be set to '0' percent).
    }
}
