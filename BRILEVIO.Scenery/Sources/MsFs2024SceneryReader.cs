/*
 * Finds the sim's UserCfg.opt among candidate install folders and reads its InstalledPackagesPath.
 * From that it builds an ordered list of content folders. ReadScenery walks every package that has
 * a layout.json, in that order, and reads airport records from the BGL files each package lists.
 * It merges airports by ICAO, so later packages extend or partly replace earlier ones, then
 * filters the result by longest runway. ReadScenery calls ConfigurePaths itself and clears the
 * shared airport dictionaries first, so each call starts fresh.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using Acars.Models.SimClient.Enums;
using Acars.Models.SimObjects;
using Acars.Models.SimObjects.Enums;
using Nuke.Common.IO;
using Serilog;
using System.Text.Json;
using BRILEVIO.Scenery.Errors;
using BRILEVIO.Scenery.Scenery.BglReader;
using BRILEVIO.Scenery.Scenery.BglReader.Records;
using BRILEVIO.Utilities;
using UnitsNet;
using Runway = Acars.Models.SimObjects.Runway;

namespace BRILEVIO.Scenery.Sources;

public class MsFs2024SceneryReader : MsFsSceneryReader
{
    protected SimType SimType = SimType.MsFs2024;

    /// <summary>
    /// Keyed by ICAO; the first package's Airport object for an ICAO stays here and later packages'
    /// data is merged into that same object.
    /// </summary>
    public ConcurrentDictionary<string, Airport> MsFsAirports { get; set; } = [];
    public LocalizedStrings LocalizedStrings { get; set; } = new();

    public List<string> InstallPaths { get; set; } = [];

    // ReSharper disable once StringLiteralTypo
    public List<string> ContentBasePaths { get; } = ["MSFSLayout", "Scenery80", "AC3DTo80"];

    /// <summary>
    /// Maps an ICAO, case-insensitively, to the AirportDelete of the most recent later package that
    /// redefined that airport with one.
    /// </summary>
    private Dictionary<string, AirportDelete> AddonAirports { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// In feet, compared with each airport's longest runway in ReadScenery.
    /// </summary>
    public int MinimumRunwaySize { get; set; } = 2000;

    public AbsolutePath UserCfgPath { get; set; } = null!;

    public AbsolutePath PackagesPath { get; set; } = null!;

    /// <summary>
    /// Set by ConfigurePaths, like the other path properties; empty until it runs.
    /// </summary>
    public List<AbsolutePath> ContentPaths { get; set; } = null!;

    public AbsolutePath CommunityFolderPath { get; set; } = null!;

    public override AbsolutePath LVarModulePath => CommunityFolderPath / "fsuipc-lvar-module";

    /// <summary>
    /// Official's store folders come first, sorted case-insensitively, then whichever base content
    /// folders exist; Community is always appended last, whether or not it exists.
    /// </summary>
    [MemberNotNull(nameof(CommunityFolderPath), nameof(PackagesPath), nameof(UserCfgPath))]
    public void ConfigurePaths()
    {
        UserCfgPath = FindUserOptPath();
        Log.Information($"Found UserOpt file in {UserCfgPath}");
        PackagesPath = (AbsolutePath)FindPackagesPath(UserCfgPath);
        CommunityFolderPath = PackagesPath / "Community";

        // Packages load in order: the stores of Official, the content base folders, then Community.
        var officialPath = PackagesPath / "Official";
        ContentPaths =
        [
            ..officialPath.DirectoryExists() ? Directory.GetDirectories(officialPath).Order(StringComparer.OrdinalIgnoreCase).Select(d => (AbsolutePath)d) : [],
            ..ContentBasePaths.Select(p => PackagesPath / p).Where(p => p.DirectoryExists()),
            CommunityFolderPath
        ];
    }

    /// <summary>
    /// Tries each distinct install path in list order and returns the first UserCfg.opt found;
    /// missing folders and files are only logged, and if none match the exception names every
    /// listed path.
    /// </summary>
    private AbsolutePath FindUserOptPath()
    {
        foreach (var installPath in InstallPaths.Distinct())
        {
            Log.Information("Checking {Path} for MSFS config", installPath);

            var userProfileFolder = (AbsolutePath)installPath;
            if (!userProfileFolder.DirectoryExists())
            {
                Log.Warning("Directory {Path} doesn't exist, skipping", installPath);

                continue;
            }

            var optPath = userProfileFolder / "UserCfg.opt";
            if (optPath.FileExists())
            {
                return optPath;
            }

            Log.Warning("File {Path} doesn't exist, skipping", optPath);
        }

        throw new SceneryFileMissingException($"UserCfg.opt missing in {string.Join(", ", InstallPaths)}");
    }

    /// <summary>
    /// FileShare.ReadWrite lets the file be read while another process holds it open for writing.
    /// The first line starting with InstalledPackagesPath, in any case, wins: its
    /// "InstalledPackagesPath " prefix and every double quote are removed, so InstalledPackagesPath
    /// "D:\Sim" gives D:\Sim.
    /// </summary>
    private static string FindPackagesPath(AbsolutePath userOptPath)
    {
        using var stream = File.Open(userOptPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        using var reader = new StreamReader(stream);

        if (reader == null)
        {
            throw new IOException("Could not read UserOpt.cfg");
        }

        while (true)
        {
            var line = reader.ReadLine();
            if (line == null)
            {
                break;
            }

            if (!line.StartsWith("InstalledPackagesPath", StringComparison.CurrentCultureIgnoreCase))
            {
                continue;
            }

            var path = (AbsolutePath)line.Replace("InstalledPackagesPath ", "").Replace("\"", "");
            Log.Information($"Found packages path in: {path}");

            return path;
        }

        throw new SceneryFileMissingException($"InstalledPackagesPath missing in {userOptPath}");
    }

    private bool IsExcluded(string dirName)
    {
        return false;
    }

    protected override IEnumerable<Airport> ReadScenery()
    {
        ConfigurePaths();
        MsFsAirports.Clear();
        AddonAirports.Clear();

        // Immediate subfolders of each existing content path, sorted within that path but keeping
        // the ContentPaths order between paths, so Community packages come last and win merges.
        var packages = ContentPaths.Where(p => p.DirectoryExists())
            .SelectMany(p => Directory.GetDirectories(p).Order(StringComparer.OrdinalIgnoreCase).Select(d => (AbsolutePath)d))
            .Where(d => !IsExcluded(d.Name) && (d / "layout.json").FileExists())
            .ToList();

        // The first package in load order with an en-US.locPak supplies localized names; if none
        // has one, LocalizedStrings keeps whatever it held before.
        var localizedPackage = packages.FirstOrDefault(d => (d / "en-US.locPak").FileExists());
        if (localizedPackage != null)
        {
            LocalizedStrings = new LocalizedStrings(localizedPackage);
        }

        // A later package's airport of the same ICAO is an add-on: its AirportDelete clears what earlier packages
        // defined, then its runways and parkings are added.
        foreach (var package in packages)
        {
            foreach (var (airport, delete) in ReadPackage(package))
            {
                // The first package to define an ICAO stores its airport as is; later packages
                // fall through to the merge below.
                if (MsFsAirports.TryAdd(airport.ICAO, airport))
                {
                    continue;
                }

                // Example: an earlier package gives an ICAO two runways; a later one with
                // DeleteRunways and two runways leaves two, without it four. DeleteTaxiways clears
                // gates. A later empty name keeps the old one, but location, altitude, variation
                // and scenery source always take the latest package's values.
                var existing = MsFsAirports[airport.ICAO];
                if (delete != null)
                {
                    AddonAirports[airport.ICAO] = delete;
                    if (delete.DeleteRunways)
                        existing.Runways.Clear();
                    if (delete.DeleteTaxiways)
                        existing.Gates.Clear();
                    if (delete.DeleteHelipads)
                        existing.Helipads.Clear();
                }

                existing.Runways.AddRange(airport.Runways);
                existing.Gates.AddRange(airport.Gates);
                existing.Name = string.IsNullOrEmpty(airport.Name) ? existing.Name : airport.Name;
                (existing.Location, existing.Altitude, existing.MagVar) = (airport.Location, airport.Altitude, airport.MagVar);
                (existing.SceneryName, existing.SceneryFilePath) = (airport.SceneryName, airport.SceneryFilePath);
            }
        }

        // Airports without runways are dropped; with MinimumRunwaySize 2000, one whose longest
        // runway is 1500 ft is dropped too.
        return MsFsAirports.Values
            .Where(a => a.Runways.Count > 0 && a.Runways.Max(r => r.Length.Feet) >= MinimumRunwaySize)
            .ToList();
    }

    /// <summary>
    /// The airports of the BGL files that a package's layout.json lists.
    /// </summary>
    private IEnumerable<(Airport Airport, AirportDelete? Delete)> ReadPackage(AbsolutePath package)
    {
        // A layout.json that fails to parse is logged and the package yields nothing; other
        // packages still load.
        MsFsLayout? layout;
        try
        {
            layout = JsonSerializer.Deserialize<MsFsLayout>(File.ReadAllText(package / "layout.json"), MsFsLayout.DeserializerOptions);
        }
        catch (JsonException e)
        {
            Log.Warning(e, "Could not read {Layout}", package / "layout.json");
            yield break;
        }

        foreach (var content in layout?.Content ?? [])
        {
            // Only .bgl entries of the layout carry airport records; other content is ignored.
            if (!content.Path.EndsWith(".bgl", StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            var bglPath = package / content.Path;
            // Records are collected before yielding because C# forbids yield return inside a try
            // block with a catch; records read before an IO or argument error are still yielded.
            var records = new List<AirportRecord>();
            try
            {
                using var bglFile = new BglFile(bglPath) { DelayRead = true };
                bglFile.Open();
                // Only Airport sections are read; each one's QMID nodes are loaded and then their
                // records are read from the open file.
                foreach (var section in bglFile.Sections.Where(s => s.BglType == BglSection.SectionType.Airport))
                {
                    section.ReadSectionQmids();
                    foreach (var sectionQmid in section.ChildNodes.Cast<SectionQmid>())
                    {
                        sectionQmid.ReadRecords(bglFile.FileReader);
                        records.AddRange(sectionQmid.ChildNodes.OfType<AirportRecord>());
                    }
                }
            }
            catch (Exception e) when (e is IOException or ArgumentException)
            {
                Log.Warning(e, "Could not read {Bgl}", bglPath);
            }

            foreach (var record in records)
            {
                // The delete marker is the record's first AirportDelete child, or null if it has
                // none.
                yield return (ToAirport(record, package.Name, bglPath), record.ChildNodes.OfType<AirportDelete>().FirstOrDefault());
            }
        }
    }

    private Airport ToAirport(AirportRecord record, string sceneryName, string bglPath)
    {
        var name = record.ChildNodes.OfType<AirportName>().FirstOrDefault()?.Name ?? "";
        // A TT: name is a lookup key after the three-character prefix; if the lookup gives
        // nothing, the raw TT: name is kept.
        if (name.StartsWith("TT:", StringComparison.Ordinal))
        {
            var localized = LocalizedStrings.GetStringValue(name[3..]);
            name = string.IsNullOrEmpty(localized) ? name : localized;
        }

        var airport = new Airport
        {
            ICAO = record.Icao,
            Name = name,
            Altitude = Length.FromMeters(record.Altitude),
            // BGL variation is west positive (BglNode.FormatMagneticVariation flips it for display); here east is positive.
            MagVar = -record.MagneticVariation,
            SceneryName = sceneryName,
            SceneryFilePath = bglPath
        };
        airport.SetLocation(record.Latitude, record.Longitude);

        foreach (var bglRunway in record.ChildNodes.OfType<AirportRunway>())
        {
            var center = new BRILEVIO.Utilities.GeoUtils.LatLonPoint(bglRunway.Latitude, bglRunway.Longitude);
            var length = Length.FromMeters(bglRunway.Length);
            // Each BGL runway becomes two ends: the primary uses the stored true heading, the
            // secondary the reciprocal, so 270 gives 90 and 300 gives 120.
            foreach (var (number, designator, heading, threshold) in new[]
                     {
                         (bglRunway.PrimaryNumber, bglRunway.PrimaryDesignator, (double)bglRunway.Heading, bglRunway.PrimaryThreshold),
                         (bglRunway.SecondaryNumber, bglRunway.SecondaryDesignator, (bglRunway.Heading + 180.0) % 360, bglRunway.SecondaryThreshold)
                     })
            {
                // HeadingMagnetic subtracts the east-positive variation and folds into 0 to below
                // 360: heading 10 with MagVar 15 gives -5, then 355. Designators above Water map
                // to None. StartLocation lies half the length behind the center, against this
                // end's heading.
                var runway = new Runway
                {
                    ICAO = airport.ICAO,
                    MagVar = airport.MagVar,
                    RunwayID = new RunwayId { Number = (byte)number, Designator = designator <= AirportRunway.RunwayDesignator.Water ? (RunwayDesignator)(int)designator : RunwayDesignator.None },
                    HeadingMagnetic = ((heading - airport.MagVar) % 360 + 360) % 360,
                    Length = length,
                    Width = Length.FromMeters(bglRunway.Width),
                    ThresholdOffset = threshold?.Length ?? Length.Zero,
                    // The surface is a material GUID that no table here names; water runways are known by their designator.
                    Surface = designator == AirportRunway.RunwayDesignator.Water ? Surface.Water : Surface.NOT_CLASSIFIED,
                    StartLocation = center.OffsetBy(heading + 180, length / 2)
                };
                // The threshold is measured from the start along the heading; with no threshold
                // record the offset is zero and it matches the start.
                runway.ThresholdLocation = runway.StartLocation.OffsetBy(heading, runway.ThresholdOffset);
                airport.Runways.Add(runway);
            }
        }

        // Parkings come from every taxiway-parkings child of the record; nested spots are
        // flattened into one gate list.
        foreach (var spot in record.ChildNodes.OfType<AirportTaxiWayParkings>().SelectMany(p => p.ChildNodes.OfType<AirportParkingSpot>()))
        {
            // The name is parking-name text, a space and the number, plus a space and the suffix
            // text unless the suffix is NONE; Trim drops stray edge spaces. Type is cast by
            // numeric value.
            var gate = new Gate
            {
                ICAO = airport.ICAO,
                MagVar = airport.MagVar,
                Name = $"{spot.ParkingName.ToStringFast()} {spot.Number}{(spot.Suffix == AirportParkingSpot.TaxiParkingSuffixSpecifier.NONE ? "" : " " + spot.Suffix.ToStringFast())}".Trim(),
                HeadingTrue = spot.Heading,
                Radius = Length.FromMeters(spot.Radius),
                Type = (GateType)(int)spot.ParkingType
            };
            gate.SetLocation(spot.Latitude, spot.Longitude);
            airport.Gates.Add(gate);
        }

        return airport;
    }
}
