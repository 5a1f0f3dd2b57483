using ProtoBuf;

namespace FSUIPC;

/// <summary>
/// Information about the lighting of a <see cref="FsRunway" /> destination.
/// </summary>
[ProtoContract]
[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class FsRunwayLightsInfo
{
    #region Properties

    /// <summary>
    /// The runway's approach lights.
    /// </summary>
    [ProtoMember(1)]
    public FsApproachLights Approach { get; internal set; }

    /// <summary>
    /// The brightness of the runway's edge strip lighting.
    /// </summary>
    [ProtoMember(2)]
    public FsLightBrightness Edge { get; internal set; }

    /// <summary>
    /// The brightness of the runway's centre strip lighting.
    /// </summary>
    [ProtoMember(3)]
    public FsLightBrightness Centre { get; internal set; }

    /// <summary>
    /// Whether the centre lights, if any, are red (<see langword="true" />) or white (<see langword="false" />). Typically <see langword="true" /> on runways 3000ft and under.
    /// </summary>
    [ProtoMember(4)]
    public bool CentreRed { get; internal set; }

    /// <summary>
    /// Whether the runway end has pair of green lights to indicate the runway end.
    /// </summary>
    [ProtoMember(5)]
    public bool HasEndLights { get; internal set; }

    /// <summary>
    /// Whether the glide slope has REIL (if it has approach lights) and PAPI light types.
    /// </summary>
    [ProtoMember(6)]
    public bool HasREIL { get; internal set; }

    /// <summary>
    /// Whether there is touchdown strobe warnings at the threshold of an active runway.
    /// </summary>
    [ProtoMember(7)]
    public bool HasTouchdownLights { get; internal set; }

    /// <summary>
    /// The backbone strobe approach lighting seen on civilian airports. Instead of using the approach light type, a number of strobe lights will cover the approach to the runway.
    /// </summary>
    [ProtoMember(8)]
    public int StrobeCount { get; internal set; }

    /// <summary>
    /// Information about the left-side VASI/PVASI/TVASI light, if any.
    /// </summary>
    [ProtoMember(9)]
    public FsVASILightInfo LeftVASI { get; internal set; }

    /// <summary>
    /// Information about the right-side VASI/PVASI/TVASI light, if any.
    /// </summary>
    [ProtoMember(10)]
    public FsVASILightInfo RightVASI { get; internal set; }

    #endregion
}
