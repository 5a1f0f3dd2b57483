/*
 * Builds Airport objects from the MakeRwys output files in RootDirectory. ReadScenery checks that
 * Runways.xml, R5.csv and G5.csv exist, then loads three lookups: runway widths keyed by ICAO plus
 * a runway code, gates by ICAO, and helipads by ICAO, with Helipads.csv optional. ReadAirports
 * then streams Runways.xml one trimmed line at a time. Airport-level tags go through
 * SetDetailByTag, tags inside an open Runway element fill that runway, and widths, gates and
 * helipads are attached when each closing ICAO tag arrives. The gate and helipad readers expect
 * all rows for one ICAO to be consecutive, because a code that comes back after another code makes
 * Dictionary.Add throw.
 */
using System.Diagnostics;
using System.Globalization;
using Acars.Models.SimClient.Enums;
using Acars.Models.SimClient.Extensions;
using Acars.Models.SimObjects;
using Acars.Models.SimObjects.Enums;
using Nuke.Common.IO;
using Serilog;
using BRILEVIO.Scenery.Errors;
using UnitsNet;
using BRILEVIO.Utilities.Extensions;
using BRILEVIO.Utilities.GeoUtils;

namespace BRILEVIO.Scenery.Sources;

/// <summary>
/// A scenery reader that reads scenery from Make MSFS Runways
/// </summary>
public class MakeRwysReader : ISceneryReader
{
    /// <summary>
    /// Used only to decide whether missing-file messages get the Community folder hint.
    /// </summary>
    public required SimType SimType
    {
        get;
        init;
    }

    /// <summary>
    /// Directory that must hold Runways.xml, R5.csv and G5.csv, and may hold Helipads.csv.
    /// </summary>
    public required AbsolutePath RootDirectory
    {
        get;
        init;
    }

    /// <summary>
    /// Files are checked in the order Runways.xml, R5.csv, G5.csv, so the first one missing is the
    /// one reported in the SceneryFileMissingException.
    /// </summary>
    protected override IEnumerable<Airport> ReadScenery()
    {
        var runwaysXmlPath = RootDirectory / "Runways.xml";
        var runwaysPath = RootDirectory / "R5.csv";
        var gatesPath = RootDirectory / "G5.csv";
        var helipadsPath = RootDirectory / "Helipads.csv";

        Dictionary<string, double> rwyDict;
        Dictionary<string, GatesCollection> fsGates;
        Dictionary<string, HelipadsCollection> fsHelipads;

        if (!File.Exists(runwaysXmlPath))
        {
            var exceptionString = $"{runwaysXmlPath} missing, re-run MakeRwys";
            // For flight simulator sim types the message also says where the files must be placed.
            if (SimType.IsFlightSimulator())
            {
                exceptionString += ". Please place the files in the Community folder";
            }
            throw new SceneryFileMissingException(exceptionString);
        }

        if (!File.Exists(runwaysPath))
        {
            var exceptionString = $"{runwaysPath} missing, re-run MakeRwys";
            if (SimType.IsFlightSimulator())
            {
                exceptionString += ". Please place the files in the Community folder";
            }
            throw new SceneryFileMissingException(exceptionString);
        }

        if (!File.Exists(gatesPath))
        {
            var exceptionString = $"{gatesPath} missing, re-run MakeRwys";
            if (SimType.IsFlightSimulator())
            {
                exceptionString += ". Please place the files in the Community folder";
            }
            throw new SceneryFileMissingException(exceptionString);
        }

        // The lookups are built before the XML pass because ReadAirports reads them as each
        // airport element closes.
        rwyDict = RunwayData(runwaysPath);
        fsGates = ReadGates(gatesPath);
        // A missing Helipads.csv is not an error; airports then simply get no helipads.
        fsHelipads = File.Exists(helipadsPath)
            ? ReadHelipads(helipadsPath)
            : new Dictionary<string, HelipadsCollection>();

        // Only the dictionary values are returned, so an ICAO code that appears twice in the XML
        // yields just the airport read last.
        return ReadAirports(runwaysXmlPath, rwyDict, fsGates, fsHelipads).Values;
    }

