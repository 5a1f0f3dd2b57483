/*
 * Holds the client's shared state as properties that raise PropertyChanged when set to a different
 * value, so views and the Discord status can follow them. Settings and Profile are read through
 * from AppConfig. The constructor subscribes to AppConfig's changes and repeats them under the
 * same names. A change of settings also starts or stops the Discord status, and the constructor
 * applies the current settings once at start.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Acars.Configuration;
using Acars.Configuration.App;
using Acars.Database.Context;
using Acars.Database.Interfaces;
using Acars.Managers.Interfaces;
using Acars.Models;
using Acars.Models.Client;
using Acars.Models.Enums;
using Acars.Models.Remote;
using Acars.Models.SimClient.Enums;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Serilog;

namespace Acars.Managers;

/// <summary>
/// The application-wide state; <see cref="Settings"/> and <see cref="Profile"/> are those of <see cref="AppConfig"/>
/// and notify when it changes them.
/// </summary>
public class AppManager : IAppManager
{
    private readonly IAirportRepository _airportRepository;
    private readonly string _discordApplicationId;
    private User? _user;
    private List<Airline>? _airlines;
    private News? _news;
    private Session? _session;
    private ISimManager? _simManager;
    private Flight? _loadFlight;
    private FlightPlan? _flightplan;
    private nint _windowHandle;
    private SelectedTab _startupTab;

    public AppManager(IAirportRepository airportRepository, IOptions<Config> config)
    {
        _airportRepository = airportRepository;
        // The application id is read once here, so later changes to the options do not reach the
        // Discord status.
        _discordApplicationId = config.Value.App.DiscordApplicationId;
        AppConfig.Instance.PropertyChanged += (_, e) =>
        {
            // Only Settings and Profile changes are repeated; any other AppConfig property change
            // is ignored.
            if (e.PropertyName is nameof(Settings) or nameof(Profile))
                OnPropertyChanged(e.PropertyName);
            if (e.PropertyName == nameof(Settings))
                UpdateDiscordClient();
        };
        // Applies the settings already loaded, since no change event will fire for them.
        UpdateDiscordClient();
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public User? User { get => _user; set => Set(ref _user, value); }
    public List<Airline>? Airlines { get => _airlines; set => Set(ref _airlines, value); }
    public News? News { get => _news; set => Set(ref _news, value); }
    public Session? Session { get => _session; set => Set(ref _session, value); }
    public ISimManager? SimManager { get => _simManager; set => Set(ref _simManager, value); }
    public Flight? LoadFlight { get => _loadFlight; set => Set(ref _loadFlight, value); }
    public FlightPlan? Flightplan { get => _flightplan; set => Set(ref _flightplan, value); }
    public nint WindowHandle { get => _windowHandle; set => Set(ref _windowHandle, value); }
    public SelectedTab StartupTab { get => _startupTab; set => Set(ref _startupTab, value); }
    public Settings? Settings => AppConfig.Instance.Settings;
    public Profile? Profile => AppConfig.Instance.Profile;
    public DiscordClient? DiscordClient { get; private set; }

    public async Task LoadSceneryDb(SimType simType)
    {
        // The repository is switched to the simulator first; the airport count is only logged.
        _airportRepository.SimType = simType;
        await using var db = new SceneryDbContext(simType);
        Log.Information("Scenery database of {simType}: {count} airports", simType, await db.Airports.CountAsync());
    }

    /// <summary>
    /// Starts the Discord status when the settings ask for it and a Discord application is configured, and stops it
    /// when they no longer do.
    /// </summary>
    private void UpdateDiscordClient()
    {
        // DiscordStatusUpdate must be exactly true, and a null Settings counts as off. The ??=
        // keeps an existing client, so repeated settings changes do not open a second connection.
        if (Settings?.DiscordStatusUpdate == true && !string.IsNullOrEmpty(_discordApplicationId))
            DiscordClient ??= new DiscordClient(_discordApplicationId, this);
        else
        {
            // Stop detaches and disposes the client before the reference is dropped; turning the
            // status on again creates a new one.
            DiscordClient?.Stop();
            DiscordClient = null;
        }
    }

    private void Set<T>(ref T field, T value, [CallerMemberName] string name = "")
    {
        // Setting an equal value raises no event. For reference types such as the airline list,
        // equality is by reference unless the type overrides Equals.
        if (EqualityComparer<T>.Default.Equals(field, value)) return;
        field = value;
        // CallerMemberName fills in the calling property's name, which is what listeners compare
        // against.
        OnPropertyChanged(name);
    }

    private void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
