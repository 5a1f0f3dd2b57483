/*
 * Exercises the MSFS scenery readers on files laid out in a temporary folder.
 * MsFs2024SceneryReader finds UserCfg.opt in one of its InstallPaths and takes the packages folder
 * from its InstalledPackagesPath line. It then reads the airport BGL files of the Official and
 * Community packages, which are built with BglBuilder, and resolves TT: names through the
 * package's locPak. Further tests cover a missing UserCfg.opt, a UserCfg.opt held open, and
 * MakeRwysXmlReader.
 */
using Acars.Models.SimClient.Enums;
using BRILEVIO.Scenery.Errors;
using BRILEVIO.Scenery.Sources;

namespace BRILEVIO.Scenery.Tests;

public class MsFsReadersTests
{
    /// <summary>
    /// Lists one BGL file and one entry with no size or date, so a layout that mixes both kinds of
    /// entry must still be read.
    /// </summary>
    private const string Layout = """{"content": [{"path": "scenery/airports.bgl", "size": 1, "date": 1}, {"path": "ContentInfo/thumbnail.jpg"}]}""";

    [Fact]
    public void MsFs2024SceneryReader_ReadsAirportsOfTheInstalledPackages()
    {
        using var folder = new TempFolder();
        var packages = folder.Path / "Packages";
        // The packages path is quoted and comes on the second line, after a line the reader has to
        // pass over.
        folder.Write("LocalCache/UserCfg.opt", $"Version 1\nInstalledPackagesPath \"{packages}\"\n");
        folder.Write("Packages/Official/OneStore/fs-base-airports/layout.json", Layout);
        // The expected airport name "Alpha Field" for the TT:AIRPORT_KAAA name comes from this
        // file.
        folder.Write("Packages/Official/OneStore/fs-base-airports/en-US.locPak",
            """{"LocalisationPackage":{"Strings":{"AIRPORT_KAAA":"Alpha Field"}}}""");
        folder.Write("Packages/Official/OneStore/fs-base-airports/scenery/airports.bgl", BglBuilder.AirportFile(
            BglBuilder.Airport("KAAA", 40.0, -75.0, 350f, BglBuilder.Name("TT:AIRPORT_KAAA"),
                BglBuilder.Runway(9, 27, 40.0, -75.0, 3000f, 45f, 90f), BglBuilder.Parkings((40.001, -75.001), (40.002, -75.002))),
            BglBuilder.Airport("KBBB", 41.0, -76.0, 10f, BglBuilder.Name("Bravo"),
                BglBuilder.Runway(18, 36, 41.0, -76.0, 2500f, 30f, 180f), BglBuilder.Parkings((41.001, -76.001)))));
        // The Community addon redefines KBBB with a new name and a record that deletes its runways
        // and taxiways. The test expects it to replace the official KBBB.
        folder.Write("Packages/Community/addon-kbbb/layout.json", Layout);
        folder.Write("Packages/Community/addon-kbbb/scenery/airports.bgl", BglBuilder.AirportFile(
            BglBuilder.Airport("KBBB", 41.0, -76.0, 10f, BglBuilder.Name("Bravo Addon"), BglBuilder.DeleteRunwaysAndTaxiways())));

        // The first install path does not exist, so UserCfg.opt has to be found in the second.
        var reader = new MsFs2024SceneryReader { InstallPaths = [folder.Path / "Missing", folder.Path / "LocalCache"] };
        // Only KAAA is returned. KBBB, left without runways by the addon, stays in MsFsAirports
        // but is not in the result.
        var airport = Assert.Single(reader.GetAllAirports());

        Assert.Equal(packages / "Community", reader.CommunityFolderPath);
        // SceneryName is the name of the package folder that the BGL came from.
        Assert.Equal(("KAAA", "Alpha Field", "fs-base-airports"), (airport.ICAO, airport.Name, airport.SceneryName));
        Assert.Equal(40.0, airport.Location.Latitude, 5);
        // MagVar 10 is what makes the magnetic heading 80 for the 90-degree true runway below.
        Assert.Equal(10, airport.MagVar, 6);
        // The one BGL runway becomes two ends, 09L and 27R, each 3000 m long and 45 m wide, with
        // starts 3000 m apart.
        Assert.Equal(["09L", "27R"], airport.Runways.Select(r => r.RunwayID.ToString()));
        Assert.All(airport.Runways, r => Assert.Equal((3000, 45), (Math.Round(r.Length.Meters), r.Width.Meters)));
        Assert.Equal(90, airport.Runways[0].HeadingTrue, 4);
        Assert.Equal(80, airport.Runways[0].HeadingMagnetic, 4);
        Assert.Equal(3000, airport.Runways[0].StartLocation.DistanceFrom(airport.Runways[1].StartLocation).Meters, 1.0);
        Assert.Equal(["Gate A 1", "Gate A 2"], airport.Gates.Select(g => g.Name));
        Assert.Equal("Bravo Addon", reader.MsFsAirports["KBBB"].Name);
        Assert.Empty(reader.MsFsAirports["KBBB"].Runways);
    }

    [Fact]
    public void MsFs2024SceneryReader_MissingUserCfg_ReportsTheMissingFile()
    {
        using var folder = new TempFolder();

        var error = Assert.Throws<SceneryFileMissingException>(() => new MsFs2024SceneryReader { InstallPaths = [folder.Path] }.GetAllAirports());
        Assert.Contains("UserCfg.opt missing", error.Message);
    }

    [Fact]
    public void MsFs2024SceneryReader_UserCfgHeldOpenBySimulator_FindsThePackagesPath()
    {
        using var folder = new TempFolder();
        var userCfg = folder.Write("UserCfg.opt", $"InstalledPackagesPath \"{folder.Path / "Packages"}\"\n");
        // Opening the file for read and write with ReadWrite sharing imitates the simulator
        // holding it open. The reader must open it with sharing that allows this.
        using var simulator = new FileStream(userCfg, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);

        var reader = new MsFs2024SceneryReader { InstallPaths = [folder.Path] };
        // ConfigurePaths on its own sets PackagesPath; GetAllAirports is not called.
        reader.ConfigurePaths();

        Assert.Equal(folder.Path / "Packages", reader.PackagesPath);
    }

    [Fact]
    public void MakeRwysXmlReader_ReadsTheMakeRwysFiles()
    {
        using var folder = new TempFolder();
        MakeRwysReaderTests.WriteMakeRwysFiles(folder);

        // Reads the same airport as MakeRwysReader from these files: one runway and two gates.
        var airport = Assert.Single(new MakeRwysXmlReader { SimType = SimType.MsFs2024, RootDirectory = folder.Path }.GetAllAirports());

        Assert.Equal(("EGLL", 1, 2), (airport.ICAO, airport.Runways.Count, airport.Gates.Count));
        Assert.Equal(4, airport.Bounds.Count);
    }
}
