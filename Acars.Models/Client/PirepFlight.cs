using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations.Schema;
using Acars.Models.SimClient;
using Acars.Models.SimClient.Enums;
using Acars.Models.SimObjects;

namespace Acars.Models.Client;

/// <summary>
/// What the flight form puts into a report before it is flown, and what the flight adds while it is flown: the
/// latest sample and the log lines shown live. What the form fills is stored with the report (as JSON columns), so a
/// resumed report holds it; objects kept in memory only are not columns of the local database.
/// </summary>
public partial class Pirep
{
    public Airline? Airline { get; set; }
    public Aircraft? Aircraft { get; set; }
    public Flight? Flight { get; set; }
    public Airport? DepartureAirport { get; set; }
    public Airport? ArrivalAirport { get; set; }
    public FlightPlan? FlightPlan { get; set; }
    [NotMapped] public DataBuffer DataBuffer { get; set; } = new();
    public FareCollection Fares { get; set; } = [];

    /// <summary>
    /// The latest sample read from the simulator.
    /// </summary>
    [NotMapped] public AcarsDataRequest? AcarsData { get; set; }

    /// <summary>
    /// The flight's log lines, in the order they happened.
    /// </summary>
    [NotMapped] public ObservableCollection<LogItem> DisplayLogs { get; set; } = [];

    public string AltIcao { get; set; } = "";
    public string? RemoteFlightId { get; set; }
    public int FlightNumber { get; set; }
    public string FlightType { get; set; } = "";
    public string? RouteCode { get; set; }
    public string? RouteLeg { get; set; }
    public string Route { get; set; } = "";
    public string Notes { get; set; } = "";
    public bool TodPauseOn { get; set; }
    public bool IgnoreLightsRules { get; set; }
    public bool UseRealTime { get; set; }
    public SimType SimType { get; set; }
}

/// <summary>
/// The fares of a report, looked up by the fare's id on the airline server.
/// </summary>
public class FareCollection : List<Fare>
{
    public Fare? this[string remoteId] => Find(f => f.RemoteId == remoteId);
}

/// <summary>
/// How the report reads the simulator: which simulator it is flown in.
/// </summary>
public class DataBuffer
{
    public SimType SimType { get; private set; }

    public void SetSimType(SimType simType) => SimType = simType;
}

/// <summary>
/// One line of a flight's log.
/// </summary>
public class LogItem
{
    public DateTime Time { get; set; } = DateTime.UtcNow;
    public string Message { get; set; } = "";
}
