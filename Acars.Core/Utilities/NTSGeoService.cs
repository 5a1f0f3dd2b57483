using NetTopologySuite;
using NetTopologySuite.Geometries;

namespace BRILEVIO.Utilities.GeoUtils;

public static class NTSGeoService
{
    /// <summary>
    /// The SRID of latitude/longitude coordinates (WGS 84).
    /// </summary>
    public const int Wgs84Srid = 4326;

    /// <summary>
    /// Makes the geometries created through NetTopologySuite's default services WGS 84 ones with floating precision.
    /// </summary>
    public static void ConfigureServiceInstance() =>
        NtsGeometryServices.Instance = new NtsGeometryServices(PrecisionModel.Floating.Value, Wgs84Srid);
}
