/*
 * Exercises the latitude/longitude geometry types through xUnit: quadrilaterals, circles,
 * polygons, line segments, point distance and bearing, longitude wrap-around and text formatting.
 * Most tests build shapes from a centre or threshold point with OffsetByMetres. They then check
 * points just inside and just outside a boundary, so each assertion pins an edge down to within a
 * few metres.
 */
using System;
using Xunit;

namespace FSUIPC.Tests
{
    public class GeometryTests
    {
        /// <summary>
        /// Runs once per centre, so containment is checked near a northern latitude west of
        /// Greenwich and where both latitude and longitude change sign inside the shape.
        /// </summary>
        [Theory]
        [InlineData(51.5, -0.5)]   // north-west
        [InlineData(0.0, 0.0)]     // across the equator and the prime meridian
        public void QuadrilateralCircleAndPolygonContainPoints(double lat, double lon)
        {
            var centre = new FsLatLonPoint(lat, lon);
            // Bearing 0 is north and 90 east. North at 90 m is inside and 110 m outside, and east
            // at 45 m is inside while west at 55 m is outside. So the 200 and 100 arguments span
            // 200 m north–south and 100 m east–west, half-widths of 100 m and 50 m around the
            // centre.
            var quad = FsLatLonQuadrilateral.FromCenterMetres(centre, 200, 100);
            Assert.True(quad.ContainsPoint(centre));
            Assert.True(quad.ContainsPoint(centre.OffsetByMetres(0, 90)));
            Assert.False(quad.ContainsPoint(centre.OffsetByMetres(0, 110)));
            Assert.True(quad.ContainsPoint(centre.OffsetByMetres(90, 45)));
            Assert.False(quad.ContainsPoint(centre.OffsetByMetres(270, 55)));
            // NE and SE share the east edge, so their separation is the 200 m north–south length,
            // compared to zero decimal places.
            Assert.Equal(200, quad.NE.DistanceFromInMetres(quad.SE), 0);

            var circle = FsLatLonCircle.FromMetres(centre, 50);
            // A 0.1 m margin either side of the 50 m radius, on a bearing that is not a cardinal
            // direction, shows the boundary is a true distance rather than a box.
            Assert.True(circle.ContainsPoint(centre.OffsetByMetres(123, 49.9)));
            Assert.False(circle.ContainsPoint(centre.OffsetByMetres(123, 50.1)));

            // an L shape: the notch is outside although it is inside the bounding box
            var p = new Func<double, double, FsLatLonPoint>((n, e) => centre.OffsetByMetres(0, n).OffsetByMetres(90, e));
            // p(n, e) is the point n metres north and then e metres east of the centre. The
            // vertices trace an L that runs 1000 m along each axis, with each arm only 300 m wide.
            var polygon = new FsLatLonPolygon(new[] { p(0, 0), p(1000, 0), p(1000, 300), p(300, 300), p(300, 1000), p(0, 1000) });
            // (150, 800) lies in the east arm and (800, 150) in the north arm; (800, 800) is the
            // notch, and (-50, 500) is south of the bottom edge.
            Assert.True(polygon.ContainsPoint(p(150, 800)));
            Assert.True(polygon.ContainsPoint(p(800, 150)));
            Assert.False(polygon.ContainsPoint(p(800, 800)));
            Assert.False(polygon.ContainsPoint(p(-50, 500)));
        }

