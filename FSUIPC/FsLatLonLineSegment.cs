using System;
using System.Linq;

namespace FSUIPC
{
    /// <summary>
    /// All tests below treat longitude as x and latitude as y, in plain decimal degrees on a flat
    /// plane.
    /// </summary>
    public class FsLatLonLineSegment
    {
        public FsLatLonPoint P1 { get; private set; }
        public FsLatLonPoint P2 { get; private set; }

        public FsLatLonLineSegment(FsLatLonPoint Point1, FsLatLonPoint Point2)
        {
            P1 = Point1;
            P2 = Point2;
        }
        public FsLatLonLineSegment(double Point1Lat, double Point1Lon, double Point2Lat, double Point2Lon)
        {
            P1 = new FsLatLonPoint(Point1Lat, Point1Lon);
            P2 = new FsLatLonPoint(Point2Lat, Point2Lon);
        }

        public bool ContainsPoint(FsLatLonPoint Point)
        {
            // Colinear up to the rounding of decimal-degree input (orientation needs an exact zero): the
            // orientation formula's value may be off zero by 1e-12 degrees times the segment's extent.
            double val = (Point.Latitude.DecimalDegrees - P1.Latitude.DecimalDegrees) * (P2.Longitude.DecimalDegrees - Point.Longitude.DecimalDegrees) -
                    (Point.Longitude.DecimalDegrees - P1.Longitude.DecimalDegrees) * (P2.Latitude.DecimalDegrees - Point.Latitude.DecimalDegrees);
            double extent = Math.Abs(P2.Latitude.DecimalDegrees - P1.Latitude.DecimalDegrees) + Math.Abs(P2.Longitude.DecimalDegrees - P1.Longitude.DecimalDegrees);
            return Math.Abs(val) <= 1e-12 * extent && onSegment(P1, Point, P2);
        }

        // From https://www.geeksforgeeks.org/check-if-two-given-line-segments-intersect/
        private bool onSegment(FsLatLonPoint p, FsLatLonPoint q, FsLatLonPoint r)
        {
            // Checks only that q lies within the rectangle spanned by p and r, edges included;
            // whether q is colinear is decided separately by orientation.
            if (q.Longitude.DecimalDegrees <= Math.Max(p.Longitude.DecimalDegrees, r.Longitude.DecimalDegrees) && q.Longitude.DecimalDegrees >= Math.Min(p.Longitude.DecimalDegrees, r.Longitude.DecimalDegrees) &&
                   q.Latitude.DecimalDegrees <= Math.Max(p.Latitude.DecimalDegrees, r.Latitude.DecimalDegrees) && q.Latitude.DecimalDegrees >= Math.Min(p.Latitude.DecimalDegrees, r.Latitude.DecimalDegrees))
                return true;

            return false;
        }

        // From https://www.geeksforgeeks.org/check-if-two-given-line-segments-intersect/
        // evaluate orientation of ordered triplet(p, q, r).Returned value
        // 0-> p, q and r are colinear,
        // 1-> Clockwise,
        // -1-> Counterclockwise
        // Clockwise or counterclockwise determined by sign of return value

        private double orientation(FsLatLonPoint p, FsLatLonPoint q, FsLatLonPoint r)
        {
            // See https://www.geeksforgeeks.org/orientation-3-ordered-points/ 
            // for details of below formula. 
            double val = (q.Latitude.DecimalDegrees - p.Latitude.DecimalDegrees) * (r.Longitude.DecimalDegrees - q.Longitude.DecimalDegrees) -
                    (q.Longitude.DecimalDegrees - p.Longitude.DecimalDegrees) * (r.Latitude.DecimalDegrees - q.Latitude.DecimalDegrees); 
            // The sign is collapsed to -1, 0 or 1 so Intersects can compare orientations with ==;
            // 0 needs an exact floating-point zero.
            if (val > 0)
            {
                val = 1;
            }
            else if (val < 0)
            {
                val = -1;
            }
            return val; // clock or counterclock wise
        }

        public FsLatLonPoint? GetIntersection(FsLatLonLineSegment Line)
        {
            if (Intersects(Line))
            {
                // Intersects only decides whether there is a crossing; the point returned comes
                // from the radials through P1 and Line.P1 along each segment's own bearing.
                double mybrg = P1.BearingTo(P2);
                double otherbrg = Line.P1.BearingTo(Line.P2);
                return P1.IntersectRadial(mybrg, Line.P1, otherbrg);
            }
            return null;
        }
        // From https://www.geeksforgeeks.org/check-if-two-given-line-segments-intersect/
        internal bool Intersects(FsLatLonLineSegment Line)
        {
            FsLatLonPoint p1 = P1;
            FsLatLonPoint q1 = P2;
            FsLatLonPoint p2 = Line.P1;
            FsLatLonPoint q2 = Line.P2;

            // Each value is -1, 0 or 1.
            double o1 = orientation(p1, q1, p2);
            double o2 = orientation(p1, q1, q2);
            double o3 = orientation(p2, q2, p1);
            double o4 = orientation(p2, q2, q1);

            // General case: the ends of each segment lie on opposite sides of the other segment.
            if (o1 != o2 && o3 != o4)
            {
                return true;
            }

            // Special Cases
            // p1, q1 and p2 are colinear and p2 lies on segment p1q1
            if (o1 == 0 && onSegment(p1, p2, q1)) return true;

            // p1, q1 and q2 are colinear and q2 lies on segment p1q1
            if (o2 == 0 && onSegment(p1, q2, q1)) return true;

            // p2, q2 and p1 are colinear and p1 lies on segment p2q2
            if (o3 == 0 && onSegment(p2, p1, q2)) return true;

            // p2, q2 and q1 are colinear and q1 lies on segment p2q2
            if (o4 == 0 && onSegment(p2, q1, q2)) return true;

            return false; // Doesn't fall in any of the above cases
        }
    }
}
