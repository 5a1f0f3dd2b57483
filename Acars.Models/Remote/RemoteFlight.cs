using System.Text.Json.Serialization;

namespace Acars.Models.Remote;

/// <summary>
/// A flight in progress of any pilot of the airline, with its last reported position.
/// </summary>
public class RemoteFlight
{
    [JsonPropertyName("id")]
    public string RemoteId { get; set; } = "";

    public Position Position { get; set; } = new();
    public User User { get; set; } = new();
}

public class Position
{
    [JsonPropertyName("lat")]
    public double Latitude { get; set; }

    [JsonPropertyName("lon")]
    public double Longitude { get; set; }
}

public class User
{
    public string Ident { get; set; } = "";
}
