using Acars.Models.SimObjects.Enums;
using BRILEVIO.Utilities.GeoUtils;
using UnitsNet;

namespace Acars.Models.SimObjects;

/// <summary>
/// One end of a runway: its number, the position it starts at and its threshold.
/// </summary>
public class Runway
{
    public string ICAO { get; set; } = "";

    /// <summary>
    /// Magnetic variation in degrees, east positive.
    /// </summary>
    public double MagVar { get; set; }

    public RunwayId RunwayID { get; set; } = new();
    public Length Width { get; set; }
    public Length Length { get; set; }
    public Length ThresholdOffset { get; set; }
    public Surface Surface { get; set; }
    public double HeadingMagnetic { get; set; }

    /// <summary>
    /// The true heading: the magnetic heading plus the (east positive) magnetic variation, 0 to 360.
    /// </summary>
    public double HeadingTrue => ((HeadingMagnetic + MagVar) % 360 + 360) % 360;

    public LatLonPoint StartLocation { get; set; } = new();
    public LatLonPoint ThresholdLocation { get; set; } = new();
    public bool ClosedForLanding { get; set; }
    public bool ClosedForTakeoff { get; set; }

    /// <summary>
    /// The runway's area from the threshold along the true heading, set by <see cref="CreateBounds"/>.
    /// </summary>
    public IReadOnlyList<LatLonPoint> Bounds { get; private set; } = [];

    public void SetLocation(double latitude, double longitude) => StartLocation = new LatLonPoint(latitude, longitude);

    public void CreateBounds() => Bounds = GeoBounds.Rectangle(ThresholdLocation, HeadingTrue, Width, Length);

    public override string ToString() => $"{ICAO} {RunwayID}";
}
