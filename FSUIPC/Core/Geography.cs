using System;
using System.Globalization;
using ProtoBuf;

namespace FSUIPC
{
    /// <summary>A WGS84 latitude in decimal degrees (north positive)</summary>
    [ProtoContract]
    public struct FsLatitude
    {
        // FSUIPC's 8-byte latitude unit: 10001750 metres (the pole) = 65536 * 65536 * 65536 units
        internal const double FSUnitsPerDegree = 10001750.0 * 65536.0 * 65536.0 / 90.0;

        public FsLatitude(double DecimalDegrees) : this() { this.DecimalDegrees = DecimalDegrees; }

        internal FsLatitude(long FSUnits) : this(FSUnits / FSUnitsPerDegree) { }

        [ProtoMember(1)]
        public double DecimalDegrees { get; internal set; }

        /// <summary>Degrees counted from the south pole (0-180), so it grows with the latitude and is never negative</summary>
        public double UDegrees => DecimalDegrees + 90.0;

        internal long ToFSUnits() => (long)Math.Round(DecimalDegrees * FSUnitsPerDegree);

        public FsLatitude Add(FsLatitudeSpan Span) => new FsLatitude(DecimalDegrees + Span.DecimalDegrees);

        public override string ToString() => ToString(true, "m", 2);

        /// <summary>DetailLevel "d" = degrees, "m" = degrees and minutes, "s" = degrees, minutes and seconds</summary>
        public string ToString(bool HemisphereAsText, string DetailLevel, short DecimalPlaces)
            => Geo.Format(DecimalDegrees, HemisphereAsText ? (DecimalDegrees < 0 ? "S" : "N") : null, DetailLevel, DecimalPlaces);
    }

    /// <summary>A WGS84 longitude in decimal degrees (east positive, -180 to 180)</summary>
    [ProtoContract]
    public struct FsLongitude
    {
        // FSUIPC's 8-byte longitude unit: 360 degrees = 65536^4 units
        internal const double FSUnitsPerDegree = 65536.0 * 65536.0 * 65536.0 * 65536.0 / 360.0;

        public FsLongitude(double DecimalDegrees) : this()
        {
            DecimalDegrees %= 360.0;
            if (DecimalDegrees > 180.0) DecimalDegrees -= 360.0;
            else if (DecimalDegrees < -180.0) DecimalDegrees += 360.0;
            this.DecimalDegrees = DecimalDegrees;
        }

        internal FsLongitude(long FSUnits) : this(FSUnits / FSUnitsPerDegree) { }

        [ProtoMember(1)]
        public double DecimalDegrees { get; internal set; }

        /// <summary>Degrees counted east from 180W (0-360), so it grows with the longitude and is never negative</summary>
        public double UDegrees => DecimalDegrees + 180.0;

        internal long ToFSUnits() => (long)Math.Round(DecimalDegrees * FSUnitsPerDegree);

        public FsLongitude Add(FsLongitudeSpan Span) => new FsLongitude(DecimalDegrees + Span.DecimalDegrees);

        public override string ToString() => ToString(true, "m", 2);

        /// <summary>DetailLevel "d" = degrees, "m" = degrees and minutes, "s" = degrees, minutes and seconds</summary>
        public string ToString(bool HemisphereAsText, string DetailLevel, short DecimalPlaces)
            => Geo.Format(DecimalDegrees, HemisphereAsText ? (DecimalDegrees < 0 ? "W" : "E") : null, DetailLevel, DecimalPlaces);
    }

    /// <summary>A north-south distance expressed in degrees of latitude</summary>
    public struct FsLatitudeSpan
    {
        public FsLatitudeSpan(double DecimalDegrees) : this() { this.DecimalDegrees = DecimalDegrees; }

        public double DecimalDegrees { get; private set; }

        public static FsLatitudeSpan FromMetres(double Metres) => new FsLatitudeSpan(Metres / Geo.MetresPerDegree);

        public static FsLatitudeSpan FromFeet(double Feet) => FromMetres(Feet / Geo.FeetPerMetre);
    }

