using ProtoBuf;

namespace FSUIPC;

/// <summary>
/// Information about traffic pattern on a <see cref="FsRunway" /> destination.
/// </summary>
[ProtoContract]
[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class FsRunwayPatternInfo
{
    /// <summary>
    /// The direction aircraft should turn after takeoff.
    /// </summary>
    [ProtoMember(1)]
    public FsPatternDirection DirectionTakeoff { get; internal set; }

    /// <summary>
    /// The direction aircraft should turn when landing.
    /// </summary>
    [ProtoMember(2)]
    public FsPatternDirection DirectionLanding { get; internal set; }

    /// <summary>
    /// The traffic pattern's altitude in metres.
    /// </summary>
    [ProtoMember(3)]
    public double AltitudeMetres { get; internal set; }

    /// <summary>
    /// The traffic pattern's altitude in feet.
    /// </summary>
    [ProtoIgnore]
    public double AltitudeFeet => AltitudeMetres * Geo.FeetPerMetre;
}