        [Fact]
        public void RunwayAndTaxiwayQuadrilateralsFollowTheirCentreLines()
        {
            var threshold = new FsLatLonPoint(51.4775, -0.485);
            // The checks show that 150 and 10000 are feet. A point 20 m to the side is inside and
            // one 25 m out is outside, consistent with a 75 ft (22.86 m) half-width. The far end
            // lies 10000 / 3.28084 ≈ 3048 m from the threshold along heading 45.
            var runway = FsLatLonQuadrilateral.ForRunway(threshold, 45, 150, 10000);
            var far = threshold.OffsetByMetres(45, 10000 / 3.28084);
            Assert.True(runway.ContainsPoint(threshold.OffsetByMetres(45, 1500)));
            Assert.True(runway.ContainsPoint(threshold.OffsetByMetres(45, 1500).OffsetByMetres(135, 20)));
            Assert.False(runway.ContainsPoint(threshold.OffsetByMetres(45, 1500).OffsetByMetres(135, 25)));
            // Points 10 m past the far end and 10 m behind the threshold (bearing 225, the
            // reciprocal) are both outside, so the area runs only from the threshold to the far
            // end.
            Assert.False(runway.ContainsPoint(far.OffsetByMetres(45, 10)));
            Assert.False(runway.ContainsPoint(threshold.OffsetByMetres(225, 10)));

            var start = new FsLatLonPoint(-12.0, -77.0);
            var end = start.OffsetByMetres(300, 400);
            // Bearing 30 is perpendicular to the 300 heading. With 9 m in and 11 m out, the edge
            // is 10 m from the centre line, so each 20 is a full width in metres at that end.
            var taxiway = FsLatLonQuadrilateral.ForTaxiway(start, 20, end, 20);
            var middle = start.OffsetByMetres(300, 200);
            Assert.True(taxiway.ContainsPoint(middle.OffsetByMetres(30, 9)));
            Assert.False(taxiway.ContainsPoint(middle.OffsetByMetres(30, 11)));
        }

        [Fact]
        public void LineSegmentsIntersectWhereTheyCross()
        {
            // Arguments are start latitude, start longitude, end latitude and end longitude, as
            // the crossing at longitude 0 near latitude 51 shows.
            var a = new FsLatLonLineSegment(51.0, -1.0, 51.0, 1.0);
            var b = new FsLatLonLineSegment(50.5, 0.0, 51.5, 0.0);
            FsLatLonPoint x = a.GetIntersection(b).Value;
            Assert.Equal(0.0, x.Longitude.DecimalDegrees, 6);
            Assert.Equal(51.0, x.Latitude.DecimalDegrees, 1);
            // This meridian segment runs only from 51.2 to 51.5, so latitude 51 lies beyond its
            // end and no intersection is returned.
            Assert.Null(a.GetIntersection(new FsLatLonLineSegment(51.2, 0.0, 51.5, 0.0)));
            Assert.True(a.ContainsPoint(new FsLatLonPoint(51.0, 0.5)));
            var diagonal = new FsLatLonLineSegment(0.0, 0.0, 1.0, 1.0);
            Assert.True(diagonal.ContainsPoint(new FsLatLonPoint(0.5, 0.5)));
            Assert.False(diagonal.ContainsPoint(new FsLatLonPoint(0.2, 0.8))); // inside its box, off the line
            var decimals = new FsLatLonLineSegment(51.000, 0.000, 51.010, 0.020);
            Assert.True(decimals.ContainsPoint(new FsLatLonPoint(51.005, 0.010))); // its midpoint, not exact in binary

            // a polygon's edges crossed by a line, and the nearest edge ahead of a point outside it
            var square = new FsLatLonPolygon(new[] { new FsLatLonPoint(0, 0), new FsLatLonPoint(1, 0), new FsLatLonPoint(1, 1), new FsLatLonPoint(0, 1) });
            // A line at latitude 0.5 from longitude -1 to 2 passes through the unit square's west
            // and east edges, giving two crossings.
            Assert.Equal(2, square.GetInstersection(new FsLatLonLineSegment(0.5, -1, 0.5, 2)).Length);
            // Heading east (90) from latitude 0.5, longitude -0.5 with a 200 km range, the first
            // edge reached is the west side at longitude 0. DistanceToMetres must match the
            // point-to-point distance to three decimals.
            FsPolygonIntersection hit = square.GetIntersectionFromPointMetres(new FsLatLonPoint(0.5, -0.5), 90, 200000);
            Assert.True(hit.Found);
            Assert.False(hit.InsidePolygon);
            Assert.Equal(0.0, hit.Point.Longitude.DecimalDegrees, 4);
            Assert.Equal(new FsLatLonPoint(0.5, -0.5).DistanceFromInMetres(hit.Point), hit.DistanceToMetres, 3);
            // From the square's centre heading north, the hit is reported as inside and lands on
            // the north edge at latitude 1.
            FsPolygonIntersection inside = square.GetIntersectionFromPointMetres(new FsLatLonPoint(0.5, 0.5), 0, 200000);
            Assert.True(inside.InsidePolygon);
            Assert.Equal(1.0, inside.Point.Latitude.DecimalDegrees, 4);
        }

