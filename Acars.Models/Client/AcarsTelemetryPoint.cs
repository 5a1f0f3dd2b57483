using Acars.Models.Client.Enums;
using Acars.Models.SimClient;

namespace Acars.Models.Client;

/// <summary>
/// One telemetry sample of a report, stored in the local database in the order it was taken.
/// </summary>
public class AcarsTelemetryPoint
{
    public int Id { get; set; }
    public int PirepId { get; set; }
    public AcarsDataRequest AcarsData { get; set; } = new();
    public int Order { get; set; }
    public AcarsLogType LogType { get; set; }
    public string Log { get; set; } = "";

    /// <summary>
    /// The report's flown distance in nautical miles when the point was taken.
    /// </summary>
    public double Distance { get; set; }

    /// <summary>
    /// Whether the point has been sent to the airline server.
    /// </summary>
    public bool Exported { get; set; }

    public DateTime CreatedAt { get; set; }
}
