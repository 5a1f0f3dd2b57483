namespace FSUIPC;

/// <summary>
/// Information about the player aircraft's location.
/// </summary>
public class PlayerLocationInfo
{
    #region Properties

    /// <summary>
    /// The player aircraft's position.
    /// </summary>
    public FsLatLonPoint Location { get; internal set; }

    /// <summary>
    /// Whether the player aircraft is on the ground.
    /// </summary>
    public bool OnGround { get; internal set; }

    /// <summary>
    /// Information about the airport the player aircraft is at, if any.
    /// </summary>
    public FsAirport Airport { get; internal set; }

    /// <summary>
    /// The runway the player aircraft is on, if any.
    /// </summary>
    public FsRunway Runway { get; internal set; }

    /// <summary>
    /// The gate the player aircraft is on, if any.
    /// </summary>
    public FsGate Gate { get; internal set; }

    /// <summary>
    /// The taxiway the player aircraft is on, if any.
    /// </summary>
    public FsTaxiway Taxiway { get; internal set; }

    /// <summary>
    /// The taxiway segment the player aircraft is on, if any.
    /// </summary>
    public FsTaxiwaySegment TaxiwaySegment { get; internal set; }

    /// <summary>
    /// The helipad the player aircraft is in, if any.
    /// </summary>
    public FsHelipad Helipad { get; internal set; }

    #endregion
}
