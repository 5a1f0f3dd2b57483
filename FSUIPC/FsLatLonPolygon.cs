/*
 * Models a closed lat/lon polygon and answers point-in-polygon, ray-crossing and segment-crossing
 * queries. The constructor closes the ring into edges and builds a bounding box, and each query
 * tests that box first to skip the edge scan. Inside/outside is decided by counting edge crossings
 * of a heading-0 ray sized to the box diagonal. Crossing points come from
 * FsLatLonLineSegment.GetIntersection, and the two structs return them to the caller.
 */
using System.Collections.Generic;
using System.Linq;

namespace FSUIPC
{
    public class FsLatLonPolygon
    {
        public FsLatLonQuadrilateral Bounds { get; private set; }
        public FsLatLonPoint[] Points { get; private set; }
        public FsLatLonLineSegment[] LineSegments { get; private set; }

        public FsLatLonPolygon(FsLatLonPoint[] Points)
        {
            // The caller's array is kept by reference, so later changes to its elements show in
            // Points but not in LineSegments or Bounds, which are built once here.
            this.Points = Points;

            double minX = double.MaxValue;
            double maxX = double.MinValue;
            double minY = double.MaxValue;
            double maxY = double.MinValue;

            // There is one edge per point because the last point links back to the first: points
            // A, B, C give edges A-B, B-C and C-A.
            LineSegments = new FsLatLonLineSegment[Points.Length];

            for (var i = 0; i < this.Points.Length; i++)
            {
                var p = this.Points[i];
                if (p.Latitude.DecimalDegrees < minY)
                {
                    minY = p.Latitude.DecimalDegrees;
                }

                if (p.Latitude.DecimalDegrees > maxY)
                {
                    maxY = p.Latitude.DecimalDegrees;
                }

                if (p.Longitude.DecimalDegrees < minX)
                {
                    minX = p.Longitude.DecimalDegrees;
                }

                if (p.Longitude.DecimalDegrees > maxX)
                {
                    maxX = p.Longitude.DecimalDegrees;
                }

                // Linesegments
                var next = (i == this.Points.Length - 1) ? 0 : i + 1;
                LineSegments[i] = new FsLatLonLineSegment(this.Points[i], this.Points[next]);
            }

            // Corners are passed as (latitude, longitude) pairs built from the extremes; the
            // queries use its NE and SW corners for the ray length.
            Bounds = new FsLatLonQuadrilateral(
                new FsLatLonPoint(minY, minX),
                new FsLatLonPoint(maxY, minX),
                new FsLatLonPoint(minY, maxX),
                new FsLatLonPoint(maxY, maxX));
        }

        public bool ContainsPoint(FsLatLonPoint Point)
        {
            if (Bounds.ContainsPoint(Point))
            {
                // The box diagonal is at least the box height, so the heading-0 ray from any point
                // in the box reaches its far edge.
                var range = Bounds.NE.DistanceFromInMetres(Bounds.SW);
                var ray = new FsLatLonLineSegment(Point, Point.OffsetByMetres(0, range));

                // Even-odd rule: an odd number of crossed edges means inside. Intersects counts
                // end points, so an edge counts only when one end lies east of the ray and the
                // other not: a ray through a vertex then counts it once where the ring crosses it.
                return (getIntersectingPolyLineLineSegments(ray).Count(l => (l.P1.Longitude.DecimalDegrees > Point.Longitude.DecimalDegrees) != (l.P2.Longitude.DecimalDegrees > Point.Longitude.DecimalDegrees)) % 2 == 1);
            }
            return false;
        }

        /// <summary>
        /// Counts how many of the four Bounds edges the segment touches; callers only compare the
        /// result with zero to learn whether a segment starting outside the box reaches it.
        /// </summary>
        private int boundsIntersectCount(FsLatLonLineSegment ray)
        {
            int intersectCount = 0;
            var segments = Bounds.LineSegments;
            if (segments[0].Intersects(ray)) intersectCount++;
            if (segments[1].Intersects(ray)) intersectCount++;
            if (segments[2].Intersects(ray)) intersectCount++;
            if (segments[3].Intersects(ray)) intersectCount++;
            return intersectCount;
        }

