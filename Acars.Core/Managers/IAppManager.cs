using System.ComponentModel;
using Acars.Configuration;
using Acars.Models;
using Acars.Models.Client;
using Acars.Models.Enums;
using Acars.Models.Remote;
using Acars.Models.SimClient.Enums;

namespace Acars.Managers.Interfaces;

/// <summary>
/// The application-wide state the views observe: the airline data of the loaded profile, the flight in progress and
/// its simulator link, the flight chosen for the form and its plan.
/// </summary>
public interface IAppManager : INotifyPropertyChanged
{
    User? User { get; set; }
    List<Airline>? Airlines { get; set; }
    News? News { get; set; }
    Session? Session { get; set; }
    ISimManager? SimManager { get; set; }

    /// <summary>
    /// The flight picked from search, bids or a link, for the flight form to load.
    /// </summary>
    Flight? LoadFlight { get; set; }

    FlightPlan? Flightplan { get; set; }
    Settings? Settings { get; }
    Profile? Profile { get; }

    /// <summary>
    /// The main window's handle, to which the simulator sends its messages.
    /// </summary>
    nint WindowHandle { get; set; }

    SelectedTab StartupTab { get; set; }

    /// <summary>
    /// The flight shown as the pilot's Discord status; null while that is off.
    /// </summary>
    DiscordClient? DiscordClient { get; }

    /// <summary>
    /// Opens the simulator's airport database and makes it the one airports are read from.
    /// </summary>
    Task LoadSceneryDb(SimType simType);
}
