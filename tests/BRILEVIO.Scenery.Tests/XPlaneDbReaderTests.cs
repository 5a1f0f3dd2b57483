/*
 * Tests XPlaneDbReader on a small X-Plane tree in which scenery_packs.ini lists a custom pack and
 * the global airports, each with an apt.dat. ReadSceneryIni turns the ini into the apt.dat paths,
 * and GetAllAirports merges the airports of those files by ICAO. The custom file redefines KSEA
 * with metadata rows, a displaced threshold, a helipad and two parking spots.
 */
using Acars.Models.SimObjects.Enums;
using BRILEVIO.Scenery.Sources;
using BRILEVIO.Utilities.GeoUtils;

namespace BRILEVIO.Scenery.Tests;

public class XPlaneDbReaderTests
{
    /// <summary>
    /// X01 has no icao_code row, and the test expects it under its faa_code, 0X1. W01 has only a
    /// 101 row, which is expected to give two water runway ends, 08 and 26.
    /// </summary>
    private const string GlobalAptDat = """
        I
        1100 Version - data cycle 2025.01

        1 433 0 0 KSEA Seattle Tacoma Intl (global)
        1302 icao_code KSEA
        100 45.72 1 0 0.25 1 2 1 16L 47.46380000 -122.30800000 0.00 0.00 2 0 0 0 34R 47.43160000 -122.30790000 0.00 0.00 2 0 0 0

        1 120 0 0 X01 Meadow Strip
        1302 faa_code 0X1
        100 18.00 3 0 0.25 0 0 0 09 47.00000000 -120.00000000 0.00 0.00 1 0 0 0 27 47.00000000 -119.99000000 0.00 0.00 1 0 0 0

        16 0 0 0 W01 Lake Harbor
        101 49 1 08 47.10000000 -121.00000000 26 47.10000000 -120.98000000

        99
        """;

    /// <summary>
    /// Its 1302 rows give city, country, codes and a datum. Its 16L end has 100.00 where the global
    /// copy has 0.00, which the test reads as a 100 m displaced threshold.
    /// </summary>
    private const string CustomAptDat = """
        A
        1100 Version

        1 432 0 0 KSEA Seattle Tacoma Intl
        1302 city Seattle
        1302 country United States
        1302 datum_lat 47.449888889
        1302 datum_lon -122.311777778
        1302 iata_code SEA
        1302 icao_code KSEA
        1302 transition_alt 18000
        1302 transition_level FL180
        100 45.72 1 0 0.25 1 2 1 16L 47.46380000 -122.30800000 100.00 0.00 2 0 0 0 34R 47.43160000 -122.30790000 0.00 0.00 2 0 0 0
        102 H1 47.44000000 -122.30000000 45.00 15.00 15.00 2 0 0 0.25 0
        1300 47.44500000 -122.30100000 90.00 gate jets|heavy A1
        1300 47.44600000 -122.30200000 180.00 tie_down props T1
        99
        """;

    private static TempFolder MakeXPlaneTree()
    {
        var root = new TempFolder();
        // The custom pack is listed before the *GLOBAL_AIRPORTS* entry, which stands for the
        // global apt.dat.
        root.Write("Custom Scenery/scenery_packs.ini",
            "I\n1000 Version\nSCENERY\n\nSCENERY_PACK Custom Scenery/KSEA Demo/\nSCENERY_PACK *GLOBAL_AIRPORTS*\n");
        root.Write("Custom Scenery/KSEA Demo/Earth nav data/apt.dat", CustomAptDat);
        root.Write("Global Scenery/Global Airports/Earth nav data/apt.dat", GlobalAptDat);
        return root;
    }

