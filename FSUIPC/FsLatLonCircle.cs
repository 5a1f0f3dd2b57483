/*
 * Models a circle on the lat/lon grid as a centre point and a radius stored only in feet. The
 * metre and nautical-mile factories and properties convert to or from that one stored value, and
 * ContainsPoint compares a point's distance from the centre with it.
 */
namespace FSUIPC
{
    public struct FsLatLonCircle
    {
        FsLatLonPoint centre;
        double radiusFeet;

        public FsLatLonPoint Centre { get { return centre; } internal set { centre = value; } }
        public double RadiusMetres { get { return radiusFeet / Geo.FeetPerMetre; } }
        public double RadiusFeet { get { return radiusFeet; } internal set { radiusFeet = value; } }
        public double RadiusNauticalMiles { get { return radiusFeet / 6076.12d; } }

        public static FsLatLonCircle FromFeet(FsLatLonPoint Centre, double RadiusInFeet)
        {
            return new FsLatLonCircle() { centre = Centre, radiusFeet = RadiusInFeet };
        }
        public static FsLatLonCircle FromMetres(FsLatLonPoint Centre, double RadiusInMetres)
        {
            return FromFeet(Centre, RadiusInMetres * Geo.FeetPerMetre);
        }
        public static FsLatLonCircle FromNauticalMiles(FsLatLonPoint Centre, double RadiusInNauticalMiles)
        {
            return FromFeet(Centre, RadiusInNauticalMiles * 6076.12d);
        }

        /// <summary>
        /// Unlike FromFeet, this constructor takes nautical miles, so a radius of 1 becomes
        /// radiusFeet 6076.12.
        /// </summary>
        public FsLatLonCircle(FsLatLonPoint Centre, double RadiusInNauticalMiles)
        {
            centre = Centre;
            radiusFeet = RadiusInNauticalMiles * 6076.12d;
        }

        /// <summary>
        /// Points exactly on the rim count as inside because of &lt;=; a default circle with radius
        /// 0 contains only points at zero distance.
        /// </summary>
        public bool ContainsPoint(FsLatLonPoint Point)
        {
            return (Point.DistanceFromInFeet(centre) <= radiusFeet);
        }
    }
}
