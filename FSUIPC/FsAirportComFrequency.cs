using System;
using System.ComponentModel;
using ProtoBuf;

namespace FSUIPC
{
    /// <summary>
    /// Object representing a comm frequency at a specific airport
    /// </summary>
    [ProtoContract]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class FsAirportComFrequency:IDataStoreObject
    {
        /// <summary>
        /// ICAO of the airport this frequency is for e.g. EGKK
        /// </summary>
        [ProtoMember(1)]
        public string ICAO { get; internal set; }
        /// <summary>
        /// A name/description for this communications frequency
        /// </summary>
        [ProtoMember(2)]
        public string Name { get; internal set; }
        /// <summary>
        /// The communications facility type for this communications object
        /// </summary>
        [ProtoMember(3)]
        public FsAirportComType ComType { get; internal set; }
        /// <summary>
        /// The frequency in Mhz, e.g., 125.075
        /// </summary>
        [ProtoMember(4)]
        public string Frequency { get; internal set; }

        /// <summary>
        /// String representation of this communications frequency
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return (ComType.ToString() + " (" + Name + "): " + Frequency.ToString()).Replace(" ()","");
        }
    }
}
