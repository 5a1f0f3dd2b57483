using UnitsNet;

namespace BRILEVIO.Utilities.GeoUtils;

/// <summary>
/// Areas of scenery objects as polygons of corner points.
/// </summary>
public static class GeoBounds
{
    /// <summary>
    /// The rectangle that starts at <paramref name="start"/> and runs <paramref name="length"/> along the true heading,
    /// <paramref name="width"/> wide: start left, start right, end right, end left.
    /// </summary>
    public static IReadOnlyList<LatLonPoint> Rectangle(LatLonPoint start, double headingTrue, Length width, Length length)
    {
        var halfWidth = width / 2;
        var end = start.OffsetBy(headingTrue, length);
        return
        [
            start.OffsetBy(headingTrue - 90, halfWidth),
            start.OffsetBy(headingTrue + 90, halfWidth),
            end.OffsetBy(headingTrue + 90, halfWidth),
            end.OffsetBy(headingTrue - 90, halfWidth)
        ];
    }

    /// <summary>
    /// A circle as a polygon of <paramref name="sides"/> points.
    /// </summary>
    public static IReadOnlyList<LatLonPoint> Circle(LatLonPoint center, Length radius, int sides = 12)
    {
        return Enumerable.Range(0, sides).Select(i => center.OffsetBy(i * 360.0 / sides, radius)).ToList();
    }

    /// <summary>
    /// The latitude/longitude box around all points, widened by <paramref name="padding"/>:
    /// top left, top right, bottom right, bottom left.
    /// </summary>
    public static IReadOnlyList<LatLonPoint> Envelope(IEnumerable<LatLonPoint> points, Length padding)
    {
        var list = points.ToList();
        var north = new LatLonPoint(list.Max(p => p.Latitude), 0).OffsetBy(0, padding).Latitude;
        var south = new LatLonPoint(list.Min(p => p.Latitude), 0).OffsetBy(180, padding).Latitude;
        var lonPadding = new LatLonPoint(Math.Max(Math.Abs(north), Math.Abs(south)), 0).OffsetBy(90, padding).Longitude;
        var east = list.Max(p => p.Longitude) + lonPadding;
        var west = list.Min(p => p.Longitude) - lonPadding;
        return [new(north, west), new(north, east), new(south, east), new(south, west)];
    }
}
