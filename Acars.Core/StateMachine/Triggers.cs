namespace Acars.Models.Client.Enums;

/// <summary>
/// What moves a report from one flight phase to the next.
/// </summary>
public enum Triggers
{
    Prefiled,
    Boarding,
    Departing,
    TakeOff,
    Landed,
    Stopped,
    Filing,
    Filed,
    Cancelled
}
