using ProtoBuf;

namespace FSUIPC;

/// <summary>
/// A runway on a <see cref="FsAirport" /> destination.
/// </summary>
[ProtoContract]
[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class FsRunway : IDataStoreObject
{
    #region Properties

    /// <summary>
    /// The ICAO identifier of the airport this runway is on.
    /// </summary>
    [ProtoMember(1)]
    public string ICAO { get; internal set; }

    /// <summary>
    /// This runway's identification.
    /// </summary>
    [ProtoMember(2)]
    public FsRunwayID ID { get; internal set; }

    /// <summary>
    /// The airport this runway sits on.
    /// </summary>
    [ProtoIgnore]
    public FsAirport Airport { get; internal set; }

    /// <summary>
    /// The length of this runway, in feet.
    /// </summary>
    [ProtoMember(3)]
    public double LengthFeet { get; internal set; }

    /// <summary>
    /// The length of this runway, in metres.
    /// </summary>
    [ProtoIgnore]
    public double LengthMetres => LengthFeet / Geo.FeetPerMetre;

    /// <summary>
    /// The width of this runway, in feet.
    /// </summary>
    [ProtoMember(4)]
    public double WidthFeet { get; internal set; }

    /// <summary>
    /// The width of this runway, in metres.
    /// </summary>
    [ProtoIgnore]
    public double WidthMetres => WidthFeet / Geo.FeetPerMetre;

    /// <summary>
    /// The magnetic heading of this runway.
    /// </summary>
    [ProtoMember(5)]
    public double HeadingMagnetic { get; internal set; }

    /// <summary>
    /// The true heading of this runway. Adds <see cref="HeadingMagnetic" /> and <see cref="FsAirport.MagVar" /> to get this value.
    /// </summary>
    [ProtoIgnore]
    public double HeadingTrue => HeadingMagnetic + Airport.MagVar;

    /// <summary>
    /// The runway's surface type.
    /// </summary>
    [ProtoMember(6)]
    public FsSurface Surface { get; internal set; }

    /// <summary>
    /// Information about the runway's ILS, if it has one.
    /// </summary>
    [ProtoMember(7)]
    public FsILSInfo ILSInfo { get; internal set; }

    /// <summary>
    /// The location of the runway threshold. For primary runways, this is the location of the runway's position XML object. For reciprocal runways, this is located at the far end of the runway, aligned to the reciprocal's heading.
    /// </summary>
    [ProtoMember(8)]
    public FsLatLonPoint ThresholdLocation { get; internal set; }

    /// <summary>
    /// The number of feet the threshold of this runway is offset from the end of the runway.
    /// </summary>
    [ProtoMember(9)]
    public double ThresholdOffsetFeet { get; internal set; }

    /// <summary>
    /// The number of metres the threshold of this runway is offset from the end of the runway.
    /// </summary>
    [ProtoIgnore]
    public double ThresholdOffsetMetres => ThresholdOffsetFeet / Geo.FeetPerMetre;
    
    /// <summary>
    /// The location of the runway threshold. For primary runways, this is equal to <see cref="ThresholdLocation" /> plus <see cref="ThresholdOffsetFeet" /> in the runway's heading direction. For reciprocal runways, this is located at the far end of the runway.
    /// </summary>
    [ProtoMember(10)]
    public FsLatLonPoint StartLocation { get; internal set; }

    /// <summary>
    /// Whether landings are prohibited on this runway. This should be <see langword="false" /> 99.9% of the time.
    /// </summary>
    [ProtoMember(11)]
    public bool ClosedForLanding { get; internal set; }

    /// <summary>
    /// Whether takeoffs are prohibited on this runway. This should be <see langword="false" /> 99.9% of the time.
    /// </summary>
    [ProtoMember(12)]
    public bool ClosedForTakeoff { get; internal set; }

    /// <summary>
    /// Lighting properties of this runway.
    /// </summary>
    [ProtoMember(13)]
    public FsRunwayLightsInfo LightsInfo { get; internal set; }

    /// <summary>
    /// Information about takeoff/landing patterns on this runway.
    /// </summary>
    [ProtoMember(14)]
    public FsRunwayPatternInfo PatternInfo { get; internal set; }

    /// <summary>
    /// Cached bounds. Do not access.
    /// </summary>
    private FsLatLonQuadrilateral? calculatedBounds;

    /// <summary>
    /// The bounds of this runway.
    /// </summary>
    [ProtoIgnore]
    public FsLatLonQuadrilateral Bounds
    {
        get
        {
            if (!calculatedBounds.HasValue)
                calculatedBounds = FsLatLonQuadrilateral.ForRunway(ThresholdLocation, HeadingTrue, WidthFeet, LengthFeet);
            return calculatedBounds.Value;
        }
    }

    // Player-bound properties

    /// <summary>
    /// The distance from the player in nautical miles. <see cref="double.NaN" /> if we have no data on the player aircraft.
    /// </summary>
    [ProtoIgnore]
    public double DistanceNauticalMiles => DistanceMetres / 1852;

    /// <summary>
    /// The distance from the player in feet. <see cref="double.NaN" /> if we have no data on the player aircraft.
    /// </summary>
    [ProtoIgnore]
    public double DistanceFeet => DistanceMetres * Geo.FeetPerMetre;

    /// <summary>
    /// The distance from the player in metres. <see cref="double.NaN" /> if we have no data on the player aircraft.
    /// </summary>
    [ProtoIgnore]
    public double DistanceMetres { get; internal set; }

    /// <summary>
    /// The bearing from the player to this object in true heading.
    /// </summary>
    [ProtoIgnore]
    public double BearingToTrue { get; internal set; }

    /// <summary>
    /// The bearing from the player to this object in magnetic heading.
    /// </summary>
    [ProtoIgnore]
    public double BearingToMagnetic { get; internal set; }

    /// <summary>
    /// Whether the player aircraft is currently on this runway.
    /// </summary>
    [ProtoIgnore]
    public bool IsPlayerOnRunway { get; internal set; }
    /// <summary>
    /// Information about the AI plane on this runway, if there is one.
    /// </summary>
    [ProtoIgnore]
    public AIPlaneInfo AIPlaneOnRunway { get; internal set; }
    /// <summary>
    /// Information about AI planes currently landing on this runway.
    /// </summary>
    [ProtoIgnore]
    public AIPlaneInfoCollection AITrafficArrivals { get; internal set; } = new();
    /// <summary>
    /// Information about AI planes currently departing from this runway.
    /// </summary>
    [ProtoIgnore]
    public AIPlaneInfoCollection AITrafficDepartrures { get; internal set; } = new();

    /// <summary>
    /// Taxiways that intersect this runway. Does not include taxiways whose start or endpoints are this runway.
    /// </summary>
    [System.ComponentModel.Editor(typeof(FsTaxiwayIntersectionCollectionEditor<FsTaxiway>), typeof(System.Drawing.Design.UITypeEditor))]
    [ProtoIgnore]
    public FsTaxiwayIntersectionCollection<FsTaxiway> TaxiwayIntersections { get; internal set; }

    #endregion

    #region Methods

    /// <summary>
    /// Creates a new runway with an empty set of taxiway intersections.
    /// </summary>
    public FsRunway()
    {
        TaxiwayIntersections = new FsTaxiwayIntersectionCollection<FsTaxiway>();
    }

    /// <summary>
    /// Gets a string describing this object.
    /// </summary>
    /// <returns>See summary.</returns>
    public override string ToString() => ID.ToString();

    /// <summary>
    /// Moves the player aircraft to this runway.
    /// </summary>
    /// <param name="LeavePaused">Whether to leave the simulation paused afterwards. Only relevant of the sim is paused before the move.</param>
    public void MoveAircraftHere(bool LeavePaused)
    {
        FSUIPCConnection.MoveAircraft(this, LeavePaused);
    }
    
    #endregion
}
