using UnitsNet;

namespace Acars.Models.Client;

public static class AcarsTelemetryExtensions
{
    /// <summary>
    /// The distance flown through the points, in the order they were taken, along great circles.
    /// </summary>
    public static Length GetDistance(this List<AcarsTelemetryPoint> points)
    {
        var ordered = points.OrderBy(p => p.Order).Select(p => p.AcarsData.LatLon).ToList();
        return Length.FromMeters(ordered.Zip(ordered.Skip(1), (a, b) => a.DistanceFrom(b).Meters).Sum());
    }
}
