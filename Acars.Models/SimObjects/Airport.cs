using BRILEVIO.Utilities.GeoUtils;
using UnitsNet;

namespace Acars.Models.SimObjects;

/// <summary>
/// An airport read from a simulator's scenery, with its runways, gates and helipads.
/// </summary>
public class Airport
{
    /// <summary>
    /// The padding around the runways, gates and helipads in <see cref="Bounds"/>.
    /// </summary>
    public static readonly Length BoundsPadding = Length.FromMeters(200);

    public string ICAO { get; set; } = "";
    public string IATA { get; set; } = "";
    public string Name { get; set; } = "";
    public string City { get; set; } = "";
    public string Country { get; set; } = "";
    public string State { get; set; } = "";
    public string SceneryFilePath { get; set; } = "";
    public string SceneryName { get; set; } = "";
    public Length Altitude { get; set; }
    public Length TransitionAltitude { get; set; }
    public Length TransitionLevel { get; set; }

    /// <summary>
    /// Magnetic variation in degrees, east positive.
    /// </summary>
    public double MagVar { get; set; }

    public LatLonPoint Location { get; set; } = new();
    public List<Runway> Runways { get; set; } = [];
    public GatesCollection Gates { get; set; } = [];
    public HelipadsCollection Helipads { get; set; } = [];

    /// <summary>
    /// The area of the airport (top left, top right, bottom right, bottom left), set by <see cref="CreateBounds"/>.
    /// </summary>
    public IReadOnlyList<LatLonPoint> Bounds { get; private set; } = [];

    public void SetLatitude(double latitude) => Location = new LatLonPoint(latitude, Location.Longitude);

    public void SetLongitude(double longitude) => Location = new LatLonPoint(Location.Latitude, longitude);

    public void SetLocation(double latitude, double longitude) => Location = new LatLonPoint(latitude, longitude);

    /// <summary>
    /// The box around the airport's location and the bounds of its runways, gates and helipads, padded by 200 m.
    /// Call it after the parts' own CreateBounds.
    /// </summary>
    public void CreateBounds()
    {
        var points = new List<LatLonPoint> { Location };
        points.AddRange(Runways.SelectMany(r => r.Bounds));
        points.AddRange(Gates.SelectMany(g => g.Bounds));
        points.AddRange(Helipads.SelectMany(h => h.Bounds));
        Bounds = GeoBounds.Envelope(points, BoundsPadding);
    }

    public override string ToString() => $"{ICAO}: {Name}";
}
