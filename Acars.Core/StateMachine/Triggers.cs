namespace Acars.Models.Client.Enums;

/// <summary>
/// What moves a report from one flight phase to the next.
/// </summary>
public enum Triggers
{
    Prefiled,
    Connecting,
    Boarding,
    Departing,
    TakeOff,
    Landed,
    Stopped,
    Filing,
    Filed,
    Cancelled,
    Resumed,
    Paused,

    /// <summary>
    /// Back from Resumed or Paused to the flight phase the report was in.
    /// </summary>
    Continued
}
