/*
 * Turns flight plan files and SimBrief OFPs into FlightPlan objects. LoadFlightPlanFromFile picks
 * a reader by the file's extension, and LoadFromSimbrief fetches an OFP through the SimBrief
 * service and reads it like a downloaded .xml. The .pln and .fms readers collect (ident, airway,
 * position) tuples and hand them to Build, which forms the route text and the distance. ReadOfp
 * fills its plan directly from the OFP's own route and distance. Each reader returns null for a
 * document of the wrong shape.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Acars.Models.Client;
using Acars.Services.Interfaces;
using BRILEVIO.Utilities.GeoUtils;
using Serilog;

namespace Acars.Services;

/// <summary>
/// Reads flight plans: MSFS/FSX .pln files, X-Plane .fms files and SimBrief OFPs (downloaded .xml or from SimBrief).
/// </summary>
public partial class FlightService(ISimBriefService simBriefService) : IFlightService
{
    public async Task<FlightPlan?> LoadFlightPlanFromFile(string path)
    {
        try
        {
            // The extension is compared in lower case, so .PLN and .pln both match; any other
            // extension gives null and a warning.
            var plan = Path.GetExtension(path).ToLowerInvariant() switch
            {
                ".pln" => ReadPln(XDocument.Load(path)),
                ".fms" => ReadFms(await File.ReadAllLinesAsync(path)),
                ".xml" => ReadOfp(XDocument.Load(path)),
                _ => null
            };
            if (plan == null)
                Log.Warning("Flight plan: {path} is not a .pln, .fms or SimBrief .xml plan", path);
            return plan;
        }
        catch (Exception e) when (e is XmlException or FormatException or IOException)
        {
            // Only these three exception types are caught and turned into null; any other
            // exception reaches the caller.
            Log.Error(e, "Flight plan: cannot read {path}", path);
            return null;
        }
    }

    /// <summary>
    /// The flight's SimBrief plan by its id, or, without an id, the latest plan of the user's SimBrief user name.
    /// </summary>
    public async Task<FlightPlan?> LoadFromSimbrief(SimBrief simBrief)
    {
        // Without a SimBrief id, the user name from the settings is required, and an empty or
        // missing one throws before any request is made. Errors from the SimBrief service are not
        // caught here.
        var ofp = string.IsNullOrEmpty(simBrief.Id)
            ? await simBriefService.GetLatestFlightPlan(AppConfig.Instance.Settings?.SimBriefUsername is { Length: > 0 } name
                ? name
                : throw new InvalidOperationException("Set your SimBrief user name in the settings"))
            : await simBriefService.GetFlightPlan(simBrief.Id);
        return ReadOfp(ofp);
    }

    /// <summary>
    /// An MSFS/FSX plan: FlightPlan.FlightPlan with DepartureID, DestinationID and the ATCWaypoints (their
    /// WorldPosition and the ATCAirway that leads to them).
    /// </summary>
    private static FlightPlan? ReadPln(XDocument document)
    {
        // The plan element sits directly under the document root; a document without it is not a
        // .pln and gives null.
        var plan = document.Root?.Element("FlightPlan.FlightPlan");
        if (plan == null)
            return null;

        // A waypoint without an id gets an empty ident. A missing WorldPosition parses an empty
        // string, which throws a FormatException that LoadFlightPlanFromFile catches.
        var waypoints = plan.Elements("ATCWaypoint").Select(w => (
            Ident: (string?)w.Attribute("id") ?? "",
            Airway: ((string?)w.Element("ATCAirway"))?.Trim(),
            Location: ParseWorldPosition((string?)w.Element("WorldPosition") ?? ""))).ToList();
        return Build(FlightPlanType.Pln, (string?)plan.Element("DepartureID"), (string?)plan.Element("DestinationID"),
            waypoints);
    }

    /// <summary>
    /// An X-Plane plan: version 3 or 11 lines "type ident [via] altitude latitude longitude", with ADEP/ADES.
    /// </summary>
    private static FlightPlan? ReadFms(string[] lines)
    {
        if (lines.Length == 0 || lines[0].Trim() is not ("I" or "A"))
            return null;

        string? departure = null, arrival = null;
        var waypoints = new List<(string Ident, string? Airway, LatLonPoint Location)>();
        foreach (var parts in lines.Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)))
        {
            // ADEP and ADES lines name the airports. They also reach the waypoint test below but
            // have only two parts, so they are skipped there.
            if (parts is ["ADEP", var adep]) departure = adep;
            if (parts is ["ADES", var ades]) arrival = ades;
            // A waypoint line has five parts (type, ident, altitude, lat, lon), or six with the
            // via between ident and altitude. The type must be an integer and the last two parts
            // invariant-culture numbers. For example, "1 EDDF ADEP 364.0 50.03 8.57" gives EDDF at
            // 50.03, 8.57.
            if (parts.Length is not (5 or 6) || !int.TryParse(parts[0], out _) ||
                !double.TryParse(parts[^2], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) ||
                !double.TryParse(parts[^1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                continue;

            // The via counts as an airway only when it is not ADEP, ADES or DRCT, so the example
            // above has no airway.
            var via = parts.Length == 6 && parts[2] is not ("ADEP" or "ADES" or "DRCT") ? parts[2] : null;
            waypoints.Add((parts[1], via, new LatLonPoint(lat, lon)));
        }

        // Fewer than two waypoints is not a plan.
        if (waypoints.Count < 2)
            return null;
        // Without ADEP or ADES lines, the first and last waypoints' idents are used as the
        // airports.
        return Build(FlightPlanType.Fms, departure ?? waypoints[0].Ident, arrival ?? waypoints[^1].Ident, waypoints);
    }

    /// <summary>
    /// A SimBrief OFP: origin, destination, alternate, general/route, general/route_distance, the navlog fixes and
    /// the briefing in text/plan_html.
    /// </summary>
    private static FlightPlan? ReadOfp(XDocument document)
    {
        var ofp = document.Root;
        var origin = ofp?.Element("origin");
        var destination = ofp?.Element("destination");
        // The root must be OFP and contain both origin and destination elements; otherwise the
        // reader returns null.
        if (ofp?.Name != "OFP" || origin == null || destination == null)
            return null;

        // The waypoints are the origin, each navlog fix, then the destination. A fix uses its
        // ident; the airports have none and fall back to icao_code.
        var plan = new FlightPlan
        {
            FlightPlanType = FlightPlanType.SimBrief,
            DepartureAirportICAO = (string?)origin.Element("icao_code") ?? "",
            ArrivalAirportICAO = (string?)destination.Element("icao_code") ?? "",
            AltICAO = (string?)ofp.Element("alternate")?.Element("icao_code"),
            Route = ((string?)ofp.Element("general")?.Element("route"))?.Trim() ?? "",
            Briefing = (string?)ofp.Element("text")?.Element("plan_html"),
            Waypoints = new[] { origin }.Concat(ofp.Element("navlog")?.Elements("fix") ?? []).Append(destination)
                .Select(f => new FlightPlanWaypoint((string?)f.Element("ident") ?? (string?)f.Element("icao_code") ?? "",
                    new LatLonPoint((double)f.Element("pos_lat")!, (double)f.Element("pos_long")!)))
                .ToList()
        };
        // The navlog ends at the destination, which is already the last waypoint.
        if (plan.Waypoints.Count > 2 && plan.Waypoints[^2].Ident == plan.ArrivalAirportICAO)
            plan.Waypoints.RemoveAt(plan.Waypoints.Count - 2);
        // SimBrief's route_distance is used when it parses; otherwise the distance is summed from
        // the waypoint legs.
        plan.Distance = double.TryParse((string?)ofp.Element("general")?.Element("route_distance"),
            NumberStyles.Float, CultureInfo.InvariantCulture, out var distance)
            ? distance
            : plan.GetWaypointsDistance();
        return plan;
    }

    /// <summary>
    /// The plan from its airports and waypoints: the route is the en-route waypoints, each airway named once before
    /// the last waypoint flown on it; the distance is that of the legs.
    /// </summary>
    private static FlightPlan? Build(FlightPlanType type, string? departure, string? arrival,
        List<(string Ident, string? Airway, LatLonPoint Location)> waypoints)
    {
        // The .pln reader passes null here when DepartureID or DestinationID is missing, which
        // yields no plan.
        if (string.IsNullOrEmpty(departure) || string.IsNullOrEmpty(arrival))
            return null;

        var route = new List<string>();
        string? lastAirway = null;
        // Airports are left out of the route by ident. A waypoint on the same airway as the one
        // before replaces the last entry, so each airway run is named once with its last fix after
        // it. For A (no airway), B on UL602, C on UL602, D on UN850, the route becomes A UL602 C
        // UN850 D.
        foreach (var (ident, airway, _) in waypoints.Where(w => w.Ident != departure && w.Ident != arrival))
        {
            if (!string.IsNullOrEmpty(airway) && airway == lastAirway)
                route[^1] = ident;
            else
            {
                if (!string.IsNullOrEmpty(airway)) route.Add(airway);
                route.Add(ident);
            }

            lastAirway = airway;
        }

        var plan = new FlightPlan
        {
            FlightPlanType = type,
            DepartureAirportICAO = departure,
            ArrivalAirportICAO = arrival,
            Route = string.Join(' ', route),
            Waypoints = waypoints.Select(w => new FlightPlanWaypoint(w.Ident, w.Location)).ToList()
        };
        // The distance comes from the full waypoint list, airports included, not from the route
        // text.
        plan.Distance = plan.GetWaypointsDistance();
        return plan;
    }

    /// <summary>
    /// An MSFS position such as N50° 2' 0.60",E8° 34' 14.00",+000364.00.
    /// </summary>
    private static LatLonPoint ParseWorldPosition(string position)
    {
        // The altitude after the second comma is not part of the pattern and is ignored.
        var match = WorldPositionRegex().Match(position);
        if (!match.Success)
            throw new FormatException($"Not a world position: {position}");

        // Each coordinate uses four groups: hemisphere, degrees, minutes and seconds, numbered
        // from 1 because group 0 is the whole match. N50° 2' 0.60" gives 50 + 2/60 + 0.6/3600 ≈
        // 50.0335; S or W makes the value negative.
        double Degrees(int group) =>
            (match.Groups[group + 1].Value is "S" or "W" ? -1 : 1) *
            (double.Parse(match.Groups[group + 2].Value, CultureInfo.InvariantCulture) +
             double.Parse(match.Groups[group + 3].Value, CultureInfo.InvariantCulture) / 60 +
             double.Parse(match.Groups[group + 4].Value, CultureInfo.InvariantCulture) / 3600);

        // Degrees(0) reads groups 1–4 for latitude, and Degrees(4) reads groups 5–8 for longitude.
        return new LatLonPoint(Degrees(0), Degrees(4));
    }

    /// <summary>
    /// Seconds may have a decimal point, but degrees and minutes must be whole numbers. Whitespace
    /// around the symbols and the comma is optional.
    /// </summary>
    [GeneratedRegex("""([NS])\s*(\d+)°\s*(\d+)'\s*([\d.]+)"\s*,\s*([EW])\s*(\d+)°\s*(\d+)'\s*([\d.]+)""")]
    private static partial Regex WorldPositionRegex();
}
