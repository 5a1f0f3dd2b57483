using UnitsNet;

namespace BRILEVIO.Utilities.GeoUtils;

/// <summary>
/// A point on the earth (spherical model), in decimal degrees.
/// </summary>
public record LatLonPoint
{
    public const double EarthRadiusMeters = 6371008.8;

    public LatLonPoint()
    {
    }

    public LatLonPoint(double latitude, double longitude)
    {
        Latitude = latitude;
        Longitude = longitude;
    }

    public LatLonPoint(Latitude latitude, Longitude longitude) : this(latitude.DecimalDegrees, longitude.DecimalDegrees)
    {
    }

    public double Latitude { get; }
    public double Longitude { get; }

    /// <summary>
    /// The initial true bearing of the great circle from this point to <paramref name="other"/>, 0 to 360 degrees.
    /// </summary>
    public double BearingTo(LatLonPoint other)
    {
        var lat1 = ToRadians(Latitude);
        var lat2 = ToRadians(other.Latitude);
        var dLon = ToRadians(other.Longitude - Longitude);
        var y = Math.Sin(dLon) * Math.Cos(lat2);
        var x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
        return (ToDegrees(Math.Atan2(y, x)) + 360) % 360;
    }

    /// <summary>
    /// The great-circle distance between the two points (haversine).
    /// </summary>
    public Length DistanceFrom(LatLonPoint other)
    {
        var dLat = ToRadians(other.Latitude - Latitude);
        var dLon = ToRadians(other.Longitude - Longitude);
        var a = Math.Pow(Math.Sin(dLat / 2), 2)
                + Math.Cos(ToRadians(Latitude)) * Math.Cos(ToRadians(other.Latitude)) * Math.Pow(Math.Sin(dLon / 2), 2);
        return Length.FromMeters(2 * EarthRadiusMeters * Math.Asin(Math.Min(1, Math.Sqrt(a))));
    }

    /// <summary>
    /// The point reached from this one along a great circle with the initial true bearing and distance given.
    /// </summary>
    public LatLonPoint OffsetBy(double bearingTrue, Length distance)
    {
        var angular = distance.Meters / EarthRadiusMeters;
        var bearing = ToRadians(bearingTrue);
        var lat1 = ToRadians(Latitude);
        var lon1 = ToRadians(Longitude);
        var lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(angular) + Math.Cos(lat1) * Math.Sin(angular) * Math.Cos(bearing));
        var lon2 = lon1 + Math.Atan2(Math.Sin(bearing) * Math.Sin(angular) * Math.Cos(lat1),
            Math.Cos(angular) - Math.Sin(lat1) * Math.Sin(lat2));
        return new LatLonPoint(ToDegrees(lat2), (ToDegrees(lon2) + 540) % 360 - 180);
    }

    private static double ToRadians(double degrees) => degrees * Math.PI / 180;
    private static double ToDegrees(double radians) => radians * 180 / Math.PI;
}