    [Fact]
    public void GetAllAirports_ReadsTheScenery()
    {
        using var root = MakeXPlaneTree();

        // The expected list has the global apt.dat first, as a full path, and the custom one last,
        // relative as it is written in the ini.
        Assert.Equal([Path.Combine(root.Path, "Global Scenery", "Global Airports", "Earth nav data", "apt.dat"),
                Path.Combine("Custom Scenery/KSEA Demo/", "Earth nav data", "apt.dat")],
            XPlaneDbReader.ReadSceneryIni(root.Path, true));

        var airports = new XPlaneDbReader { RootPath = root.Path }.GetAllAirports().ToDictionary(a => a.ICAO);

        // KSEA is in both files but appears only once among the three airports.
        Assert.Equal(["0X1", "KSEA", "W01"], airports.Keys.Order());

        // the custom pack is listed first in scenery_packs.ini, so its KSEA wins over the global one
        var ksea = airports["KSEA"];
        Assert.Equal(("Seattle Tacoma Intl", "SEA", "Seattle", "United States"), (ksea.Name, ksea.IATA, ksea.City, ksea.Country));
        // The datum_lat and datum_lon rows give the location, rather than a runway end.
        Assert.Equal(new LatLonPoint(47.449888889, -122.311777778), ksea.Location);
        Assert.Equal(18000, ksea.TransitionAltitude.Feet, 3);
        // transition_level FL180 becomes 18000 ft, the same as transition_alt.
        Assert.Equal(18000, ksea.TransitionLevel.Feet, 3);
        Assert.InRange(ksea.MagVar, 14, 16.5);

        Assert.Equal(["16L", "34R"], ksea.Runways.Select(r => r.RunwayID.ToString()));
        var (r16, r34) = (ksea.Runways[0], ksea.Runways[1]);
        Assert.Equal(new LatLonPoint(47.4638, -122.308), r16.StartLocation);
        // The 100.00 on the 16L end puts its threshold 100 m from its start. 34R has 0.00, so its
        // two points coincide.
        Assert.Equal(100, r16.StartLocation.DistanceFrom(r16.ThresholdLocation).Meters, 3);
        Assert.Equal(0, r34.StartLocation.DistanceFrom(r34.ThresholdLocation).Meters, 3);
        Assert.Equal(r16.StartLocation.BearingTo(r34.StartLocation), r16.HeadingTrue, 1);
        Assert.Equal(r16.HeadingTrue - r16.MagVar, r16.HeadingMagnetic, 6);
        Assert.InRange(r34.HeadingMagnetic, 340, 347);
        // The ends are 0.0322 degrees of latitude apart, about 3580 m. The tolerance is 0.5 %,
        // about 18 m.
        Assert.Equal(3580, r16.Length.Meters, 0.005 * 3580);
        Assert.Equal((45.72, Surface.Asphalt), (r16.Width.Meters, r16.Surface));

        // "gate jets|heavy" maps to Heavy and "tie_down props" to Ramp.
        Assert.Equal([("A1", GateType.Heavy), ("T1", GateType.Ramp)], ksea.Gates.Select(g => (g.Name, g.Type)));
        var helipad = Assert.Single(ksea.Helipads);
        Assert.Equal(("H1", HelipadType.H, 15.0, 45.0, Surface.Concrete), (helipad.Name, helipad.Type, helipad.Width.Meters, helipad.HeadingTrue, helipad.Surface));
        // The side of the helipad outline from corner 1 to corner 2 runs along its 45-degree
        // heading.
        Assert.Equal(45, helipad.Bounds[1].BearingTo(helipad.Bounds[2]), 0.5);

        Assert.Equal(("Meadow Strip", Surface.Grass), (airports["0X1"].Name, airports["0X1"].Runways[0].Surface));
        // Without a datum row, 0X1's location is its first runway end rather than the runway
        // midpoint.
        Assert.Equal(new LatLonPoint(47.0, -120.0), airports["0X1"].Location);

        var seaport = airports["W01"];
        Assert.Equal(["08", "26"], seaport.Runways.Select(r => r.RunwayID.ToString()));
        Assert.All(seaport.Runways, r => Assert.Equal(Surface.Water, r.Surface));
        // The two ends are 0.02 degrees of longitude apart at 47.1 N, which is expected to be
        // about 1514 m.
        Assert.Equal(1514, seaport.Runways[0].Length.Meters, 1.0);
    }
}
