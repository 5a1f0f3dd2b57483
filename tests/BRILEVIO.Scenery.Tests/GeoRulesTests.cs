/*
 * Checks the geodesy helpers on LatLonPoint, the MagVar model and the bounds built for runways,
 * gates and airports. Expected values are worked spherical numbers, such as about 111195 m per
 * degree of latitude, so the helpers are checked against each other as well as against fixed
 * results.
 */
using Acars.Models.SimObjects;
using BRILEVIO.Utilities;
using BRILEVIO.Utilities.GeoUtils;
using UnitsNet;

namespace BRILEVIO.Scenery.Tests;

public class GeoRulesTests
{
    [Fact]
    public void BearingDistanceAndOffset_AgreeOnTheSphere()
    {
        var origin = new LatLonPoint(0, 0);
        Assert.Equal(90, origin.BearingTo(new LatLonPoint(0, 1)), 9);
        Assert.Equal(180, origin.BearingTo(new LatLonPoint(-1, 0)), 9);
        Assert.Equal(111195, origin.DistanceFrom(new LatLonPoint(1, 0)).Meters, 0);

        var start = new LatLonPoint(51.47, -0.45);
        // Offsetting and then measuring must round-trip: 10 km at 135 degrees gives back 10000 m
        // and the same bearing.
        var end = start.OffsetBy(135, Length.FromKilometers(10));
        Assert.Equal(10000, start.DistanceFrom(end).Meters, 6);
        Assert.Equal(135, start.BearingTo(end), 6);
        // Going 111195 m east from 179.5 crosses the antimeridian, and the longitude wraps to
        // -179.5 instead of 180.5.
        Assert.Equal(-179.5, new LatLonPoint(0, 179.5).OffsetBy(90, Length.FromMeters(111195)).Longitude, 3);
    }

    [Theory]
    [InlineData(51.4706, -0.4619, 0, 26001, 0.97)]
    [InlineData(40.6398, -73.7789, 0, 26001, -12.58)]
    [InlineData(-33.9461, 151.1772, 0, 26001, 12.83)]
    [InlineData(61.17, -150.0, 10, 27182, 13.72)]
    public void SGMagVar_GivesTheWorldMagneticModelDeclination(double lat, double lon, double altKm, long yyDdd, double expected)
    {
        var field = new double[6];
        // Besides returning the declination, SGMagVar fills the field array; the atan2 of entries
        // 4 and 3 must give the same angle.
        Assert.Equal(expected, new MagVar().SGMagVar(lat, lon, altKm, yyDdd, 12, field), 0.02);
        Assert.Equal(expected, Math.Atan2(field[4], field[3]) * 180 / Math.PI, 0.02);
    }

    [Fact]
    public void HeadingTrue_AddsTheMagneticVariation()
    {
        // HeadingTrue is HeadingMagnetic plus MagVar kept within 0 to 360: 355 + 10 = 365 gives 5,
        // and 5 - 15 = -10 gives 350.
        Assert.Equal(5, new Runway { HeadingMagnetic = 355, MagVar = 10 }.HeadingTrue, 9);
        Assert.Equal(350, new Runway { HeadingMagnetic = 5, MagVar = -15 }.HeadingTrue, 9);
    }

    [Fact]
    public void CreateBounds_CoversRunwaysGatesAndPadding()
    {
        var runway = new Runway { ThresholdLocation = new LatLonPoint(10, 20), HeadingMagnetic = 90, Width = Length.FromMeters(60), Length = Length.FromMeters(3000) };
        runway.CreateBounds();
        // The first corner lies half the 60 m width, 30 m, from the threshold at bearing 0, square
        // to the runway heading of 90.
        Assert.Equal(30, runway.ThresholdLocation.DistanceFrom(runway.Bounds[0]).Meters, 3);
        Assert.Equal(0, runway.ThresholdLocation.BearingTo(runway.Bounds[0]), 3);
        // The far corner is about 3000.15 m away, the hypotenuse of the 3000 m length and the 30 m
        // half width.
        Assert.Equal(3000.15, runway.ThresholdLocation.DistanceFrom(runway.Bounds[2]).Meters, 1);

        var gate = new Gate { Location = new LatLonPoint(9.99, 20), Radius = Length.FromMeters(50) };
        gate.CreateBounds();
        Assert.All(gate.Bounds, p => Assert.Equal(50, gate.Location.DistanceFrom(p).Meters, 6));

        var airport = new Airport { Location = new LatLonPoint(10, 20.01), Runways = [runway], Gates = [gate] };
        airport.CreateBounds();
        var (north, east, south, west) = (airport.Bounds[0].Latitude, airport.Bounds[1].Longitude, airport.Bounds[2].Latitude, airport.Bounds[3].Longitude);
        // The airport box reaches 200 m beyond the runway and gate bounds: north is the 30 m half
        // width plus 200, giving 230 m from the threshold, and south is the 50 m gate radius plus
        // 200, giving 250 m from the gate.
        Assert.Equal(230, new LatLonPoint(10, 20).DistanceFrom(new LatLonPoint(north, 20)).Meters, 1);
        Assert.Equal(250, gate.Location.DistanceFrom(new LatLonPoint(south, 20)).Meters, 1);
        Assert.True(west < 20 && east > runway.Bounds[2].Longitude);
        Assert.Equal(200, new LatLonPoint(north, runway.Bounds[2].Longitude).DistanceFrom(new LatLonPoint(north, east)).Meters, 1);
    }
}
