/*
 * Tests MakeRwysReader on a minimal set of MakeRwys output files. Runways.xml supplies the airport
 * and its runway ends, R5.csv adds runway widths, G5.csv the parking spots and Helipads.csv the
 * helipads. WriteMakeRwysFiles builds that folder and is shared with MsFsReadersTests. The first
 * test checks how the four files merge into one airport with bounds. The second removes G5.csv and
 * expects a SceneryFileMissingException that names the file.
 */
using Acars.Models.SimClient.Enums;
using Acars.Models.SimObjects.Enums;
using BRILEVIO.Scenery.Errors;
using BRILEVIO.Scenery.Sources;
using BRILEVIO.Utilities.GeoUtils;

namespace BRILEVIO.Scenery.Tests;

public class MakeRwysReaderTests
{
    /// <summary>
    /// One airport with one runway. MagVar 1.0 is what turns the 269.70 Hdg into a true heading of
    /// 270.7 below. ClosedTakeoff TRUE with ClosedLanding FALSE checks that the two flags are not
    /// swapped.
    /// </summary>
    public const string RunwaysXml = """
        <?xml version="1.0" encoding="UTF-8"?>
        <data>
        <ICAO id="EGLL">
        <ICAOName>Heathrow</ICAOName>
        <Country>United Kingdom</Country>
        <State>England</State>
        <City>London</City>
        <File>Scenery\EGLL.bgl</File>
        <SceneryName>Default</SceneryName>
        <Longitude>-0.461941</Longitude>
        <Latitude>51.477500</Latitude>
        <Altitude>83.00</Altitude>
        <MagVar>1.0</MagVar>
        <Runway id="27L">
        <Len>12799</Len>
        <Hdg>269.70</Hdg>
        <Def>Asphalt</Def>
        <Lat>51.464900</Lat>
        <Lon>-0.434200</Lon>
        <FSStartLat>51.464950</FSStartLat>
        <FSStartLon>-0.432500</FSStartLon>
        <ClosedLanding>FALSE</ClosedLanding>
        <ClosedTakeoff>TRUE</ClosedTakeoff>
        </Runway>
        </ICAO>
        </data>
        """;

    public static void WriteMakeRwysFiles(TempFolder folder)
    {
        folder.Write("Runways.xml", RunwaysXml);
        // The test expects 164, the ninth field, as the runway width, because Runways.xml has no
        // width element.
        folder.Write("R5.csv", "EGLL,0271,51.4649,-0.4342,83,269.7,12799,0,164,0\n");
        // One Gate row and one Park row. The test expects the names "Gate 101" and "Parking 5",
        // and a 30 m radius for the first.
        folder.Write("G5.csv", "EGLL,Gate,101,51.4710,-0.4500,30,90.0,9\nEGLL,Park,5,51.4720,-0.4510,15,180.0,1\n");
        // The two helipads differ in their last columns, and only the second is expected to be
        // read as closed.
        folder.Write("Helipads.csv", "EGLL,51.4730,-0.4520,83,45.0,60,60,4,1\nEGLL,51.4740,-0.4530,83,0.0,50,50,0,33\n");
    }

    [Fact]
    public void GetAllAirports_ReadsAirportsRunwaysGatesAndHelipads()
    {
        using var folder = new TempFolder();
        WriteMakeRwysFiles(folder);

        var airports = new MakeRwysReader { SimType = SimType.Prepar3d, RootDirectory = folder.Path }.GetAllAirports().ToList();

        var airport = Assert.Single(airports);
        Assert.Equal(("EGLL", "Heathrow", "England", "London"), (airport.ICAO, airport.Name, airport.State, airport.City));
        Assert.Equal(new LatLonPoint(51.4775, -0.461941), airport.Location);
        Assert.Equal(83, airport.Altitude.Feet, 3);

        var runway = Assert.Single(airport.Runways);
        Assert.Equal("27L", runway.RunwayID.ToString());
        Assert.Equal(164, runway.Width.Feet, 3);
        Assert.Equal(12799, runway.Length.Feet, 3);
        // Hdg 269.70 plus MagVar 1.0 gives 270.70 true.
        Assert.Equal(270.7, runway.HeadingTrue, 6);
        Assert.Equal(Surface.Asphalt, runway.Surface);
        Assert.True(runway.ClosedForTakeoff);
        Assert.False(runway.ClosedForLanding);
        // The start comes from FSStartLat/FSStartLon and the threshold from the runway's Lat/Lon.
        Assert.Equal(new LatLonPoint(51.46495, -0.4325), runway.StartLocation);
        Assert.Equal(new LatLonPoint(51.4649, -0.4342), runway.ThresholdLocation);

        Assert.Equal(["Gate 101", "Parking 5"], airport.Gates.Select(g => g.Name));
        Assert.Equal(GateType.Jets, airport.Gates[0].Type);
        Assert.Equal(30, airport.Gates[0].Radius.Meters, 6);
        Assert.All(airport.Gates, g => Assert.Equal(("EGLL", 1.0), (g.ICAO, g.MagVar)));

        Assert.Equal(2, airport.Helipads.Count);
        Assert.Equal((HelipadType.H, Surface.Asphalt, false), (airport.Helipads[0].Type, airport.Helipads[0].Surface, airport.Helipads[0].Closed));
        Assert.True(airport.Helipads[1].Closed);

        // A runway outline has four corners, a gate outline twelve points and the airport bounds
        // four corners.
        Assert.Equal(4, runway.Bounds.Count);
        Assert.Equal(12, airport.Gates[0].Bounds.Count);
        Assert.Equal(4, airport.Bounds.Count);
        // The bounds reach past the northernmost helipad at 51.4740, and east of the runway start
        // at -0.4325, which is the easternmost point in the files.
        Assert.True(airport.Bounds[0].Latitude > airport.Helipads[1].Location.Latitude);
        Assert.True(airport.Bounds[1].Longitude > runway.StartLocation.Longitude);
    }

    [Fact]
    public void GetAllAirports_MissingGatesFile_ThrowsSceneryFileMissing()
    {
        using var folder = new TempFolder();
        WriteMakeRwysFiles(folder);
        File.Delete(folder.Path / "G5.csv");

        // MsFs2020 is used here, and the message is expected to point the user at the Community
        // folder.
        var reader = new MakeRwysReader { SimType = SimType.MsFs2020, RootDirectory = folder.Path };

        var error = Assert.Throws<SceneryFileMissingException>(() => reader.GetAllAirports());
        Assert.Contains("G5.csv missing", error.Message);
        Assert.Contains("Community folder", error.Message);
    }
}
