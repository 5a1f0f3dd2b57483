using System.Text.Json.Serialization;

namespace Acars.Models.Remote.Enums;

/// <summary>
/// The phase of a report as the airline server keeps it, written there as a three-letter code.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter<PirepStatus>))]
public enum PirepStatus
{
    [JsonStringEnumMemberName("INI")] InitiatedFlight,
    [JsonStringEnumMemberName("BST")] Boarding,
    [JsonStringEnumMemberName("OFB")] Departed,
    [JsonStringEnumMemberName("TOF")] TakeOff,
    [JsonStringEnumMemberName("ENR")] EnRoute,
    [JsonStringEnumMemberName("LAN")] Landed,
    [JsonStringEnumMemberName("ONB")] Arrived,
    [JsonStringEnumMemberName("DX")] Cancelled
}
