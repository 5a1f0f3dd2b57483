using ProtoBuf;

namespace FSUIPC;

/// <summary>
/// Information about a <see cref="FsRunway" /> destination's left/right VASI/PVASI/TVASI lights.
/// </summary>
[ProtoContract]
[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class FsVASILightInfo
{
    /// <summary>
    /// The light's type.
    /// </summary>
    [ProtoMember(1)]
    public FsVASIType Type { get; internal set; }

    /// <summary>
    /// The lateral units by which the two barrels of the VASI/PVASI are offset from the centre of the runway.
    /// </summary>
    [ProtoMember(2)]
    public double BiasX { get; internal set; }

    /// <summary>
    /// The interval units between each of the three bulbs of each barrel of the VASI.
    /// </summary>
    [ProtoMember(3)]
    public double BiasZ { get; internal set; }

    /// <summary>
    /// The distance of the two barrels from each other from the pilot's perspective, in metres.
    /// </summary>
    [ProtoMember(4)]
    public double Spacing { get; internal set; }

    /// <summary>
    /// The pitch of the barrel(s).
    /// </summary>
    [ProtoMember(5)]
    public double Pitch { get; internal set; }
}