    /// <summary>An east-west distance expressed in degrees of longitude at a given latitude</summary>
    public struct FsLongitudeSpan
    {
        public FsLongitudeSpan(double DecimalDegrees) : this() { this.DecimalDegrees = DecimalDegrees; }

        public double DecimalDegrees { get; private set; }

        public static FsLongitudeSpan FromMetres(double Metres, FsLatitude AtLatitude)
            => new FsLongitudeSpan(Metres / (Geo.MetresPerDegree * Math.Cos(AtLatitude.DecimalDegrees * Geo.Rad)));

        public static FsLongitudeSpan FromFeet(double Feet, FsLatitude AtLatitude) => FromMetres(Feet / Geo.FeetPerMetre, AtLatitude);
    }

    /// <summary>A point on the earth (spherical model)</summary>
    [ProtoContract]
    public struct FsLatLonPoint
    {
        public FsLatLonPoint(FsLatitude Latitude, FsLongitude Longitude) : this()
        {
            this.Latitude = Latitude;
            this.Longitude = Longitude;
        }

        public FsLatLonPoint(double Latitude, double Longitude) : this(new FsLatitude(Latitude), new FsLongitude(Longitude)) { }

        [ProtoMember(1)]
        public FsLatitude Latitude { get; internal set; }

        [ProtoMember(2)]
        public FsLongitude Longitude { get; internal set; }

        /// <summary>Great-circle distance in metres</summary>
        public double DistanceFromInMetres(FsLatLonPoint Point)
        {
            double lat1 = Latitude.DecimalDegrees * Geo.Rad, lat2 = Point.Latitude.DecimalDegrees * Geo.Rad;
            double dLat = lat2 - lat1, dLon = (Point.Longitude.DecimalDegrees - Longitude.DecimalDegrees) * Geo.Rad;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * Geo.EarthRadiusMetres * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        public double DistanceFromInFeet(FsLatLonPoint Point) => DistanceFromInMetres(Point) * Geo.FeetPerMetre;

        public double DistanceFromInNauticalMiles(FsLatLonPoint Point) => DistanceFromInMetres(Point) / 1852.0;

        /// <summary>Initial true bearing (0-360) of the great circle from this point to the given one</summary>
        public double BearingTo(FsLatLonPoint Point)
        {
            double lat1 = Latitude.DecimalDegrees * Geo.Rad, lat2 = Point.Latitude.DecimalDegrees * Geo.Rad;
            double dLon = (Point.Longitude.DecimalDegrees - Longitude.DecimalDegrees) * Geo.Rad;
            double y = Math.Sin(dLon) * Math.Cos(lat2);
            double x = Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(dLon);
            return (Math.Atan2(y, x) / Geo.Rad + 360.0) % 360.0;
        }

        /// <summary>The point reached by travelling the given distance along the true bearing (a negative distance goes the opposite way)</summary>
        public FsLatLonPoint OffsetByMetres(double BearingTrue, double Metres)
        {
            double d = Metres / Geo.EarthRadiusMetres, brg = BearingTrue * Geo.Rad;
            double lat1 = Latitude.DecimalDegrees * Geo.Rad, lon1 = Longitude.DecimalDegrees * Geo.Rad;
            double lat2 = Math.Asin(Math.Sin(lat1) * Math.Cos(d) + Math.Cos(lat1) * Math.Sin(d) * Math.Cos(brg));
            double lon2 = lon1 + Math.Atan2(Math.Sin(brg) * Math.Sin(d) * Math.Cos(lat1), Math.Cos(d) - Math.Sin(lat1) * Math.Sin(lat2));
            return new FsLatLonPoint(lat2 / Geo.Rad, lon2 / Geo.Rad);
        }

        /// <summary>
        /// Where the radial from this point on the given true bearing meets the radial from another point on its bearing;
        /// null when the radials do not meet ahead of both points.
        /// </summary>
        public FsLatLonPoint? IntersectRadial(double BearingTrue, FsLatLonPoint OtherPoint, double OtherBearingTrue)
        {
            double lat1 = Latitude.DecimalDegrees * Geo.Rad, lon1 = Longitude.DecimalDegrees * Geo.Rad;
            double lat2 = OtherPoint.Latitude.DecimalDegrees * Geo.Rad, lon2 = OtherPoint.Longitude.DecimalDegrees * Geo.Rad;
            double d12 = DistanceFromInMetres(OtherPoint) / Geo.EarthRadiusMetres;
            if (d12 == 0) return this;
            double cosA = (Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(d12)) / (Math.Sin(d12) * Math.Cos(lat1));
            double cosB = (Math.Sin(lat1) - Math.Sin(lat2) * Math.Cos(d12)) / (Math.Sin(d12) * Math.Cos(lat2));
            double thA = Math.Acos(Math.Min(1, Math.Max(-1, cosA))), thB = Math.Acos(Math.Min(1, Math.Max(-1, cosB)));
            double th12 = Math.Sin(lon2 - lon1) > 0 ? thA : 2 * Math.PI - thA;
            double th21 = Math.Sin(lon2 - lon1) > 0 ? 2 * Math.PI - thB : thB;
            double a1 = BearingTrue * Geo.Rad - th12, a2 = th21 - OtherBearingTrue * Geo.Rad;
            if (Math.Sin(a1) == 0 && Math.Sin(a2) == 0) return null; // the radials lie on one great circle
            if (Math.Sin(a1) * Math.Sin(a2) < 0) return null;         // the radials diverge
            a1 = Math.Abs(Math.IEEERemainder(a1, 2 * Math.PI));
            a2 = Math.Abs(Math.IEEERemainder(a2, 2 * Math.PI));
            double cosA3 = -Math.Cos(a1) * Math.Cos(a2) + Math.Sin(a1) * Math.Sin(a2) * Math.Cos(d12);
            double d13 = Math.Atan2(Math.Sin(d12) * Math.Sin(a1) * Math.Sin(a2), Math.Cos(a2) + Math.Cos(a1) * cosA3);
            return OffsetByMetres(BearingTrue, d13 * Geo.EarthRadiusMetres);
        }

        public override string ToString() => ToString(true, "m", 2);

        public string ToString(bool HemisphereAsText, string DetailLevel, short DecimalPlaces)
            => Latitude.ToString(HemisphereAsText, DetailLevel, DecimalPlaces) + ", " + Longitude.ToString(HemisphereAsText, DetailLevel, DecimalPlaces);
    }