    /// <summary>
    /// Parses the XML without an XML parser, treating each line as one element. The tag name is the
    /// text between the first '&lt;' and '&gt;', and the value is the text between that '&gt;' and
    /// the next '&lt;'. The state kept across lines is whether an ICAO or Runway element is open,
    /// plus the current airport and runway.
    /// </summary>
    private static Dictionary<string, Airport> ReadAirports(AbsolutePath runwaysXmlPath,
        Dictionary<string, double> runwayData, Dictionary<string, GatesCollection> fsGates,
        Dictionary<string, HelipadsCollection> fsHelipads)
    {
        var airports = new Dictionary<string, Airport>();

        var timer = new Stopwatch();
        timer.Start();
        using var sr = new StreamReader(runwaysXmlPath);
        var recordingIcao = false;
        var recordingRunway = false;
        Airport? currentAirport = null;
        Runway? currentRunway = null;

        // These coordinates are declared outside the loop and never reset, so a runway without its
        // own Lat/Lon or FSStartLat/FSStartLon tags inherits the previous runway's values.
        var thresholdLat = 0.0;
        var thresholdLon = 0.0;
        Latitude fsLat = new();
        Longitude fsLon = new();
        var lightsInfo = new RunwayLightsInfo();

        while (!sr.EndOfStream)
        {
            var line = sr.ReadLine()?.Trim();

            if (line == null || line.Length <= 0)
            {
                continue;
            }

            var tagClosingBracketIndex = line.IndexOf('>');
            // For "<Len>9000</Len>" this gives "Len"; for an opening tag with attributes such as
            // "<ICAO id=\"EGLL\">" it gives the whole text "ICAO id=\"EGLL\"", which the
            // StartsWith checks below rely on.
            var tagName = line.Substring(1, tagClosingBracketIndex - 1);

            var tagValue = "";
            try
            {
                if (tagName.StartsWith("ICAO", StringComparison.Ordinal))
                {
                    // Offset 10 is just past "<ICAO id=\"", so "<ICAO id=\"EGLL\">" gives "EGLL",
                    // and a three-letter code takes the closing quote, which TrimEnd removes:
                    // "KSF\"" becomes "KSF".
                    tagValue = line.Substring(10, 4).TrimEnd('"');
                }
                else if (tagName.StartsWith("Runway", StringComparison.Ordinal))
                {
                    // Offset 12 is just past "<Runway id=\"", so "<Runway id=\"09L\">" gives
                    // "09L", and "<Runway id=\"09\">" gives "09\"", trimmed to "09".
                    tagValue = line.Substring(12, 3).TrimEnd('"');
                }
            }
            catch (Exception e)
            {
                // A line too short for these fixed offsets is logged and skipped.
                Log.Error(e, "Error parsing {Line}", line);
                continue;
            }

            // Searching from after the first '>' finds the closing tag; opening-only lines have no
            // second '<', so their value stays empty.
            var tagOpeningBracketIndex = line.IndexOf('<', tagClosingBracketIndex + 1);
            var nextValue = "";
            if (tagOpeningBracketIndex > 0)
            {
                nextValue = line.Substring(tagClosingBracketIndex + 1, tagOpeningBracketIndex - tagClosingBracketIndex - 1);
            }

            // Outside an airport, only an opening ICAO line matters and every other line is
            // ignored.
            if (!recordingIcao)
            {
                if (line.StartsWith("<ICAO", StringComparison.Ordinal))
                {
                    recordingIcao = true;
                    currentAirport = new Airport
                    {
                        ICAO = tagValue,
                        IATA = tagValue
                    };

                    // Indexer assignment, so a repeated code replaces the earlier airport instead
                    // of throwing.
                    airports[tagValue] = currentAirport;
                }
            }
            else if (line == "</ICAO>")
            {
                recordingIcao = false;
                if (currentAirport != null)
                {
                    // Rebuilds the R5.csv key as ICAO, underscore, two-digit number and one digit
                    // for the designator (C 0, L 1, R 2, Center 3, W 4). For example, runway 27R
                    // at EGLL becomes "EGLL_272", and 18C, which parsing stores as Center, becomes
                    // "EGLL_183".
                    foreach (var runway in currentAirport.Runways)
                    {
                        var rwyNum = runway.RunwayID.Number.ToString("00", CultureInfo.InvariantCulture);
                        switch (runway.RunwayID.Designator)
                        {
                            case RunwayDesignator.C:
                                rwyNum += "0";
                                break;
                            case RunwayDesignator.L:
                                rwyNum += "1";
                                break;
                            case RunwayDesignator.R:
                                rwyNum += "2";
                                break;
                            case RunwayDesignator.Center:
                                rwyNum += "3";
                                break;
                            case RunwayDesignator.W:
                                rwyNum += "4";
                                break;
                        }

                        var key = currentAirport.ICAO + "_" + rwyNum;
                        // Runways with no matching R5 entry keep their existing Width.
                        if (runwayData.TryGetValue(key, out var width))
                        {
                            runway.Width = Length.FromFeet(width);
                        }
                    }

                    if (fsGates.TryGetValue(currentAirport.ICAO, out var gatesColl))
                    {
                        // By the time the closing tag arrives, MagVar has been read from the
                        // airport's tags, so gates receive the final value.
                        foreach (var gate in gatesColl)
                        {
                            gate.ICAO = currentAirport.ICAO;
                            gate.MagVar = currentAirport.MagVar;
                        }

                        currentAirport.Gates = gatesColl;
                    }

                    if (fsHelipads.TryGetValue(currentAirport.ICAO, out var helipadsColl))
                    {
                        currentAirport.Helipads = helipadsColl;
                    }
                }
            }
            else if (line.StartsWith("<Runway", StringComparison.Ordinal))
            {
                recordingRunway = true;
                if (currentAirport == null)
                {
                    continue;
                }

                currentRunway = new Runway()
                {
                    MagVar = currentAirport.MagVar,
                    ICAO = currentAirport.ICAO
                };

                var runwayId = new RunwayId();
                try
                {
                    // The last character is taken as the designator and removed, so only digits
                    // are left to parse: "27R" becomes R and "27". A value without a letter suffix
                    // is left unchanged, and an empty value makes Last() throw, which is logged
                    // and the line skipped.
                    switch (tagValue.Last())
                    {
                        case 'C':
                        case 'c':
                            runwayId.Designator = RunwayDesignator.Center;
                            tagValue = tagValue[..^1];
                            break;
                        case 'L':
                        case 'l':
                            runwayId.Designator = RunwayDesignator.L;
                            tagValue = tagValue[..^1];
                            break;
                        case 'R':
                        case 'r':
                            runwayId.Designator = RunwayDesignator.R;
                            tagValue = tagValue[..^1];
                            break;
                        case 'W':
                        case 'w':
                            runwayId.Designator = RunwayDesignator.W;
                            tagValue = tagValue[..^1];
                            break;
                    }
                }
                catch (Exception e)
                {
                    Log.Error(e, "Error getting runway id from {icao}", tagValue);
                    continue;
                }

                currentRunway.ICAO = currentAirport.ICAO;
                // The remaining text must parse as a byte (0 to 255). The runway is added to the
                // airport here, before its child tags fill it in.
                runwayId.Number = byte.Parse(tagValue, CultureInfo.InvariantCulture);
                currentRunway.RunwayID = runwayId;
                currentAirport.Runways.Add(currentRunway);
            }
            else
            {
                // Inside an airport, lines that are neither ICAO nor Runway open or close tags go
                // to the open runway if there is one, and otherwise to the airport.
                if (recordingRunway)
                {
                    if (line == "</Runway>")
                    {
                        recordingRunway = false;
                        if (currentRunway == null)
                        {
                            continue;
                        }

                        // Coordinates arrive as separate tags, so both locations are assembled
                        // only once the runway closes.
                        currentRunway.StartLocation = new LatLonPoint(fsLat, fsLon);
                        currentRunway.ThresholdLocation = new LatLonPoint(thresholdLat, thresholdLon);

                        continue;
                    }
                    switch (tagName)
                    {
                        case "ClosedLanding":
                            if (currentRunway == null)
                            {
                                continue;
                            }

                            // Only the exact upper-case text "TRUE" marks the runway closed; any
                            // other value means open.
                            currentRunway.ClosedForLanding = nextValue == "TRUE";
                            break;
                        case "ClosedTakeoff":
                            if (currentRunway == null)
                            {
                                continue;
                            }

                            currentRunway.ClosedForTakeoff = nextValue == "TRUE";
                            break;
                        case "Def":
                            var enumString = nextValue;
                            // The hyphenated text is rewritten to the underscore name before
                            // parsing; any value that still fails to parse becomes NOT_CLASSIFIED.
                            if (enumString == "Oil-treated")
                            {
                                enumString = "Oil_treated";
                            }
                            if (currentRunway == null)
                            {
                                continue;
                            }

                            currentRunway.Surface = Enum.TryParse<Surface>(enumString, out var surfaceEnum)
                                ? surfaceEnum
                                : Surface.NOT_CLASSIFIED;
                            break;
                        case "FSStartLat":
                            fsLat = new Latitude(double.Parse(nextValue, CultureInfo.InvariantCulture));
                            break;
                        case "FSStartLon":
                            fsLon = new Longitude(double.Parse(nextValue, CultureInfo.InvariantCulture));
                            break;
                        case "Hdg":
                            if (currentRunway == null)
                            {
                                continue;
                            }

                            // Rounded to two decimals, so "89.6789" is stored as 89.68.
                            currentRunway.HeadingMagnetic = Math.Round(double.Parse(nextValue, CultureInfo.InvariantCulture), 2);
                            break;
                        case "Len":
                            if (currentRunway == null)
                            {
                                continue;
                            }

                            currentRunway.Length = Length.FromFeet(double.Parse(nextValue, CultureInfo.InvariantCulture));
                            break;
                        case "Lat":
                            thresholdLat = double.Parse(nextValue, CultureInfo.InvariantCulture);
                            break;
                        case "Lon":
                            thresholdLon = double.Parse(nextValue, CultureInfo.InvariantCulture);
                            break;
                        case "Strobes":
                            // Light details collect in one shared object across runways rather
                            // than in each runway.
                            lightsInfo.StrobeCount = int.Parse(nextValue, CultureInfo.InvariantCulture);
                            break;
                        case "ThresholdOffset":
                            if (currentRunway == null)
                            {
                                continue;
                            }

                            currentRunway.ThresholdOffset = Length.FromFeet(double.Parse(nextValue, CultureInfo.InvariantCulture));
                            break;
                        case "Touchdown":
                            lightsInfo.HasTouchdownLights = nextValue == "TRUE";
                            break;
                        // Unknown runway child tags are ignored.
                        default:
                            continue;
                    }
                    // Every runway child line stops here, so it never reaches the airport-level
                    // handler.
                    continue;
                }
                SetDetailByTag(tagName, currentAirport, nextValue);
            }
        }

        timer.Stop();
        Log.Debug("Read runways data in " + timer.Elapsed.HumanReadableTime());

        return airports;
    }

