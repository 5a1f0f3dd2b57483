using Acars.Models.Client.Enums;
using Acars.Models.SimClient;

namespace Acars.Models.Events;

/// <summary>
/// A sample read from the simulator, and whether it is a plain position or goes with a logged event.
/// </summary>
public class TelemetryEventArgs : EventArgs
{
    public AcarsDataRequest Data { get; set; } = null!;
    public AcarsLogType LogType { get; set; }
}
