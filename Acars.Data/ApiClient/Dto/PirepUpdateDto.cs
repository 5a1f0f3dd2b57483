using System.Text.Json.Serialization;
using Acars.Models.Remote.Enums;
using Acars.Models.SimClient;

namespace Acars.ApiClient.Dto;

/// <summary>
/// What a report update tells the airline server: distance in nautical miles, flight time in minutes, and the flight's
/// phase as the report's status (left as it is when not sent).
/// </summary>
public class PirepUpdateDto
{
    public double Distance { get; set; }
    public int FlightTime { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    public PirepStatus? Status { get; set; }
}

/// <summary>
/// Telemetry points sent to the airline server.
/// </summary>
public class PositionsDto
{
    public List<PositionDto> Positions { get; set; } = [];
}

public class PositionDto
{
    public PositionDto(AcarsDataRequest data, DateTime time, double distance)
    {
        Lat = data.LatLon.Latitude;
        Lon = data.LatLon.Longitude;
        Altitude = data.Altitude;
        Heading = data.Heading;
        Gs = data.GroundSpeed;
        Ias = data.IndicatedAirspeed;
        Vs = data.VerticalSpeed;
        Distance = distance;
        SimTime = time;
    }

    public double Lat { get; set; }
    public double Lon { get; set; }
    public double Altitude { get; set; }
    public double Heading { get; set; }
    public double Gs { get; set; }
    public double Ias { get; set; }
    public double Vs { get; set; }
    public double Distance { get; set; }
    public DateTime SimTime { get; set; }
}
