/*
 * Reads X-Plane apt.dat scenery into Airport objects keyed by an ICAO-style code. ReadScenery gets
 * an ordered list of apt.dat paths from scenery_packs.ini through ReadSceneryIni, then passes each
 * file that exists to ReadXPlaneDatFile. That method walks the file line by line. At each airport
 * or seaport header it builds an Airport and hands the same LineReader to ReadAirportRecord, which
 * consumes the record's rows and sends them to the Parse methods through the regexes in Rows.
 * FinalAirportProcessing then settles the key, location and magnetic variation, and the airport
 * goes into the shared Airports dictionary, where a later record with the same key replaces an
 * earlier one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acars.Models.SimObjects;
using Acars.Models.SimObjects.Enums;
using Nuke.Common.IO;
using Serilog;
using UnitsNet;
using UnitsNet.Units;
using BRILEVIO.Scenery.Scenery;
using BRILEVIO.Utilities;
using BRILEVIO.Utilities.GeoUtils;

namespace BRILEVIO.Scenery.Sources;

public partial class XPlaneDbReader : ISceneryReader
{
    #region Regex Groups (Compiled)

    /// <summary>
    /// Matches the payload of a row-1 land airport header after the row code: the elevation, two
    /// single-digit fields that are not captured, an identifier of three or more word characters,
    /// and the rest of the line as the name. The name still carries its leading whitespace until
    /// the caller trims it.
    /// </summary>
    [GeneratedRegex(@"^(?<alt>[\-\d\.]+)\s+(\d)\s+(\d)\s+(?<id>\w{3,})(?<name>.*)",
        RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace, "en-US")]
    private static partial Regex LandAirportRegex();

    /// <summary>
    /// Splits a row-1302 metadata payload into a key word (group 1) and everything after it (group
    /// 2); ParseAirportMetadata trims both.
    /// </summary>
    [GeneratedRegex(@"^(\w+)\s+(.*)", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace, "en-US")]
    private static partial Regex AirportMetadataRegex();

    /// <summary>
    /// Matches a row-102 payload: name, latitude, longitude, true heading, length, width and
    /// surface code, followed by any remaining fields, which are ignored.
    /// </summary>
    [GeneratedRegex(@"^(?<title>[a-zA-Z0-9]+)\s+(?<lat>[\-\d\.]+)\s+(?<lon>[\-\d\.]+)\s+(?<heading>[\-\d\.]+)\s+(?<length>[\-\d\.]+)\s+(?<width>[\-\d\.]+)\s+(?<surface>[\-\d\.]+)\s+(.*)",
        RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace, "en-US")]
    private static partial Regex HelipadRegex();

    /// <summary>
    /// Matches a row-100 payload that describes both ends of a land runway. Only the width, the
    /// surface code and, for each end, the number, letter suffix, latitude, longitude and threshold
    /// displacement are captured. The fields between them must be present and numeric but are
    /// discarded. An end written "09L" gives r1num "09" and r1l "L".
    /// </summary>
    [GeneratedRegex(
        @"^(?<width>[0-9\.]+)\s+(?<surface>\d+)\s+\d+\s+[\d\.]+\s+\d+\s+\d+\s+\d+\s+(?<r1num>[\d]+)(?<r1l>[a-zA-Z]*)\s+(?<r1lat>[\-\d\.]+)\s+(?<r1lon>[\-\d\.]+)\s+(?<r1thresh>[\-\d\.]+)\s+[\d\.]+\s+[\d]+\s+[\d]+\s+[\d]+\s+[\d]+\s+(?<r2num>[\d]+)(?<r2l>[a-zA-Z]*)\s+(?<r2lat>[\-\d\.]+)\s+(?<r2lon>[\-\d\.]+)\s+(?<r2thresh>[\-\d\.]+)\s+[\-\d\.]+\s+[\d]+\s+[\d]+\s+[\d]+\s+[\d]+\s*",
        RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace, "en-US")]
    private static partial Regex RunwayRegex();

    /// <summary>
    /// Matches a row-1300 payload: latitude, longitude, heading, a location type word, a
    /// pipe-separated category list such as heavy|jets, and the remaining text as the name.
    /// </summary>
    [GeneratedRegex(
        @"^(?<lat>[\-\d\.]+)\s+(?<lon>[\-\d\.]+)\s+(?<heading>[\-\d\.]+)\s+(?<type>\w+)\s+(?<types>[\w|]+)\s+(?<name>.*)",
        RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace, "en-US")]
    private static partial Regex StartupLocationRegex();

    /// <summary>
    /// Not used on whole rows. ParseAirportMetadata applies it to transition_alt and
    /// transition_level values, splitting each into a letter prefix (group 1), a number (group 2)
    /// and a trailing word (group 3). For "FL180" the groups are "FL", "180" and empty; for "6000"
    /// the prefix is empty.
    /// </summary>
    [GeneratedRegex(@"^([a-zA-Z`\s]*)([\-\d\.]*)\s*(\w*)",
        RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace, "en-US")]
    private static partial Regex TransitionRegex();

    /// <summary>
    /// Matches a row-16 seaport header with numbered groups only: group 1 is the elevation, group 4
    /// an identifier of three or four word characters, and group 5 the remaining name text.
    /// </summary>
    [GeneratedRegex(@"^([\-\d\.]+)\s+(\d)\s+(\d)\s+(\w{3,4})(.*)", RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace, "en-US")]
    private static partial Regex SeaportRegex();

/// <summary>
/// Matches a row-101 payload for both ends of a water runway: a width, a buoy field, then the
/// number, letter suffix, latitude and longitude of each end. Unlike RunwayRegex it has no
/// threshold displacement, and the width group may match empty text.
/// </summary>
[GeneratedRegex(@"^(?<width>[0-9\.]*)\s+(?<buoy>\d+)\s+(?<r1num>[\d]+)(?<r1l>[a-zA-Z]*)\s+(?<r1lat>[\-\d\.]+)\s+(?<r1lon>[\-\d\.]+)\s+(?<r2num>[\d]+)(?<r2l>[a-zA-Z]*)\s+(?<r2lat>[\-\d\.]+)\s+(?<r2lon>[\-\d\.]+)\s*",
        RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace, "en-US")]
    private static partial Regex WaterRunwayRegex();

    /// <summary>
    /// Maps each row kind to its compiled regex, so every parser looks up its pattern by XPlaneRow.
    /// The Transition entry serves metadata values rather than whole rows.
    /// </summary>
    private static readonly Dictionary<XPlaneRow, Regex> Rows = new()
    {
        { XPlaneRow.LandAirport, LandAirportRegex() },
        { XPlaneRow.Seaport, SeaportRegex() },
        { XPlaneRow.Helipad, HelipadRegex() },
        { XPlaneRow.AirportMetadata, AirportMetadataRegex() },
        { XPlaneRow.Runway, RunwayRegex() },
        { XPlaneRow.WaterRunway, WaterRunwayRegex() },
        { XPlaneRow.StartupLocation, StartupLocationRegex() },
        { XPlaneRow.Transition, TransitionRegex() }
    };

    #endregion

    /// <summary>
    /// Separators for ParseLine, which splits a row into its numeric code and the rest of the line.
    /// </summary>
    private static readonly char[] Delimiters = [' ', '\t'];

    /// <summary>
    /// Simulator root folder. ReadScenery reads Custom Scenery/scenery_packs.ini under it and
    /// resolves relative pack paths against it, so it must be set before ReadScenery runs.
    /// </summary>
    public required AbsolutePath RootPath { get; init; }

    /// <summary>
    /// Airports gathered from every file read, keyed by the code that FinalAirportProcessing
    /// chooses. Nothing here clears it, so later reads add to or replace earlier entries.
    /// </summary>
    private readonly ConcurrentDictionary<string, Airport> Airports = new();

    public IEnumerable<Airport> GetAirports()
    {
        return Airports.Values;
    }

    protected override IEnumerable<Airport> ReadScenery()
    {
        // Passing true makes ReadSceneryIni look for the ini file under RootPath/Custom Scenery.
        // It returns apt.dat paths in reversed pack order.
        var xPlaneRows = ReadSceneryIni(RootPath, true);

        if (xPlaneRows.Count == 0)
        {
            // With no packs (a bad header or no SCENERY_PACK lines), nothing is parsed and
            // whatever earlier reads left in Airports is returned.
            return new List<Airport>(Airports.Values);
        }

        // Packs are read in turn, lowest priority first, so a higher pack's airport replaces a lower one's.
        foreach (var file in xPlaneRows)
        {
            // Pack entries may be absolute or relative. Relative ones are joined to RootPath, not
            // to the Custom Scenery folder. The global airports entry is already absolute, because
            // ReadSceneryIni builds it from basePath.
            AbsolutePath fullFilename = Path.IsPathRooted(file) ? file : RootPath / file;

            // Packs without an Earth nav data/apt.dat file are skipped without logging.
            if (!File.Exists(fullFilename))
            {
                continue;
            }

            Log.Debug($"Parsing {file}");

            // Errors are caught per file, so one unreadable apt.dat is logged and the remaining
            // packs are still read. Airports already added from the failing file stay in the
            // dictionary.
            try
            {
                ReadXPlaneDatFile(fullFilename);
            }
            catch (Exception e)
            {
                Log.Error(e, $"Error parsing {fullFilename}");
            }
        }

        return Airports.Values;
    }
    
    
    
    /// <summary>
    /// Computes the magnetic variation at a point with MagVar.SGMagVar. It passes the airport's
    /// elevation in kilometres and today's local date as a yyDDD number: the two-digit year
    /// followed by the day of the year padded to three digits, so day 7 is written 007. The result
    /// is rounded to four decimals and depends on the day the code runs. Each call builds a new
    /// MagVar and a fresh six-element field array.
    /// </summary>
    private static double GetMagVar(Airport airport, double lat, double lon)
    {
        var now = DateTime.Now;
        var yyDDDText = $"{now:yy}{now.DayOfYear:D3}";
        var yyDDD = long.Parse(yyDDDText, CultureInfo.InvariantCulture);
        double[] field = [0, 0, 0, 0, 0, 0];
        var magVar = new MagVar();
        return Math.Round(magVar.SGMagVar(lat, lon, airport.Altitude.Kilometers, yyDDD, 10, field), 4);
    }

    /// <summary>
    ///     Parses Xplane's scenery_packs.ini file in Custom Airports
    /// </summary>
    /// <param name="basePath"></param>
    /// <param name="addCustomSceneryPrefix"></param>
    public static List<string> ReadSceneryIni(AbsolutePath basePath, bool addCustomSceneryPrefix = false)
    {
        // basePath itself is kept for the global airports entry. Only the ini location moves into
        // Custom Scenery when addCustomSceneryPrefix is true.
        var fullFilename = basePath;

        if (addCustomSceneryPrefix)
        {
            fullFilename = fullFilename / "Custom Scenery";
        }

        var lineCount = 0;
 
        char[] delimiters = [' ', '\t'];

        string iniFile = fullFilename / "scenery_packs.ini";

        List<string> sceneryPacks = new();

        using (var reader = new StreamReader(iniFile))
        {
            while (!reader.EndOfStream)
            {
                var line = reader.ReadLine();
                lineCount++;

                switch (lineCount)
                {
                    case 1 when line != "I" && line != "A":
                        Log.Information($"File {fullFilename} is not an xplane scenery file");
                        return new List<string>();
                    case 3 when line != "SCENERY":
                        return new List<string>();
                    case 1:
                    case 2:
                    case 3:
                        break;
                    default:
                    {
                        // Blank lines after the header are skipped.
                        if (string.IsNullOrWhiteSpace(line) || string.IsNullOrEmpty(line))
                        {
                            continue;
                        }

                        // The split makes at most two parts, so a pack path that contains spaces
                        // stays whole in parts[1].
                        string[] parts = line.Split(delimiters, 2, StringSplitOptions.RemoveEmptyEntries);

                        // Only SCENERY_PACK lines produce a path; "##" comment lines and every
                        // other keyword are ignored.
                        if (parts[0] == "##")
                        {
                            continue;
                        }

                        if (parts[0] != "SCENERY_PACK")
                        {
                            continue;
                        }

                        string dir = parts[1];

                        // This marker stands for the built-in airport pack, which lives under
                        // basePath rather than under Custom Scenery.
                        if (dir == "*GLOBAL_AIRPORTS*")
                        {
                            dir = Path.Combine(basePath, "Global Scenery", "Global Airports");
                        }

                        // Each pack contributes the path of its Earth nav data/apt.dat whether or
                        // not that file exists; ReadScenery checks for existence.
                        string aptPath = Path.Combine(dir, "Earth nav data", "apt.dat");
                        sceneryPacks.Add(aptPath);
                        break;
                    }
                }
            }
        }

        // The list is reversed so that the pack listed last in the ini comes first in the result.
        sceneryPacks.Reverse();
        return sceneryPacks;
    }

    /// <summary>
    /// Maps an apt.dat surface code to Surface. Codes 1–5 and 12–15 have named cases. Any other
    /// code, such as 6, becomes the enum value cast from 99999.
    /// </summary>
    private static Surface GetXpSurface(int surface)
    {
        switch (surface)
        {
            case 1:
                return Surface.Asphalt;

            case 2:
                return Surface.Concrete;

            case 3:
                return Surface.Grass;

            case 4:
                return Surface.Dirt;

            case 5:
                return Surface.Gravel;

            case 12:
                return Surface.DryLakebed;

            case 13:
                return Surface.Water;

            case 14:
                return Surface.Snow;

            case 15:
                return Surface.NOT_CLASSIFIED;

            default:
                return (Surface)99999;
        }
    }

    /// <summary>
    /// Builds a RunwayId from the runway number and its letter suffix, ignoring case. For "09L" the
    /// regexes supply 9 and "L", giving number 9 with Left. An empty or unrecognised suffix gives
    /// None.
    /// </summary>
    private static RunwayId GetXpRunwayId(int number, string direction)
    {
        direction = direction.ToUpperInvariant();
        return new RunwayId
        {
            Number = (byte)number,
            Designator = direction switch
            {
                "L" => RunwayDesignator.Left,
                "R" => RunwayDesignator.Right,
                "C" => RunwayDesignator.Center,
                _ => RunwayDesignator.None,
            }
        };
    }

    /// <summary>
    /// Splits an apt.dat line into its numeric row code and the remaining text. A null line, a
    /// blank line, "##", or a line whose first field is not an integer all give (-1, ""), which
    /// callers treat as "skip". For example, "100 45.00 1 ..." gives (100, "45.00 1 ..."), and a
    /// line holding only "99" gives (99, "").
    /// </summary>
    private static (int, string) ParseLine(string? line)
    {
        if (line == null)
        {
            return (-1, "");
        }

        string[] parts = line.Split(Delimiters, 2, StringSplitOptions.RemoveEmptyEntries);

        if (parts.Length == 0 || parts[0] == "##")
        {
            return (-1, "");
        }

        int lineRow;
        try
        {
            lineRow = int.Parse(parts[0], CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
            return (-1, "");
        }

        return parts.Length == 1 ? (lineRow, "") : (lineRow, parts[1]);
    }

    /// <summary>
    /// Consumes the rows of one airport record from the shared reader and sends each known row code
    /// to its parser. Unknown codes are ignored. airportIds collects the icao_code and faa_code
    /// values that FinalAirportProcessing reads after the record ends.
    /// </summary>
    private static void ReadAirportRecord(ref Airport? airport, LineReader streamReader, AirportIds airportIds)
    {
        while (!streamReader.EndOfStream)
        {

            var line = streamReader.ReadLine();

            if (string.IsNullOrWhiteSpace(line) || string.IsNullOrEmpty(line))
            {
                continue;
            }

            var (row, lineString) = ParseLine(line);

            // Rows without a payload are skipped before the switch, including a row code written
            // on its own.
            if (row == -1 || string.IsNullOrEmpty(lineString) || lineString == "##")
            {
                continue;
            }

            switch (row)
            {
                // These codes begin the next record or end the file. RewindLine is called before
                // returning so that ReadXPlaneDatFile's loop can handle that line itself;
                // otherwise the next record's header would be lost.
                case 1:
                case 16:
                case 17:
                case 99:
                    streamReader.RewindLine();
                    return;
                // Metadata rows can set the datum location and the ids used to choose the
                // airport's key.
                case 1302:
                    if (airport == null)
                    {
                        continue;
                    }
                    ParseAirportMetadata(airport, lineString, airportIds);
                    break;
                // ParseRunway does its own null check, unlike the other cases.
                case 100:
                    ParseRunway(airport, lineString);
                    break;
                case 101:
                    if (airport == null)
                    {
                        continue;
                    }
                    ParseWaterRunway(airport, lineString);
                    break;
                case 102:
                    if (airport == null)
                    {
                        continue;
                    }
                    ParseHelipad(airport, lineString);
                    break;
                case 1300:
                    if (airport == null)
                    {
                        continue;
                    }
                    ParseGates(airport, lineString);
                    break;
            }
        }
    }

    /// <summary>
    /// Turns a row-1300 startup location into a Gate. A location of type "gate" becomes Heavy when
    /// "heavy" is among its pipe-separated categories, otherwise Jets when "jets" is, and otherwise
    /// keeps Gate's default type. Every other location type becomes Ramp. All gates get a 25 m
    /// radius. For example, "gate heavy|jets|turboprops" gives Heavy and "tie_down props" gives
    /// Ramp. Rows that do not match the regex are dropped.
    /// </summary>
    private static void ParseGates(Airport airport, string lineString)
    {
        var match = Rows[XPlaneRow.StartupLocation].Match(lineString);
        if (match is not { Success: true })
        {
            return;
        }

        var gate = new Gate
        {
            ICAO = airport.ICAO,
            Name = match.Groups["name"].Value,
            HeadingTrue = double.Parse(match.Groups["heading"].Value, CultureInfo.InvariantCulture)
        };

        gate.SetLocation(double.Parse(match.Groups["lat"].Value, CultureInfo.InvariantCulture),
            double.Parse(match.Groups["lon"].Value, CultureInfo.InvariantCulture));

        var typeString = match.Groups["type"].Value;

        var types = match.Groups["types"].Value.Split('|');
        if (typeString == "gate")
        {
            switch (types.Contains("heavy"))
            {
                case true:
                    gate.Type = GateType.Heavy;
                    break;
                default:
                {
                    if (types.Contains("jets"))
                    {
                        gate.Type = GateType.Jets;
                    }

                    break;
                }
            }

            gate.Radius = Length.FromMeters(25);
        }
        else
        {
            gate.Type = GateType.Ramp;
            gate.Radius = Length.FromMeters(25);
        }

        gate.CreateBounds();
        airport.Gates.Add(gate);
    }

    /// <summary>
    /// Turns a row-102 line into a Helipad of type H. Width and length are read as metres, the
    /// surface code goes through GetXpSurface, and the heading is stored as true. Rows that do not
    /// match are dropped.
    /// </summary>
    private static void ParseHelipad(Airport airport, string lineString)
    {
        var match = Rows[XPlaneRow.Helipad].Match(lineString);

        if (match is not { Success: true })
        {
            return;
        }

        var width = Length.FromMeters(double.Parse(match.Groups["width"].Value, CultureInfo.InvariantCulture));
        var length = Length.FromMeters(double.Parse(match.Groups["length"].Value, CultureInfo.InvariantCulture));
        var surface = GetXpSurface(int.Parse(match.Groups["surface"].Value, CultureInfo.InvariantCulture));
        var helipad = new Helipad
        {
            ICAO = airport.ICAO,
            Name = match.Groups["title"].Value,
            Type = HelipadType.H,
            Width = width,
            Length = length,
            Surface = surface,
            HeadingTrue = double.Parse(match.Groups["heading"].Value, CultureInfo.InvariantCulture)
        };

        helipad.SetLocation(double.Parse(match.Groups["lat"].Value, CultureInfo.InvariantCulture),
            double.Parse(match.Groups["lon"].Value, CultureInfo.InvariantCulture));

        helipad.CreateBounds();
        airport.Helipads.Add(helipad);
    }

    /// <summary>
    /// Builds the two ends of a row-101 water runway as separate Runway objects with Water surface
    /// and the same width. Each end's magnetic heading is the bearing to the other end minus the
    /// variation at that end, brought into the 0–360 range. The two ends share one length, the
    /// distance between them. No threshold displacement is read, so each threshold is the end point
    /// itself.
    /// </summary>
    private static void ParseWaterRunway(Airport airport, string lineString)
    {
        var match = Rows[XPlaneRow.WaterRunway].Match(lineString);
        var width = Length.FromMeters(double.Parse(match.Groups["width"].Value, CultureInfo.InvariantCulture));
        var surface = Surface.Water;
        var runway = new Runway
        {
            ICAO = airport.ICAO,
            Width = width,
            Surface = surface,
            RunwayID = GetXpRunwayId(
                int.Parse(match.Groups["r1num"].Value, CultureInfo.InvariantCulture),
                match.Groups["r1l"].Value)
        };

        runway.SetLocation(
            double.Parse(match.Groups["r1lat"].Value, CultureInfo.InvariantCulture),
            double.Parse(match.Groups["r1lon"].Value, CultureInfo.InvariantCulture));
        var runway2 = new Runway
        {
            ICAO = airport.ICAO,
            Width = width,
            Surface = surface,
            RunwayID = GetXpRunwayId(
                int.Parse(match.Groups["r2num"].Value, CultureInfo.InvariantCulture),
                match.Groups["r2l"].Value)
        };

        runway2.SetLocation(
            double.Parse(match.Groups["r2lat"].Value, CultureInfo.InvariantCulture),
            double.Parse(match.Groups["r2lon"].Value, CultureInfo.InvariantCulture));

        // The variation is computed at each end's own start location, so the two ends can differ
        // slightly.
        runway.MagVar = GetMagVar(airport, runway.StartLocation.Latitude, runway.StartLocation.Longitude);
        runway.HeadingMagnetic = Math.Round(runway.StartLocation.BearingTo(runway2.StartLocation) - runway.MagVar, 2);

        // Example: a bearing of 3 with a variation of 8 gives -5, which becomes 355; a bearing of
        // 358 with a variation of -4 gives 362, which becomes 2.
        if (runway.HeadingMagnetic < 0)
        {
            runway.HeadingMagnetic += 360;
        }

        if (runway.HeadingMagnetic >= 360)
        {
            runway.HeadingMagnetic -= 360;
        }

        runway2.MagVar = GetMagVar(airport, runway2.StartLocation.Latitude, runway2.StartLocation.Longitude);
        runway2.HeadingMagnetic = Math.Round(runway2.StartLocation.BearingTo(runway.StartLocation) - runway2.MagVar, 2);

        if (runway2.HeadingMagnetic < 0)
        {
            runway2.HeadingMagnetic += 360;
        }

        if (runway2.HeadingMagnetic >= 360)
        {
            runway2.HeadingMagnetic -= 360;
        }

        // Both ends get the same length, measured between their start points.
        var length = runway.StartLocation.DistanceFrom(runway2.StartLocation);

        runway.Length = length;
        runway2.Length = length;

        runway.ThresholdLocation = runway.StartLocation;
        runway2.ThresholdLocation = runway2.StartLocation;
        airport.Runways.Add(runway);
        airport.Runways.Add(runway2);
    }

    /// <summary>
    /// Builds both ends of a row-100 land runway. Each end takes its width, surface and id from the
    /// match, gets a magnetic heading computed as in ParseWaterRunway, and has a threshold placed
    /// ThresholdOffset along HeadingTrue from its start. Order matters: r2's heading is the bearing
    /// to r1.StartLocation after r1's possible swap. Both ends are appended to the airport's
    /// Runways, r1 first.
    /// </summary>
    private static void ParseRunway(Airport? airport, string lineString)
    {
        if (airport == null)
        {
            return;
        }

        var match = Rows[XPlaneRow.Runway].Match(lineString);
        var width = Length.FromMeters(double.Parse(match.Groups["width"].Value, CultureInfo.InvariantCulture));
        var surface = GetXpSurface(int.Parse(match.Groups["surface"].Value, CultureInfo.InvariantCulture));
        var r1 = new Runway
        {
            ICAO = airport.ICAO,
            Width = width,
            Surface = surface,
            RunwayID = GetXpRunwayId(
                int.Parse(match.Groups["r1num"].Value, CultureInfo.InvariantCulture),
                match.Groups["r1l"].Value)
        };

        r1.SetLocation(
            double.Parse(match.Groups["r1lat"].Value, CultureInfo.InvariantCulture),
            double.Parse(match.Groups["r1lon"].Value, CultureInfo.InvariantCulture));

        var r2 = new Runway
        {
            ICAO = airport.ICAO,
            Width = width,
            Surface = surface,
            RunwayID = GetXpRunwayId(
                int.Parse(match.Groups["r2num"].Value, CultureInfo.InvariantCulture),
                match.Groups["r2l"].Value)
        };

        r2.SetLocation(
            double.Parse(match.Groups["r2lat"].Value, CultureInfo.InvariantCulture),
            double.Parse(match.Groups["r2lon"].Value, CultureInfo.InvariantCulture));

        // figure out headings;
        r1.MagVar = GetMagVar(airport, r1.StartLocation.Latitude, r1.StartLocation.Longitude);
        r1.HeadingMagnetic = Math.Round(r1.StartLocation.BearingTo(r2.StartLocation) - r1.MagVar, 2);

        if (r1.HeadingMagnetic < 0)
        {
            r1.HeadingMagnetic += 360;
        }

        if (r1.HeadingMagnetic >= 360)
        {
            r1.HeadingMagnetic -= 360;
        }

        // r1thresh is this end's threshold displacement, read as metres.
        var thresholdOffset = Length.FromMeters(double.Parse(match.Groups["r1thresh"].Value, CultureInfo.InvariantCulture));

        r1.ThresholdOffset = thresholdOffset;
        r1.ThresholdLocation = r1.StartLocation.OffsetBy(r1.HeadingTrue, r1.ThresholdOffset);

        // When the offset is negative, the computed point and the start trade places, so
        // StartLocation ends up at the offset point.
        if (thresholdOffset.Meters < 0)
        {
            (r1.StartLocation, r1.ThresholdLocation) = (r1.ThresholdLocation, r1.StartLocation);
        }

        // reciprocal
        r2.MagVar = GetMagVar(airport, r2.StartLocation.Latitude, r2.StartLocation.Longitude);
        r2.HeadingMagnetic = Math.Round(r2.StartLocation.BearingTo(r1.StartLocation) - r2.MagVar, 2);

        if (r2.HeadingMagnetic < 0)
        {
            r2.HeadingMagnetic += 360;
        }

        if (r2.HeadingMagnetic >= 360)
        {
            r2.HeadingMagnetic = r2.HeadingMagnetic - 360;
        }

        var thresholdOffset2 = Length.FromMeters(double.Parse(match.Groups["r2thresh"].Value, CultureInfo.InvariantCulture));

        r2.ThresholdOffset = thresholdOffset2;
        r2.ThresholdLocation = r2.StartLocation.OffsetBy(r2.HeadingTrue, r2.ThresholdOffset);

        if (thresholdOffset2.Meters < 0)
        {
            (r2.StartLocation, r2.ThresholdLocation) = (r2.ThresholdLocation, r2.StartLocation);
        }

        // The length is taken after any swaps, between the two final start points, and is shared
        // by both ends.
        var length = r1.StartLocation.DistanceFrom(r2.StartLocation);
        r1.Length = length;
        r2.Length = length;
        airport.Runways.Add(r1);
        airport.Runways.Add(r2);
    }

    /// <summary>
    /// Applies one row-1302 key/value pair; empty values and unknown keys are ignored. icao_code
    /// and faa_code go into airportIds rather than onto the airport, because the key is chosen only
    /// after the whole record is read. IATA, ICAO and FAA codes are stored upper-cased.
    /// </summary>
    private static void ParseAirportMetadata(Airport airport, string lineString, AirportIds airportIds)
    {
        var match = Rows[XPlaneRow.AirportMetadata].Match(lineString);
        var key = match.Groups[1].Value.Trim();
        var value = match.Groups[2].Value.Trim();

        if (string.IsNullOrWhiteSpace(value) || string.IsNullOrEmpty(value))
        {
            return;
        }

        switch (key)
        {
            case "city":
                airport.City = value;
                break;

            case "country":
                airport.Country = value;
                break;

            case "datum_lat":
                airport.SetLatitude(double.Parse(value, CultureInfo.InvariantCulture));
                break;

            case "datum_lon":
                airport.SetLongitude(double.Parse(value, CultureInfo.InvariantCulture));
                break;

            case "iata_code":
                airport.IATA = value.ToUpperInvariant();
                break;

            case "icao_code":
                airportIds.Icao = value.ToUpperInvariant();
                break;

            case "faa_code":
                airportIds.FaaCode = value.ToUpperInvariant();
                break;

            // The value runs through TransitionRegex. A prefix of exactly "ATC" leaves the
            // altitude unset, an "FL" prefix multiplies the number by 100, and a bare number is
            // taken as feet. "FL180" gives 18000 ft and "6000" gives 6000 ft. A value with no
            // parsable number logs an error and falls back to 10000 ft.
            case "transition_alt":
                var transitionAltMatch = Rows[XPlaneRow.Transition].Match(value);
                if (transitionAltMatch.Groups[1].Value == "ATC")
                {
                    return;
                }

                try
                {
                    double t = double.Parse(transitionAltMatch.Groups[2].Value, CultureInfo.InvariantCulture);
                    if (transitionAltMatch.Groups[1].Value == "FL")
                    {
                        t *= 100;
                    }
                    airport.TransitionAltitude = Length.FromFeet(t);
                }
                catch (Exception)
                {
                    Log.Error($"Error in transition altitude for {airport.ICAO}");
                    airport.TransitionAltitude = Length.FromFeet(10000);
                }

                break;

            // Same rules as transition_alt, except that the ATC test is a case-insensitive
            // substring match on the prefix, so "atc" or "By ATC" also leave the level unset.
            case "transition_level":
                var transitionLevelMatch = Rows[XPlaneRow.Transition].Match(value);
                if (transitionLevelMatch.Groups[1].Value.ToUpperInvariant().Contains("ATC", StringComparison.InvariantCultureIgnoreCase))
                {
                    return;
                }

                try
                {
                    double t = double.Parse(transitionLevelMatch.Groups[2].Value, CultureInfo.InvariantCulture);
                    if (transitionLevelMatch.Groups[1].Value == "FL")
                    {
                        t *= 100;
                    }

                    airport.TransitionLevel = Length.FromFeet(t);
                }
                catch (Exception)
                {
                    Log.Error($"Invalid transition_altitude for {airport.ICAO}");
                    airport.TransitionLevel = Length.FromFeet(10000);
                }

                break;
        }
    }

    /// <summary>
    /// Completes an airport once its record has been read. The key comes from icao_code, then
    /// faa_code, then the header identifier, in that order of preference.
    /// </summary>
    private static void FinalAirportProcessing(ref Airport airport, AirportIds airportIds)
    {
        if (!string.IsNullOrEmpty(airportIds.Icao))
        {
            airport.ICAO = airportIds.Icao;
        }
        else if (!string.IsNullOrEmpty(airportIds.FaaCode))
        {
            airport.ICAO = airportIds.FaaCode;
        }
        else
        {
            airport.ICAO = airportIds.Id;
        }

        // Without a datum from the 1302 rows, the airport lies at its first gate, runway or helipad.
        if (airport.Location.Latitude != 0 || airport.Location.Longitude != 0)
        {
        }
        else if (airport.Gates.Count > 0)
        {
            airport.SetLocation(airport.Gates[0].Location.Latitude, airport.Gates[0].Location.Longitude);
        }
        else if (airport.Runways.Count > 0)
        {
            airport.SetLocation(airport.Runways[0].StartLocation.Latitude, airport.Runways[0].StartLocation.Longitude);
        }
        else if (airport.Helipads.Count > 0)
        {
            airport.SetLocation(airport.Helipads[0].Location.Latitude, airport.Helipads[0].Location.Longitude);
        }

        // This runs last because it depends on the location settled just above.
        airport.MagVar = GetMagVar(airport, airport.Location.Latitude, airport.Location.Longitude);
    }

    public void ReadXPlaneDatFile(string path)
    {
        uint lineCount = 0;

        using FileStream stream = new(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096, FileOptions.SequentialScan);
        using LineReader? streamReader = new(stream);

        
        while (streamReader.EndOfStream == false)
        {
            var line = streamReader.ReadLine();

            lineCount++;
            switch (lineCount)
            {
                case 1:
                    if (line != "I" && line != "A")
                    {
                        Log.Information($"File {path} is not an xplane dat file");
                        return;
                    }
                    break;

                case 2:
                    break;

                default:
                {
                    if (string.IsNullOrWhiteSpace(line) || string.IsNullOrEmpty(line))
                    {
                        continue;
                    }

                    var (row, lineString) = ParseLine(line);

                    // A row code with no payload, such as a lone "99", is also skipped here.
                    if (row == -1 || string.IsNullOrEmpty(lineString) || lineString == "##")
                    {
                        continue;
                    }

                    try
                    {
                        switch (row)
                        {
                            case 1:
                                // The header's elevation must be a whole number of feet. A decimal
                                // value makes int.Parse throw, the catch below logs it, and the
                                // record's rows are then passed over by this loop.
                                var match = Rows[XPlaneRow.LandAirport].Match(lineString);
                                var id = match.Groups["id"].Value.Trim();
                                var airport = new Airport()
                                {
                                    ICAO = "",
                                    Name = match.Groups["name"].Value.Trim(),
                                    Altitude = Length.FromFeet(int.Parse(match.Groups["alt"].Value.Trim(), CultureInfo.InvariantCulture))
                                };
                                // ICAO starts empty and is filled in by FinalAirportProcessing
                                // from these ids.
                                var airportIds = new AirportIds { Id = id };
                                ReadAirportRecord(ref airport, streamReader, airportIds);
                                FinalAirportProcessing(ref airport, airportIds);
                                // A key that is already present is replaced, so the last record
                                // read for a code wins. Because ReadSceneryIni reverses the order,
                                // that is the pack listed first in scenery_packs.ini.
                                if (!Airports.TryAdd(airport.ICAO, airport))
                                {
                                    if (Airports.TryGetValue(airport.ICAO, out var existing))
                                    {
                                        Airports.TryUpdate(airport.ICAO, airport, existing);
                                    }
                                }
                                break;
                            
                            case 16:
                                // Seaport headers use numbered groups: 1 is the elevation, 4 the
                                // identifier and 5 the name.
                                match = Rows[XPlaneRow.Seaport].Match(lineString);
                                id = match.Groups[4].Value.Trim();
                                var seaport = new Airport
                                {
                                    ICAO = "",
                                    Name = match.Groups[5].Value.Trim(),
                                    Altitude = Length.FromFeet(int.Parse(match.Groups[1].Value.Trim(), CultureInfo.InvariantCulture))
                                };
                                airportIds = new AirportIds { Id = id };
                                ReadAirportRecord(ref seaport, streamReader, airportIds);
                                FinalAirportProcessing(ref seaport, airportIds);
                                if (!Airports.TryAdd(seaport.ICAO, seaport))
                                {
                                    var existing = Airports[seaport.ICAO];
                                    Airports.TryUpdate(seaport.ICAO, seaport, existing);
                                }
                                break;

                            // Heliport headers and the end marker start nothing here; the rows of
                            // a heliport are then ignored one by one by this loop.
                            case 17:
                                break;

                            case 99:
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "Error parsing scenery file: {Path}, line={Line}", path, line);
                    }
                    break;
                }
            }
        }
    }
}