    /// <summary>
    /// Copies one airport-level tag value into the airport, ignoring a null airport and any unknown
    /// tag name. State and StateView both write State, so whichever comes later in the file wins.
    /// </summary>
    private static void SetDetailByTag(string tagName, Airport? airport, string tagValue)
    {
        if (airport == null)
        {
            return;
        }

        switch (tagName)
        {
            case "Altitude":
                airport.Altitude = Length.FromFeet(double.Parse(tagValue, CultureInfo.InvariantCulture));
                break;
            case "City":
                airport.City = tagValue;
                break;
            case "Country":
                airport.Country = tagValue;
                break;
            case "File":
                airport.SceneryFilePath = tagValue;
                break;
            case "ICAOName":
                airport.Name = tagValue;
                break;
            case "Latitude":
                // Numeric tags are parsed with the invariant culture, so a malformed value throws
                // out of ReadAirports.
                var icaoLat = double.Parse(tagValue, CultureInfo.InvariantCulture);
                airport.SetLatitude(icaoLat);
                break;
            case "Longitude":
                var icaoLon = double.Parse(tagValue, CultureInfo.InvariantCulture);
                airport.SetLongitude(icaoLon);
                break;
            case "MagVar":
                airport.MagVar = double.Parse(tagValue, CultureInfo.InvariantCulture);
                break;
            case "SceneryName":
                airport.SceneryName = tagValue;
                break;
            case "State":
            case "StateView":
                airport.State = tagValue;
                break;
        }
    }

