using Acars.Models.SimObjects;
using BRILEVIO.Utilities.GeoUtils;

namespace Acars.Models.Client;

/// <summary>
/// The planned flight: its airports, route and waypoints, loaded from a plan file or SimBrief, or made between two
/// airports (<see cref="FlightPlanType.Generic"/>).
/// </summary>
public class FlightPlan
{
    public FlightPlan()
    {
    }

    /// <summary>
    /// The generic plan: straight from the departure to the arrival airport, its distance the great circle's.
    /// </summary>
    public FlightPlan(Airport departure, Airport arrival)
    {
        FlightPlanType = FlightPlanType.Generic;
        DepartureAirportICAO = departure.ICAO;
        ArrivalAirportICAO = arrival.ICAO;
        Waypoints = [new(departure.ICAO, departure.Location), new(arrival.ICAO, arrival.Location)];
        Distance = GetWaypointsDistance();
    }

    public FlightPlanType FlightPlanType { get; set; }
    public string DepartureAirportICAO { get; set; } = "";
    public string ArrivalAirportICAO { get; set; } = "";
    public string? AltICAO { get; set; }
    public string Route { get; set; } = "";

    /// <summary>
    /// The planned distance in nautical miles.
    /// </summary>
    public double Distance { get; set; }

    /// <summary>
    /// The SimBrief briefing (OFP) as HTML; only SimBrief plans have one.
    /// </summary>
    public string? Briefing { get; set; }

    /// <summary>
    /// The points flown through, from the departure to the arrival airport.
    /// </summary>
    public List<FlightPlanWaypoint> Waypoints { get; set; } = [];

    /// <summary>
    /// The length in nautical miles of the great-circle legs between the waypoints.
    /// </summary>
    public double GetWaypointsDistance() =>
        Waypoints.Zip(Waypoints.Skip(1), (a, b) => a.Location.DistanceFrom(b.Location).NauticalMiles).Sum();
}

public record FlightPlanWaypoint(string Ident, LatLonPoint Location);

public enum FlightPlanType
{
    Generic,
    Pln,
    Fms,
    SimBrief
}

public static class FlightPlanTypeExtensions
{
    public static string ToStringFast(this FlightPlanType value) => value switch
    {
        FlightPlanType.Generic => nameof(FlightPlanType.Generic),
        FlightPlanType.Pln => nameof(FlightPlanType.Pln),
        FlightPlanType.Fms => nameof(FlightPlanType.Fms),
        FlightPlanType.SimBrief => nameof(FlightPlanType.SimBrief),
        _ => value.ToString()
    };
}
