namespace Acars.Models.Remote;

/// <summary>
/// The airline's settings for the client, from the airline server.
/// </summary>
public class AirlineConfig
{
    public string? AirlineName { get; set; }
    public string PrimaryThemeColor { get; set; } = "";

    /// <summary>
    /// Seconds between refreshes of the other pilots' flights.
    /// </summary>
    public int AcarsUpdateTimer { get; set; }

    public bool BidsOnly { get; set; }
    public bool DisableFreeFlights { get; set; }
    public bool FreeFlightsAirlineAircraftOnly { get; set; }
    public bool DisableTodPause { get; set; }
    public bool UseRealTime { get; set; }
    public bool RequireFaresEntry { get; set; }

    /// <summary>
    /// The airline's custom report fields the pilot fills in.
    /// </summary>
    public List<Acars.Models.Client.PirepField>? Fields { get; set; }
}
