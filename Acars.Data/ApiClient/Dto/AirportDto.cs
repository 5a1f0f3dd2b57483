using System.Text.Json.Serialization;
using Acars.Models.SimObjects;
using UnitsNet;

namespace Acars.ApiClient.Dto;

/// <summary>
/// An airport as the airline server knows it: codes, name, place and position (elevation in feet).
/// </summary>
public class AirportDto
{
    public string Icao { get; set; } = "";
    public string? Iata { get; set; }
    public string Name { get; set; } = "";

    [JsonPropertyName("location")]
    public string? City { get; set; }

    public string? Country { get; set; }
    public double Lat { get; set; }
    public double Lon { get; set; }
    public double? Elevation { get; set; }

    public Airport ToAirport()
    {
        var airport = new Airport
        {
            ICAO = Icao.ToUpperInvariant(),
            IATA = Iata ?? "",
            Name = Name,
            City = City ?? "",
            Country = Country ?? "",
            Altitude = Length.FromFeet(Elevation ?? 0)
        };
        airport.SetLocation(Lat, Lon);
        return airport;
    }
}
