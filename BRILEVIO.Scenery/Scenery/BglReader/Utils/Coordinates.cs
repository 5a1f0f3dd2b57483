namespace BRILEVIO.Scenery.Scenery.BglReader.Utils;

/// <summary>
/// A point of a terrain vector in degrees.
/// </summary>
public class Coordinates
{
    public double LongitudeDeg { get; set; }
    public double LatitudeDeg { get; set; }
}
