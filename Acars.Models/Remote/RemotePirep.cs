using System.Text.Json.Serialization;
using Acars.Models.Remote.Enums;

namespace Acars.Models.Remote;

/// <summary>
/// A report as the airline server keeps it: its phase and its state (0 in progress, 1 filed and pending, 2 accepted,
/// 3 cancelled).
/// </summary>
public class RemotePirep
{
    [JsonPropertyName("id")]
    public string RemoteId { get; set; } = "";

    [JsonPropertyName("status")]
    public PirepStatus PirepStatus { get; set; }

    public int State { get; set; }
    public double Distance { get; set; }
    public int FlightTime { get; set; }
}
