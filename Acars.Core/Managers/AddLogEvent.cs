using Acars.Models.Client;

namespace Acars.Events;

/// <summary>
/// A line added to the flight's log, for the live log view.
/// </summary>
public class AddLogEvent
{
    public LogItem LogItem { get; set; } = null!;
}
