using System.Text.Json.Serialization;

namespace Acars.Models.Client;

/// <summary>
/// The SimBrief flight plan (OFP) the airline made for a flight, with the subfleet it was planned for.
/// </summary>
public class SimBrief
{
    [JsonPropertyName("id")]
    public string Id { get; set; } = "";

    public Subfleet? Subfleet { get; set; }
}
