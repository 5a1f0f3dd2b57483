using ProtoBuf;

namespace FSUIPC;

/// <summary>
/// A segment of a <see cref="FsTaxiway" /> destination.
/// </summary>
[ProtoContract]
[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class FsTaxiwaySegment
{
    #region Properties

    /// <summary>
    /// The type of taxiway this segment is.
    /// </summary>
    [ProtoMember(1)]
    public FsTaxiwaySegmentType Type { get; internal set; }

    /// <summary>
    /// This taxiway segment's start point.
    /// </summary>
    [ProtoMember(2)]
    public FsLatLonPoint StartPoint { get; internal set; }

    /// <summary>
    /// The width in metres of this segment of the taxiway at its start point.
    /// </summary>
    [ProtoMember(3)]
    public double StartWidthMetres { get; internal set; }

    /// <summary>
    /// The width in feet of this segment of the taxiway at its start point.
    /// </summary>
    [ProtoIgnore]
    public double StartWidthFeet => StartWidthMetres * Geo.FeetPerMetre;

    /// <summary>
    /// This taxiway segment's end point.
    /// </summary>
    [ProtoMember(4)]
    public FsLatLonPoint EndPoint { get; internal set; }

    /// <summary>
    /// The width in metres of this segment of the taxiway at its end point.
    /// </summary>
    [ProtoMember(5)]
    public double EndWidthMetres { get; internal set; }

    /// <summary>
    /// The width in feet of this segment of the taxiway at its end point.
    /// </summary>
    [ProtoIgnore]
    public double EndWidthFeet => EndWidthMetres * Geo.FeetPerMetre;

    /// <summary>
    /// Cached bounds. Do not access.
    /// </summary>
    private FsLatLonQuadrilateral? calculatedBounds;

    /// <summary>
    /// The bounds of this taxiway segment.
    /// </summary>
    [ProtoIgnore]
    public FsLatLonQuadrilateral Bounds
    {
        get
        {
            if (!calculatedBounds.HasValue)
                calculatedBounds = FsLatLonQuadrilateral.ForTaxiway(StartPoint, StartWidthMetres, EndPoint, EndWidthMetres);
            return calculatedBounds.Value;
        }
    }

    // Player-bound properties

    /// <summary>
    /// Whether the player aircraft is on this taxiway segment.
    /// </summary>
    [ProtoIgnore]
    public bool IsPlayerOnSegment { get; internal set; }

    /// <summary>
    /// The segment that comes after this one, on this taxiway.
    /// </summary>
    [ProtoIgnore]
    public FsTaxiwaySegment Next { get; internal set; }

    /// <summary>
    /// The segment that comes before this one, on this taxiway.
    /// </summary>
    [ProtoIgnore]
    public FsTaxiwaySegment Previous { get; internal set; }

    #endregion

    #region Methods

    /// <summary>
    /// Gets a string describing this object.
    /// </summary>
    /// <returns>See summary.</returns>
    public override string ToString() => Type.ToString();

    #endregion
}
