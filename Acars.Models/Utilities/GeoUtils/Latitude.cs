namespace BRILEVIO.Utilities.GeoUtils;

/// <summary>
/// A latitude in decimal degrees, north positive.
/// </summary>
public readonly record struct Latitude(double DecimalDegrees)
{
    public static implicit operator double(Latitude latitude) => latitude.DecimalDegrees;
}

/// <summary>
/// A longitude in decimal degrees, east positive.
/// </summary>
public readonly record struct Longitude(double DecimalDegrees)
{
    public static implicit operator double(Longitude longitude) => longitude.DecimalDegrees;
}
