using System.Text.Json.Serialization;

namespace Acars.Realtime.Events;

/// <summary>
/// A message another user sent over the realtime server; <see cref="Unread"/> until it is read.
/// </summary>
public class MessageEvent
{
    public string From { get; set; } = "";
    public string Message { get; set; } = "";

    [JsonPropertyName("created_at")]
    public DateTime CreatedAt { get; set; }

    public bool Unread { get; set; } = true;
}