    /// <summary>
    /// Builds a width lookup from R5.csv. Each key is column 0 (ICAO), an underscore, and
    /// characters 1 to 3 of column 1 (its first character is skipped), to match the key built in
    /// ReadAirports. The value is column 8, which ReadAirports treats as feet.
    /// </summary>
    private static Dictionary<string, double> RunwayData(AbsolutePath runwaysCsvPath)
    {
        var timer =new Stopwatch();
        timer.Start();

        var runwayDict = new Dictionary<string, double>();

        // FileShare.ReadWrite lets the file be read even while another handle has it open for
        // writing; SequentialScan hints at a single forward read.
        using var fileStream = new FileStream(runwaysCsvPath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite, bufferSize: 4096, FileOptions.SequentialScan);
        using var sr = new StreamReader(fileStream);
        while (!sr.EndOfStream)
        {
            try
            {
                var variables = sr.ReadLine()?.Split(',');
                if (variables == null || variables.Length == 0)
                {
                    continue;
                }

                // Rows with an empty first column are skipped.
                if (String.IsNullOrEmpty(variables[0]))
                {
                    continue;
                }

                var key = $"{variables[0]}_{variables[1].AsSpan(1, 3)}";
                var width = double.Parse(variables[8], CultureInfo.InvariantCulture);
                // Add throws on a duplicate key; like any parse error in the row, it is logged and
                // only that row is lost.
                runwayDict.Add(key, width);
            }
            catch (Exception e)
            {
                Log.Error(e, "Error reading {File}", runwaysCsvPath);
            }
        }

        timer.Stop();

        return runwayDict;
    }

