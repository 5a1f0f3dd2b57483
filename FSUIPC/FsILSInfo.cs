using System;
using System.ComponentModel;
using ProtoBuf;

namespace FSUIPC
{
    /// <summary>
    /// Object representing an ILS for a specific runway direction
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    [ProtoContract]
    public class FsILSInfo
    {
        /// <summary>
        /// Decimal MHz frequency of the ILS e.g., '109.750'
        /// </summary>
        [ProtoMember(1)]
        public string Frequency { get; internal set; }
        /// <summary>
        /// Heading in degrees of the qdm of the ILS in magnetic degrees
        /// </summary>
        [ProtoMember(2)]
        public double Heading { get; internal set; }
        /// <summary>
        /// Slope of the ILS in degrees from horizontal
        /// </summary>
        [ProtoMember(3)]
        public double Slope { get; internal set; }
        /// <summary>
        /// The ID of the ILS as defined in the scenery
        /// </summary>
        [ProtoMember(4)]
        public string ID { get; internal set; }
        /// <summary>
        /// Another name associated with this ILS from the scenery
        /// </summary>
        [ProtoMember(5)]
        public string Name { get; internal set; }
    }
}
