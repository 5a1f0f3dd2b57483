using System.Text.Json.Serialization;
using Acars.Models.Client;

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

/// <summary>
/// A pilot of the airline; for the signed-in user also their airline and the aircraft they may fly.
/// </summary>
public class User
{
    public string Ident { get; set; } = "";

    [JsonPropertyName("name")]
    public string DisplayName { get; set; } = "";

    /// <summary>
    /// The address of the user's picture; empty when they have none.
    /// </summary>
    public string Avatar { get; set; } = "";

    public Airline? Airline { get; set; }

    /// <summary>
    /// The aircraft of the subfleets the user may fly.
    /// </summary>
    [JsonIgnore]
    public List<Aircraft> Aircraft { get; set; } = [];
}
