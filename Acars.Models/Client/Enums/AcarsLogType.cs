namespace Acars.Models.Client.Enums;

/// <summary>
/// What a telemetry point stands for: a plain position sample or a logged event.
/// </summary>
public enum AcarsLogType
{
    Position,
    Info
}
