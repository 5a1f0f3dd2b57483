namespace Acars.SimClient.Events;

/// <summary>
/// What happened to a session: the flight ended (FLIGHT_ENDED once filed, End for the live views), the session was
/// cleared (the action button returns to New) and deassigned (the form resets).
/// </summary>
public enum SessionStateChange
{
    Cleared,
    Deassigned,
    End,
    FLIGHT_ENDED
}

public class SessionStateChangedEventArgs : EventArgs
{
    public SessionStateChange State { get; set; }
}
