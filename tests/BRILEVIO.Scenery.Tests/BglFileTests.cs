/*
 * Builds small BGL files with BglBuilder in a TempFolder and checks what BglFile.Open reads back:
 * the header and its QMID list, the sections and sub-sections, and the airport, summary and vector
 * records beneath them. Nodes form a tree through ChildNodes, section then sub-section then
 * record, and each test walks down it to the node it checks. Data the builder has no helper for,
 * such as fuel flags, towers and runway starts, is patched in by byte offset or written as raw
 * records.
 */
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
        // The builder writes 30000 as altitude and it reads back as 30, so the stored value is in
        // thousandths.
        Assert.Equal(30, airport.Altitude, 6);
        // A variation of 350 degrees in the file reads as -10, so values above 180 wrap to
        // negative.
        Assert.Equal(-10, airport.MagneticVariation, 6);

        Assert.Equal("Test Field", airport.ChildNodes.OfType<AirportName>().Single().Name);
        var runway = airport.ChildNodes.OfType<AirportRunway>().Single();
        // Numbers 9 and 27 with designator bytes 1 and 2 come out as "09L" and "27R": numbers are
        // padded to two digits and each designator byte picks the letter.
        Assert.Equal(("09L", "27R", 2500f, 45f, 90f), (runway.PrimaryName, runway.SecondaryName, runway.Length, runway.Width, runway.Heading));
        var spots = airport.ChildNodes.OfType<AirportTaxiWayParkings>().Single().ChildNodes.Cast<AirportParkingSpot>().ToList();
        // Spot numbers come from the upper bits of the second spot byte, where the builder puts i
        // + 1, so they read 1 and 2.
        Assert.Equal([1, 2], spots.Select(s => s.Number));
        Assert.All(spots, s => Assert.Equal((AirportParkingSpot.TaxiParkingNameSpecifier.GATE_A, AirportParkingSpot.TaxiParkingTypeSpecifier.GATE_MEDIUM, 20f),
            (s.ParkingName, s.ParkingType, s.Radius)));
        Assert.Equal(40.502, spots[1].Latitude, 5);
    }

    [Fact]
    public void Open_ReadsFuelTowerAndRunwayStartOfAnAirport()
    {
        using var folder = new TempFolder();
        var path = folder.Path / "airport.bgl";
        var record = BglBuilder.Airport("KTST", 40.5, -75.25, 347.5f,
            // tower: not the default one, override size bits 0b10 (Medium)
            BglBuilder.Record(0x66, [0, 0, 0x04, 0, .. new byte[24]]),
            // start of runway 9L, 5 m below sea level
            BglBuilder.Record(0x11, [9, 0x11, .. new byte[8], .. BitConverter.GetBytes(-5000), .. BitConverter.GetBytes(90f)]));
        // fuel bytes: avgas types listed, Octane 100 available
        record[48] = 0x30;
        // These indexes count the six-byte record header, so they land in the four zero bytes that
        // follow the ICAO fields in the airport body.
        record[51] = 0x40;
        File.WriteAllBytes(path, BglBuilder.AirportFile(record));

        using var bgl = new BglFile(path);
        bgl.Open();

        var airport = (AirportRecord)bgl.Sections.Single().ChildNodes.Single().ChildNodes.Single();
        Assert.Equal((true, false), (airport.HasAvGas, airport.HasJetFuel));
        Assert.Equal(["Octane 100 : Yes"], airport.Fuel);
        // A variation of 347.5 degrees reads as -12.5, and FormatMagneticVariation prints it as
        // "12.5" without a sign.
        Assert.Equal("12.5", BglNode.FormatMagneticVariation(airport.MagneticVariation));
        var tower = airport.ChildNodes.OfType<AirportTower>().Single();
        Assert.Equal((false, AirportTower.OverrideSizeEnum.Medium), (tower.IsDefaultTower, tower.OverrideSize));
        var start = airport.ChildNodes.OfType<AirportRwyStart>().Single();
        // The altitude of -5000 in the record reads as -5.0, again in thousandths.
        Assert.Equal(("09L", -5.0), (start.DisplayLabel, start.Altitude));
    }

    [Fact]
    public void Open_ReadsFuelAvailabilityOfAirportSummaries()
    {
        using var folder = new TempFolder();
        var path = folder.Path / "summary.bgl";
        // Octane 100 on prior request, Jet available, JetA1 unknown, MOGAS not available
        var fuel = (2u << 4) | (3u << 12) | (1u << 16);
        File.WriteAllBytes(path, BglBuilder.SectionFile(0x2C, BglBuilder.Record(0x2C, [.. new byte[34], .. BitConverter.GetBytes(fuel)])));

        using var bgl = new BglFile(path);
        bgl.Open();

        var summary = (AirportSummary)bgl.Sections.Single().ChildNodes.Single().ChildNodes.Single();
        Assert.Equal(new Dictionary<string, AirportSummary.FuelAvailabilityEnum>
        {
            ["Octane 100"] = AirportSummary.FuelAvailabilityEnum.PriorRequest,
            ["Jet"] = AirportSummary.FuelAvailabilityEnum.Yes,
            ["JetA1"] = AirportSummary.FuelAvailabilityEnum.Unknown
        }, summary.FuelAvailability);
    }

    [Fact]
    public void Open_ReadsFreewayAttributesOfVectorShapes()
    {
        using var folder = new TempFolder();
        var path = folder.Path / "vectors.bgl";
        var road = Guid.NewGuid();
        // freeway attribute: 2 lanes, traffic from, the road segment's own GUID
        byte[] freeway = [.. new Guid("{54B91ED8-BC02-41B7-8C3B-2B8449FF85EC}").ToByteArray(), .. BitConverter.GetBytes(18), 2, (byte)'F', .. road.ToByteArray()];
        File.WriteAllBytes(path, BglBuilder.SectionFile(0x65, BglBuilder.Vectors(freeway, BglBuilder.Shape())));

        using var bgl = new BglFile(path);
        bgl.Open();

        var shape = bgl.Sections.Single().ChildNodes.Single().ChildNodes.Single().ChildNodes.OfType<VectorShape>().Single();
        Assert.Equal(VectorShape.VectorTypeEnum.Freeways, shape.VectorType);
        Assert.Equal(("2", "From", $"{{{road.ToString().ToUpperInvariant()}}}"),
            (shape.AttributeFields["NbLanes"], shape.AttributeFields["Traffic Direction"], shape.AttributeFields["Guid"]));
    }

    [Fact]
    public void Open_DecodesCompressedPolylinesWhoseHeaderSkipsBits()
    {
        using var folder = new TempFolder();
        var path = folder.Path / "vectors.bgl";
        // header bits 1 and a skip of 23 bits (2 bytes and 7 bits), twice: with the input ending there,
        // and with three bytes more, of which the last refills the bits
        var shape = BglBuilder.Shape([0x01, 0x70], [0x01, 0x70, 0, 0, 0]);
        File.WriteAllBytes(path, BglBuilder.SectionFile(0x65, BglBuilder.Vectors(new byte[20], shape)));

        using var bgl = new BglFile(path);
        // Open runs on a worker task so a read loop that never ends fails the test after ten
        // seconds instead of hanging the run.
        Assert.True(Task.Run(bgl.Open).Wait(TimeSpan.FromSeconds(10)), "reading the polylines does not end");

        var polylines = bgl.Sections.Single().ChildNodes.Single().ChildNodes.Single().ChildNodes.OfType<VectorShape>().Single()
            .ChildNodes.Cast<VectorPolyLine>().ToList();
        Assert.Equal(2, polylines.Count);
        Assert.All(polylines, p =>
        {
            Assert.Equal(3, p.Points.Count);
            // Both polylines must keep equal steps between consecutive points, as the fixed step
            // of (0x10, 0x20) written by the builder gives.
            Assert.Equal(p.Points[1].LongitudeDeg - p.Points[0].LongitudeDeg, p.Points[2].LongitudeDeg - p.Points[1].LongitudeDeg, 9);
            Assert.Equal(p.Points[1].LatitudeDeg - p.Points[0].LatitudeDeg, p.Points[2].LatitudeDeg - p.Points[1].LatitudeDeg, 9);
        });
    }
}
