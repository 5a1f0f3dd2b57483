using System.Text.Json.Serialization;

namespace Acars.Models.Client;

/// <summary>
/// A scheduled flight of the airline, as the airline server lists it.
/// </summary>
public class Flight
{
    [JsonPropertyName("id")]
    public string RemoteId { get; set; } = "";

    public string Ident { get; set; } = "";
    public Airline? Airline { get; set; }
    public int FlightNumber { get; set; }
    public string? RouteCode { get; set; }
    public string? RouteLeg { get; set; }
    public string FlightType { get; set; } = "";

    [JsonPropertyName("dpt_airport_id")]
    public string DepartureICAO { get; set; } = "";

    [JsonPropertyName("arr_airport_id")]
    public string ArrivalICAO { get; set; } = "";

    [JsonPropertyName("alt_airport_id")]
    public string? AltICAO { get; set; }

    public string? Route { get; set; }
    public double LoadFactor { get; set; }
    public double LoadFactorVariance { get; set; }
    public List<Subfleet> Subfleets { get; set; } = [];
    [JsonPropertyName("simbrief")]
    public SimBrief? SimBrief { get; set; }

    /// <summary>
    /// The values of report fields the airline fixed for this flight, by field name.
    /// </summary>
    public Dictionary<string, string>? Fields { get; set; }

    /// <summary>
    /// The aircraft of all the flight's subfleets, each with its subfleet's name and, unless it has its own, fares.
    /// </summary>
    [JsonIgnore]
    public List<Aircraft> Aircraft => Subfleets.SelectMany(subfleet => (subfleet.Aircraft ?? []).Select(aircraft =>
    {
        aircraft.SubfleetName = subfleet.Name;
        aircraft.Fares ??= subfleet.Fares;
        return aircraft;
    })).ToList();
}

public class Airline
{
    [JsonPropertyName("id")]
    public string RemoteId { get; set; } = "";

    public string Name { get; set; } = "";
}

/// <summary>
/// A group of aircraft of one type that may fly a flight, with the fares they carry.
/// </summary>
public class Subfleet
{
    public string Name { get; set; } = "";
    public List<Aircraft>? Aircraft { get; set; }
    public List<Fare> Fares { get; set; } = [];
}

public class Aircraft
{
    public string Ident { get; set; } = "";

    /// <summary>
    /// The name of the aircraft's subfleet, by which the aircraft are grouped.
    /// </summary>
    public string SubfleetName { get; set; } = "";

    public string AirlineId { get; set; } = "";
    public List<Fare>? Fares { get; set; }
}

public class Fare
{
    [JsonPropertyName("id")]
    public string RemoteId { get; set; } = "";

    public string Name { get; set; } = "";
    public int Capacity { get; set; }
    public int Count { get; set; }

    /// <summary>
    /// The value entered for the fare; int.MinValue while it is blank.
    /// </summary>
    public int Value { get; set; } = int.MinValue;
}