        /// <summary>
        /// Edges come back in LineSegments order; because Intersects also reports touching end
        /// points, a ray through a vertex returns both edges that meet there.
        /// </summary>
        private FsLatLonLineSegment[] getIntersectingPolyLineLineSegments(FsLatLonLineSegment ray)
        {
            List<FsLatLonLineSegment> intersecting = new List<FsLatLonLineSegment>();
            for (int i = 0; i < LineSegments.Length; i++)
            {
                var line = LineSegments[i];
                if (line.Intersects(ray))
                {
                    intersecting.Add(line);
                }
            }
            return intersecting.ToArray();
        }

        public FsPolygonIntersection GetIntersectionFromPointFeet(FsLatLonPoint Point, double HeadingTrue, double RangeFeet)
        {
            return GetIntersectionFromPointMetres(Point, HeadingTrue, RangeFeet / Geo.FeetPerMetre);
        }
        public FsPolygonIntersection GetIntersectionFromPointNauticalMiles(FsLatLonPoint Point, double HeadingTrue, double RangeNauticalMiles)
        {
            // Multiplies by 1852.001, the factor DistanceToNauticalMiles divides by, so a range of
            // 2 becomes 3704.002 m.
            return GetIntersectionFromPointMetres(Point, HeadingTrue, RangeNauticalMiles * 1852.001d);
        }

        public FsPolygonIntersection GetIntersectionFromPointMetres(FsLatLonPoint Point, double HeadingTrue, double RangeMetres)
        {
            // These defaults reach the caller when nothing is found: Found false, distance NaN, a
            // default Point, and a segment with default end points rather than null.
            bool definitlyContainsPoint = false;
            double distanceToM = double.NaN;
            bool found = false;
            FsLatLonPoint intersectionPoint = default(FsLatLonPoint);
            FsLatLonLineSegment intersectLine = new FsLatLonLineSegment(default(FsLatLonPoint), default(FsLatLonPoint));

            // The bounds result is kept so the outside branch below can skip its own box test.
            var definitlyInBounds = Bounds.ContainsPoint(Point);
            if (definitlyInBounds)
            {
                var range = Bounds.NE.DistanceFromInMetres(Bounds.SW);
                var ray = new FsLatLonLineSegment(Point, Point.OffsetByMetres(0, range));

                definitlyContainsPoint = (getIntersectingPolyLineLineSegments(ray).Count(l => (l.P1.Longitude.DecimalDegrees > Point.Longitude.DecimalDegrees) != (l.P2.Longitude.DecimalDegrees > Point.Longitude.DecimalDegrees)) % 2 == 1);
            }

            // inside the shape: take the farthest intersection along the ray
            if (definitlyContainsPoint)
            {
                // The search ray ends at RangeMetres, so crossings beyond it are ignored; from
                // inside, the farthest crossing wins, e.g. crossings at 200 m and 900 m give 900
                // m.
                var ray = new FsLatLonLineSegment(Point, Point.OffsetByMetres(HeadingTrue, RangeMetres));
                var segments = getIntersectingPolyLineLineSegments(ray);
                if (segments.Length > 0)
                {
                    // If edges touch the ray but no crossing point is computed, the distance stays
                    // double.MinValue while Found stays false.
                    distanceToM = double.MinValue;
                    foreach (var segment in segments)
                    {
                        var crossing = segment.GetIntersection(ray);
                        if (crossing != null)
                        {
                            var crossingDistance = crossing.Value.DistanceFromInMetres(Point);
                            if (crossingDistance > distanceToM)
                            {
                                distanceToM = crossingDistance;
                                intersectionPoint = crossing.Value;
                                intersectLine = segment;
                                found = true;
                            }
                        }
                    }                    
                }
            }
            // outside the shape: take the closest intersection along the ray
            else
            {
                var ray = new FsLatLonLineSegment(Point, Point.OffsetByMetres(HeadingTrue, RangeMetres));
                // A point outside the box needs the edge scan only if its ray crosses a box edge.
                if (definitlyInBounds || boundsIntersectCount(ray) > 0)
                {
                    var segments = getIntersectingPolyLineLineSegments(ray);
                    if (segments.Length > 0)
                {
                    // The nearest crossing wins here, e.g. 200 m over 900 m; if no crossing point
                    // is computed, the distance stays double.MaxValue.
                    distanceToM = double.MaxValue;
                    foreach (var segment in segments)
                    {
                        var crossing = segment.GetIntersection(ray);
                        if (crossing != null)
                        {
                                var crossingDistance = crossing.Value.DistanceFromInMetres(Point);
                            if (crossingDistance < distanceToM)
                            {
                                distanceToM = crossingDistance;
                                intersectionPoint = crossing.Value;
                                intersectLine = segment;
                                    found = true;
                            }
                        }
                    }
                }
            }
            }

            return new FsPolygonIntersection(found, definitlyContainsPoint, distanceToM, intersectionPoint, intersectLine);
        }

