namespace Acars.Models.Client.Enums;

/// <summary>
/// Where a flight report stands on the client, from its creation to filing.
/// </summary>
public enum PirepState
{
    Initialized,
    InitializePirep,
    Inactive,
    RequestedBids,
    RequestedAssignment,
    Prefiled,
    Boarding,
    Departing,
    EnRoute,
    Arrived,
    Paused,
    Connecting,
    Resumed,
    Stopped,
    PIREP_ENDED,
    Cancelled,
    Completed,
    Filed
}