    /// <summary>
    /// Groups G5.csv rows into one GatesCollection per ICAO. A new group starts whenever the code
    /// differs from the previous row's code, and "XXXX" is the starting value for that comparison.
    /// There is no try/catch here, so a malformed row throws out of ReadScenery.
    /// </summary>
    private static Dictionary<string, GatesCollection> ReadGates(AbsolutePath gatesPath)
    {
        var timer = new Stopwatch();
        timer.Start();

        using var fileStream = new FileStream(gatesPath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite, bufferSize: 4096, FileOptions.SequentialScan);

        var lastIcao = "XXXX";
        var fsGateData = new Dictionary<string, GatesCollection>();
        var currentGateList = new GatesCollection();
        using var sr = new StreamReader(fileStream);
        while (!sr.EndOfStream)
        {
            var variables = sr.ReadLine()?.Split(',');

            if (variables == null)
            {
                continue;
            }

            var gate = new Gate();
            var icao = variables[0];
            if (icao != lastIcao)
            {
                currentGateList = [];
                fsGateData.Add(icao, currentGateList);
                lastIcao = icao;
            }

            var type = variables[1];
            // "Park" is expanded, and a type longer than one character gets a space before the
            // number. ("Park","12") gives "Parking 12", ("G","5") gives "G5", and ("","7") gives
            // "7".
            if (type.Length > 0
                && type == "Park")
            {
                type = "Parking";
            }
            var typeNum = variables[2];
            gate.Name = (type.Length > 0 ? type + (type.Length > 1 ? " " : "") : "") + typeNum;
            var lat = double.Parse(variables[3], CultureInfo.InvariantCulture);
            var lon = double.Parse(variables[4], CultureInfo.InvariantCulture);
            gate.SetLocation(lat, lon);
            // The radius column is in metres, unlike the runway and helipad lengths, which are in
            // feet.
            gate.Radius = Length.FromMeters(double.Parse(variables[5], CultureInfo.InvariantCulture));
            gate.HeadingTrue = double.Parse(variables[6], CultureInfo.InvariantCulture);
            // Column 7 is cast directly to GateType with no range check.
            gate.Type = (GateType)int.Parse(variables[7], CultureInfo.InvariantCulture);
            currentGateList.Add(gate);
        }

        timer.Stop();
        return fsGateData;
    }

