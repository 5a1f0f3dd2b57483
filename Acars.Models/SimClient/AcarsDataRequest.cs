using System.Text.Json;
using Acars.Models.SimClient.Enums;
using BRILEVIO.Utilities.GeoUtils;

namespace Acars.Models.SimClient;

/// <summary>
/// One sample of the aircraft's state read from the simulator.
/// </summary>
public record AcarsDataRequest
{
    /// <summary>
    /// The number of the sample; it is not part of the data compared by <see cref="Equals(AcarsDataRequest)"/>.
    /// </summary>
    public long Id { get; set; }

    public LatLonPoint LatLon { get; set; } = new();

    /// <summary>
    /// Altitude above mean sea level, in feet.
    /// </summary>
    public double Altitude { get; set; }

    /// <summary>
    /// True heading in degrees.
    /// </summary>
    public double Heading { get; set; }

    /// <summary>
    /// Speeds in knots, vertical speed in feet per minute.
    /// </summary>
    public double GroundSpeed { get; set; }
    public double IndicatedAirspeed { get; set; }
    public double VerticalSpeed { get; set; }

    public bool OnGround { get; set; }
    public bool BeaconLights { get; set; }
    public bool StrobeLights { get; set; }
    public bool LandingLights { get; set; }
    public bool LogoLights { get; set; }
    public bool TaxiLights { get; set; }
    public bool WingLights { get; set; }
    public bool NavigationLights { get; set; }
    public bool EnginesRunning { get; set; }
    public bool Paused { get; set; }

    /// <summary>
    /// Each switch as the simulator reports it; null where the aircraft has none the simulator reports.
    /// </summary>
    public Dictionary<AircraftFeature, bool?> Features { get; set; } = new();

    /// <summary>
    /// Equal data counts as a repeat, whatever the sample number.
    /// </summary>
    public virtual bool Equals(AcarsDataRequest? other) =>
        other is not null && DataJson() == other.DataJson();

    public override int GetHashCode() => DataJson().GetHashCode();

    private string DataJson() => JsonSerializer.Serialize(this with { Id = 0 });
}
