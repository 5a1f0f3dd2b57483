using BRILEVIO.Scenery.Scenery.BglReader;
using BRILEVIO.Scenery.Scenery.BglReader.Records;

namespace BRILEVIO.Scenery.Tests;

public class BglFileTests
{
    [Fact]
    public void Open_ReadsSectionsSubSectionsAndAirportRecords()
    {
        using var folder = new TempFolder();
        var path = folder.Path / "airport.bgl";
        File.WriteAllBytes(path, BglBuilder.AirportFile(BglBuilder.Airport("KTST", 40.5, -75.25, 350f,
            BglBuilder.Name("Test Field"),
            BglBuilder.Runway(9, 27, 40.5, -75.25, 2500f, 45f, 90f),
            BglBuilder.Parkings((40.501, -75.251), (40.502, -75.252)))));

        using var bgl = new BglFile(path);
        bgl.Open();

        Assert.Equal(0x08051803u, bgl.Header.Signature2);
        Assert.Equal((2, 2, 1), (bgl.Header.QmidList.Single().Level, bgl.Header.QmidList.Single().U, bgl.Header.QmidList.Single().V));
        var section = Assert.Single(bgl.Sections);
        Assert.Equal(BglSection.SectionType.Airport, section.BglType);
        var qmid = Assert.IsType<SectionQmid>(Assert.Single(section.ChildNodes));
        var airport = Assert.IsType<AirportRecord>(Assert.Single(qmid.ChildNodes));

        Assert.Equal("KTST", airport.Icao);
        Assert.Equal(40.5, airport.Latitude, 5);
        Assert.Equal(-75.25, airport.Longitude, 5);
        Assert.Equal(30, airport.Altitude, 6);
        Assert.Equal(-10, airport.MagneticVariation, 6);

        Assert.Equal("Test Field", airport.ChildNodes.OfType<AirportName>().Single().Name);
        var runway = airport.ChildNodes.OfType<AirportRunway>().Single();
        Assert.Equal(("09L", "27R", 2500f, 45f, 90f), (runway.PrimaryName, runway.SecondaryName, runway.Length, runway.Width, runway.Heading));
        var spots = airport.ChildNodes.OfType<AirportTaxiWayParkings>().Single().ChildNodes.Cast<AirportParkingSpot>().ToList();
        Assert.Equal([1, 2], spots.Select(s => s.Number));
        Assert.All(spots, s => Assert.Equal((AirportParkingSpot.TaxiParkingNameSpecifier.GATE_A, AirportParkingSpot.TaxiParkingTypeSpecifier.GATE_MEDIUM, 20f),
            (s.ParkingName, s.ParkingType, s.Radius)));
        Assert.Equal(40.502, spots[1].Latitude, 5);
    }
}