        [Fact]
        public void PointsMeasureAndMoveOnTheSphere()
        {
            var london = new FsLatLonPoint(51.4775, -0.461941);
            var newYork = new FsLatLonPoint(40.6398, -73.7789);
            // The ranges allow ±15 km and ±1° around the expected great-circle values, so they
            // check the formulas rather than exact digits.
            Assert.InRange(london.DistanceFromInMetres(newYork) / 1000, 5530, 5560);
            Assert.InRange(london.BearingTo(newYork), 287, 289);
            // Feet are metres times 3.28084, compared to three decimals.
            Assert.Equal(london.DistanceFromInFeet(newYork), london.DistanceFromInMetres(newYork) * 3.28084, 3);

            FsLatLonPoint moved = london.OffsetByMetres(135, 10000);
            Assert.Equal(10000, london.DistanceFromInMetres(moved), 3);
            Assert.Equal(135, london.BearingTo(moved), 1);
            // A negative distance moves along the reciprocal, so the bearing from London becomes
            // 135 + 180 = 315.
            FsLatLonPoint back = london.OffsetByMetres(135, -10000);
            Assert.Equal(315, london.BearingTo(back), 1);

            // radials that meet, and ones that point away from each other
            var west = new FsLatLonPoint(0, -1);
            var east = new FsLatLonPoint(0, 1);
            // Radial 45 from (0, -1) and radial 315 from (0, 1) mirror each other about longitude
            // 0 and meet on it near latitude 1. With 135 from the east point, the radials diverge
            // and the result is null.
            FsLatLonPoint meet = west.IntersectRadial(45, east, 315).Value;
            Assert.Equal(0, meet.Longitude.DecimalDegrees, 6);
            Assert.InRange(meet.Latitude.DecimalDegrees, 0.99, 1.01);
            Assert.Null(west.IntersectRadial(45, east, 135));

            // longitudes wrap at the date line; spans scale with latitude
            Assert.Equal(-179.5, new FsLongitude(179.5).Add(new FsLongitudeSpan(1.0)).DecimalDegrees, 9);
            // At 60° a degree of longitude covers half the metres it covers at the equator (cos
            // 60° = 0.5), so 1000 m needs twice the degrees.
            Assert.Equal(2 * FsLongitudeSpan.FromMetres(1000, new FsLatitude(0)).DecimalDegrees, FsLongitudeSpan.FromMetres(1000, new FsLatitude(60)).DecimalDegrees, 9);
            // 3280.84 ft is 1000 m at 3.28084 ft per metre, so the two latitude spans match to
            // nine decimals.
            Assert.Equal(FsLatitudeSpan.FromMetres(1000).DecimalDegrees, FsLatitudeSpan.FromFeet(3280.84).DecimalDegrees, 9);
        }

        [Fact]
        public void TextForms()
        {
            var p = new FsLatLonPoint(-33.5, 151.25);
            // The default form is a hemisphere letter, whole degrees and minutes to two decimals,
            // so -33.5 becomes S33° 30.00'.
            Assert.Equal("S33° 30.00', E151° 15.00'", p.ToString());
            // Passing false gives signed decimal degrees, here to four places; passing true with
            // "s" gives hemisphere letters with degrees, minutes and seconds.
            Assert.Equal("-33.5000°, 151.2500°", p.ToString(false, "d", 4));
            Assert.Equal("S33° 30' 0.0\", E151° 15' 0.0\"", p.ToString(true, "s", 1));
            // The number is padded to two digits and the left designator appends L; with no
            // designator set, only the number is written.
            Assert.Equal("09L", new FsRunwayID { Number = 9, Designator = FSRunwayDesignator.left }.ToString());
            Assert.Equal("36", new FsRunwayID { Number = 36 }.ToString());
        }
    }
}
