using System.Collections.Generic;
using System.Linq;

namespace FSUIPCWebSocketServer.JSONDataStructures
{
    public class JSONPayloadResponse
    {
        public string weightUnit;                               // The unit of measure for weight.
        public string volumeUnit;                               // The unit of measure for volume.
        public string lengthUnit;                               // The unit of measure for length.
        public List<JSONFuelTank> fuelTanks;                    // An array of configured fuel tanks.
        public List<JSONPayloadStation> payloadStations;        // An array of configured payload stations.
        public bool tooManyPayloadStations;                     // Indicates if there are too many payload stations configured.
        public double totalPayloadWeight;                       // The total weight currently loaded across all payload stations. Given in the unit defined by weightUnit.
        public double totalFuelWeight;                          // The total weight of all fuel currently loaded across all tanks. Given in the unit defined by weightUnit.
        public double totalFuelVolume;                          // The total volume of all fuel currently loaded across all tanks. Given in the unit defined by volumeUnit.
        public double totalFuelCapacityWeight;                  // The maximum fuel capacity in weight across all tanks. Given in the unit defined by weightUnit.
        public double totalFuelCapacityVolume;                  // The maximum fuel capacity in volume across all tanks. Given in the unit defined by volumeUnit.
        public double totalFuelPercent;                         // The overall percent of fuel capacity across all tanks.
        public double grossWeight;                              // The total weight of the aircraft including payload and fuel.
        public double maxGrossWeight;                           // The maximum weight of the aircraft.
        public double emptyWeight;                              // The empty weight of the aircraft
    }

    /// <summary>
    /// An definition of an aircraft payload station with all known properties complete.
    /// </summary>
    public class JSONPayloadStation
    {
        public int index;               // The index number (id) of the station.
        public string name;             // The name of the station.
        public double weight;           // The weight loaded on the station.
        public JSONPosition position;   // The position (center of gravity) of the station in 3 dimensions.
    }

    /// <summary>
    /// The definition of a fuel tank with all known properties complete.
    /// </summary>
    public class JSONFuelTank
    {
        public int index;           // The index number (id) of the tank.
        public string name;         // The name of the tank.
        public bool isPresent;      // A boolean that indicates if the tank is configured.
        public double weight;       // The actual quantity of fuel in the tank in the unit of measure defined as property 'weightUnit' in the parent root object.
        public double volume;       // The volume of fuel in the tank in the unit of measure defined as property 'volumeUnit' in the parent root object.
        public double percent;      // The percentage of actual fuel to the tank's capacity.
        public double capacityWeight;   // The maximun quantity of fuel in the tank in the unit of measure defined as property 'weightUnit' in the parent root object.
        public double capacityVolume;   // The maximum volume of fuel in the tank in the unit of measure defined as property 'volumeUnit' in the parent root object.
    }

    /// <summary>
    /// An longitudinal/lateral/vertical position.
    /// </summary>
    public class JSONPosition
    {
        public double lateral;          // The lateral distance as a signed number of meters from the center or axial line of the aircraft (left is negative).
        public double longitudinal;     // The longitudinal distance as a signed number of meters from the center of gravity or centroid of the aircraft (aft is negative).
        public double vertical;         // The vertical distance as a signed number of meters from the axial line that runs through the center of the aircraft (down is negative).

        public JSONPosition(double Lateral, double Longitudinal, double Vertical)
        {
            this.lateral = Lateral;
            this.longitudinal = Longitudinal;
            this.vertical = Vertical;
        }
    }

}