    internal static class Geo
    {
        internal const double EarthRadiusMetres = 6371008.8;
        internal const double MetresPerDegree = EarthRadiusMetres * Math.PI / 180.0;
        internal const double FeetPerMetre = 3.28084;
        internal const double Rad = Math.PI / 180.0;

        /// <summary>Formats degrees as d (12.34567°), m (12° 20.74') or s (12° 20' 44.41")</summary>
        internal static string Format(double degrees, string hemisphere, string detailLevel, short decimalPlaces)
        {
            string sign = hemisphere ?? (degrees < 0 ? "-" : "");
            double abs = Math.Abs(degrees);
            string fmt = "0." + new string('0', Math.Max((short)0, decimalPlaces));
            if (decimalPlaces <= 0) fmt = "0";
            CultureInfo ci = CultureInfo.InvariantCulture;
            switch ((detailLevel ?? "d").ToLowerInvariant())
            {
                case "m":
                {
                    int d = (int)abs;
                    double m = Math.Round((abs - d) * 60, Math.Max((short)0, decimalPlaces));
                    if (m >= 60) { d++; m = 0; }
                    return sign + d + "° " + m.ToString(fmt, ci) + "'";
                }
                case "s":
                {
                    int d = (int)abs;
                    int m = (int)((abs - d) * 60);
                    double s = Math.Round(((abs - d) * 60 - m) * 60, Math.Max((short)0, decimalPlaces));
                    if (s >= 60) { m++; s = 0; }
                    if (m >= 60) { d++; m = 0; }
                    return sign + d + "° " + m + "' " + s.ToString(fmt, ci) + "\"";
                }
                default:
                    return sign + abs.ToString(fmt, ci) + "°";
            }
        }
    }
}