    /// <summary>
    /// Groups Helipads.csv rows per ICAO the same way ReadGates does. Helipads are named by their
    /// position within the airport ("00", "01", and so on), and the counter resets when the ICAO
    /// changes.
    /// </summary>
    private static Dictionary<string, HelipadsCollection> ReadHelipads(AbsolutePath helipadsCsvPath)
    {
        var timer = new Stopwatch();
        var fsHelipadData = new Dictionary<string, HelipadsCollection>();
        var currentHelipadList = new HelipadsCollection();
        using var fileStream = new FileStream(helipadsCsvPath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite, bufferSize: 4096, FileOptions.SequentialScan);
        timer.Start();
        var helipadNumber = 0;
        var lastIcao = "XXXX";
        using var sr = new StreamReader(fileStream);
        while (!sr.EndOfStream)
        {
            var variables = sr.ReadLine()?.Split(',');

            if (variables == null)
            {
                continue;
            }
            
            var helipad = new Helipad();
            var icao = variables[0];
            if (icao != lastIcao)
            {
                currentHelipadList = [];
                fsHelipadData.Add(icao, currentHelipadList);
                lastIcao = icao;
                helipadNumber = 0;
            }

            helipad.Name = helipadNumber.ToString("00", CultureInfo.InvariantCulture);
            var lat = double.Parse(variables[1], CultureInfo.InvariantCulture);
            var lon = double.Parse(variables[2], CultureInfo.InvariantCulture);
            helipad.SetLocation(lat, lon);
            helipad.AltitudeFeet = double.Parse(variables[3], CultureInfo.InvariantCulture);
            helipad.HeadingTrue = double.Parse(variables[4], CultureInfo.InvariantCulture);
            helipad.Length = Length.FromFeet(double.Parse(variables[5], CultureInfo.InvariantCulture));
            helipad.Width = Length.FromFeet(double.Parse(variables[6], CultureInfo.InvariantCulture));
            helipad.Surface = (Surface)int.Parse(variables[7], CultureInfo.InvariantCulture);

            var flags = int.Parse(variables[8], CultureInfo.InvariantCulture);

            // The low four bits hold the helipad type and bit 0x20 marks it closed. For example,
            // 35 (0x23) gives type 3, closed.
            helipad.Type = (HelipadType)(flags & 0x0F);
            helipad.Closed = (flags & 0x20) == 0x20;

            currentHelipadList.Add(helipad);
            helipadNumber += 1;
        }

        timer.Stop();
        return fsHelipadData;
    }
}
