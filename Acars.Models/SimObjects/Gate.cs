using Acars.Models.SimObjects.Enums;
using BRILEVIO.Utilities.GeoUtils;
using UnitsNet;

namespace Acars.Models.SimObjects;

/// <summary>
/// A gate or parking spot.
/// </summary>
public class Gate
{
    public string ICAO { get; set; } = "";
    public string Name { get; set; } = "";
    public double HeadingTrue { get; set; }
    public double MagVar { get; set; }
    public Length Radius { get; set; }
    public GateType Type { get; set; }
    public LatLonPoint Location { get; set; } = new();

    /// <summary>
    /// The circle of <see cref="Radius"/> around the location, set by <see cref="CreateBounds"/>.
    /// </summary>
    public IReadOnlyList<LatLonPoint> Bounds { get; private set; } = [];

    public void SetLocation(double latitude, double longitude) => Location = new LatLonPoint(latitude, longitude);

    public void CreateBounds() => Bounds = GeoBounds.Circle(Location, Radius);

    public override string ToString() => $"{ICAO} {Name}";
}

public class GatesCollection : List<Gate>;