        /// <summary>
        /// Returns each computed crossing of the segment with the polygon's edges, in edge order
        /// rather than by distance; an empty array means none.
        /// </summary>
        public FsLineSegmentIntersection[] GetInstersection(FsLatLonLineSegment Line)
        {
            var rt = new FsLineSegmentIntersection[0];
            var intersects = false;

            // The edge scan runs only if an end lies in the box or the segment crosses a box edge;
            // the tests short-circuit in that order.
            if (Bounds.ContainsPoint(Line.P1))
            {
                intersects = true;
            }
            else if (Bounds.ContainsPoint(Line.P2))
            {
                intersects = true;
            }
            else if (boundsIntersectCount(Line) > 0)
            {
                intersects = true;
            }

            if (intersects)
            {
                var segments = getIntersectingPolyLineLineSegments(Line);
                
                var res = new List<FsLineSegmentIntersection>();
                if (segments.Length > 0)
                {
                    
                    foreach (var segment in segments)
                    {
                        // Edges whose crossing point comes back null are dropped, so the result
                        // can be shorter than segments.
                        var crossing = segment.GetIntersection(Line);
                        if (crossing != null)
                        {
                            res.Add(new FsLineSegmentIntersection(segment, crossing.Value));
                        }
                    }
                    rt = res.ToArray();
                }
            }
            return rt;
        }
    }

    public struct FsLineSegmentIntersection
    {
        public FsLatLonLineSegment LineSegment { get; private set; }
        public FsLatLonPoint Point { get; private set; }

        internal FsLineSegmentIntersection(FsLatLonLineSegment Line, FsLatLonPoint Point)
        {
            LineSegment = Line;
            this.Point = Point;
        }
    }

    /// <summary>
    /// Only the metre distance is stored; the feet and nautical-mile properties convert it on each
    /// read.
    /// </summary>
    public struct FsPolygonIntersection
    {
        public bool Found { get; private set; }
        /// <summary>
        /// Indicates if the point is within the polygon. If it is, the DistanceTo, LineSegment and Point are for the farthest intersection along the ray.
        /// </summary>
        public bool InsidePolygon { get; private set; }
        public double DistanceToMetres { get; private set; }
        public double DistanceToFeet { get { return DistanceToMetres * Geo.FeetPerMetre; } }
        public double DistanceToNauticalMiles { get { return DistanceToMetres / 1852.001d; } }
        public FsLatLonPoint Point { get; private set; }
        public FsLatLonLineSegment LineSegment { get; private set; }

        internal FsPolygonIntersection(bool Found, bool Inside, double DistanceMetres, FsLatLonPoint Point, FsLatLonLineSegment LineSegment)
        {
            this.Found = Found;
            InsidePolygon = Inside;
            this.DistanceToMetres = DistanceMetres;
            this.Point = Point;
            this.LineSegment = LineSegment;
        }
    }
}
