/*
 * Holds one helipad's scenery data and, on request, its outline. CreateBounds passes Location,
 * HeadingTrue, Width and Length to GeoBounds.Rectangle, which returns four corners. Bounds stays
 * empty until CreateBounds runs and is not refreshed when those values change later, so set them
 * first.
 */
using Acars.Models.SimObjects.Enums;
using BRILEVIO.Utilities.GeoUtils;
using UnitsNet;

namespace Acars.Models.SimObjects;

/// <summary>
/// A helipad.
/// </summary>
public class Helipad
{
    public string ICAO { get; set; } = "";
    public string Name { get; set; } = "";
    public HelipadType Type { get; set; }
    public Length Width { get; set; }
    public Length Length { get; set; }
    public Surface Surface { get; set; }
    public double AltitudeFeet { get; set; }
    public double HeadingTrue { get; set; }
    public bool Closed { get; set; }
    public LatLonPoint Location { get; set; } = new();

    /// <summary>
    /// The helipad's area from its location along the true heading, set by <see cref="CreateBounds"/>.
    /// </summary>
    public IReadOnlyList<LatLonPoint> Bounds { get; private set; } = [];

    public void SetLocation(double latitude, double longitude) => Location = new LatLonPoint(latitude, longitude);

    /// <summary>
    /// The location is the middle of one short edge, not the centre: a Length of 30 m puts the far
    /// edge 30 m along the heading.
    /// </summary>
    public void CreateBounds() => Bounds = GeoBounds.Rectangle(Location, HeadingTrue, Width, Length);

    public override string ToString() => $"{ICAO} {Name}";
}

public class HelipadsCollection : List<Helipad>;
