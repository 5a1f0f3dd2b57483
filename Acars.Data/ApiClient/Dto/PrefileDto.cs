using System.Text.Json.Serialization;

namespace Acars.ApiClient.Dto;

/// <summary>
/// A report opened on the airline server before the flight starts.
/// </summary>
public class PrefileDto
{
    [JsonPropertyName("airline_id")]
    public string? AirlineRemoteId { get; set; }

    [JsonPropertyName("aircraft_id")]
    public string? AircraftIdent { get; set; }

    [JsonPropertyName("flight_id")]
    public string? RemoteFlightId { get; set; }

    public int FlightNumber { get; set; }
    public string FlightType { get; set; } = "";
    public string? RouteCode { get; set; }
    public string? RouteLeg { get; set; }

    [JsonPropertyName("dpt_airport_id")]
    public string DepartureIcao { get; set; } = "";

    [JsonPropertyName("arr_airport_id")]
    public string ArrivalIcao { get; set; } = "";

    [JsonPropertyName("alt_airport_id")]
    public string? AltIcao { get; set; }

    public string? Route { get; set; }
    public List<FareDto> Fares { get; set; } = [];
}

public class FareDto
{
    [JsonPropertyName("id")]
    public string RemoteId { get; set; } = "";

    public int Count { get; set; }
}

/// <summary>
/// The report filed at the end of the flight: distance in nautical miles, flight time in minutes.
/// </summary>
public class FileDto
{
    public double Distance { get; set; }
    public int FlightTime { get; set; }
    public string? Notes { get; set; }
}
