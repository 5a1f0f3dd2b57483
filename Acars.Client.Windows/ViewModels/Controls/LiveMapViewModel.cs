using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Acars.ApiClient;
using Acars.Client.Windows.Views.Components;
using Acars.Configuration;
using Acars.Managers.Interfaces;
using Acars.Map;
using Acars.Models.Client;
using Acars.Models.Client.Enums;
using Acars.Models.Events;
using Acars.Models.Remote;
using Acars.Models.SimClient;
using Acars.Services.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Mapsui;
using Mapsui.Animations;
using Mapsui.Extensions;
using Mapsui.Layers;
using Mapsui.Styles;
using Mapsui.UI;
using Mapsui.UI.Wpf;
using Mapsui.Utilities;
using Microsoft.Extensions.Logging;
using Microsoft.VisualStudio.Threading;
using ReactiveUI;
using Serilog;
using BRILEVIO.Scenery;
using BRILEVIO.Utilities;
using Wpf.Ui.Appearance;
using Timer = System.Timers.Timer;

namespace Acars.Client.Windows.ViewModels.Controls;

public sealed partial class LiveMapViewModel : ObservableRecipient, IActivatableViewModel
{
    public static readonly DependencyProperty MapProperty =
        DependencyProperty.Register("Map", typeof(Mapsui.Map), typeof(MapControl));

    /// <summary>
    ///     Semaphore to manage and control loading for remote flight updates.
    ///     This ensures that only one load operation is allowed at a time within this class.
    /// </summary>
    private static readonly SemaphoreSlim Semaphore = new(1, 1);

    /// <summary>
    ///     Semaphore to manage and control loading for application state.
    ///     This ensures that only one load operation is allowed at a time within this class.
    /// </summary>
    private static readonly SemaphoreSlim LoadingLock = new(1, 1);

    /// <summary>
    ///     ReaderWriterLock to manage concurrent read and write access to shared resources
    ///     within the LiveMapViewModel class.
    /// </summary>
    private static readonly ReaderWriterLock rwl = new();

    private readonly IAirportService _airportSvc;
    private readonly IApiClient _apiClient;
    private readonly IAppManager _appManager;

    private readonly IUIStateService _uiStateService;

    private WritableLayer _hoverTextLayer;

    /// <summary>
    ///     Timestamp of the last map update to control update frequency.
    ///     Used to throttle map updates and prevent excessive UI refreshes.
    /// </summary>
    private DateTime _lastMapUpdateTime = DateTime.MinValue;

    /// <summary>
    ///     Last location.
    /// </summary>
    private AcarsDataRequest _lastLocation;

    private Timer _recenterViewportChangedTimer;

    private Timer _remoteFlightUpdateTimer;

    /// <summary>
    ///     The time of the last update for remote flights.
    /// </summary>
    private DateTime _remoteFlightUpdateTime = DateTime.UtcNow;

    [ObservableProperty] private string flightState = PirepState.Initialized.ToStringFast();

    /// <summary>
    ///     Holds the current practice flight information displayed in the flight instruments panel.
    ///     Represents updated flight data such as the elapsed flight time and nautical miles traveled.
    ///     </summary>
    /// <remarks>
    ///     This variable is used within the LiveMapViewModel class to display the flight time along with the
    ///     traveled distance formatted in nautical miles. Format: "hours:minutes / distance nm".
    ///     </remarks>
    [ObservableProperty] private string flightTime = "0:00 / 0 nm";

    [ObservableProperty] private bool followFlight = false;

    /// <summary>
    ///     Represents the instance of IMapControl being used within the LiveMapViewModel class.
    /// </summary>
    /// <remarks>
    ///     The MapControl property holds the configuration and state of the map control component,
    ///     enabling flight visualization and map interactions within the application. It also
    ///     facilitates communication between various layers and map settings for the respective
    ///     flight-related tasks.
    ///     </remarks>
    [ObservableProperty] private IMapControl mapControl;

    /// <summary>
    ///     Defines an observable property for managing the flight data associated with the current PIREP (Pilot Report).
    ///     </summary>
    /// <remarks>
    ///     This observable property is integral to the LiveMapViewModel class, which leverages
    ///     the flight data to update map layers dynamically. It is used for managing and displaying
    ///     flight-related information on the map, such as player locations and flight plans.
    ///     </remarks>
    [ObservableProperty] private partial Pirep Pirep { get; set; }

    /// <summary>
    ///     Provides access to the layers related to the player's avatar
    ///     in the live map control.
    /// </summary>
    /// <remarks>
    ///     This field is utilized for managing and interacting with the map's player avatar layer,
    ///     including adding, updating, or removing the avatar representation.
    /// </remarks>
    public PlayerLayers _playerLayers { get; set; }

    /// <summary>
    ///     Provides control and access to the remote map layers associated with live flight visualization.
    /// </summary>
    /// <remarks>
    ///     The <c>_remoteMapLayers</c> variable is used to manage layers and features related to the remote flight
    ///     data, typically visualized through a map control. These layers provide dynamic updates and interactions
    ///     for patrons' flights or similar data points in the mapping interface.
    /// </remarks>
    public RemoteMapLayers _remoteMapLayers { get; set; }

    /// <summary>
    ///     Provides access to the scenery layers managed by the LiveMapViewModel.
    /// </summary>
    /// <remarks>
    ///     The <c>_sceneryLayers</c> field is used to manage scenery-related elements on the map,
    ///     such as airport features and boundaries. It plays an important role in toggling the
    ///     visibility and behavior of these features based on the map's zoom level.
    /// </remarks>
    public SceneryLayers _sceneryLayers { get; set; }

    /// <summary>
    ///     Local player's map.
    /// </summary>
    public Mapsui.Map Map { get; set; }

    private void RegisterTimers()
    {
        _remoteFlightUpdateTimer = new Timer();
        _remoteFlightUpdateTimer.Interval = TimeSpan.FromSeconds(30).TotalMilliseconds;
        _remoteFlightUpdateTimer.Elapsed += HandleRemoteFlightUpdateTimer;
        _remoteFlightUpdateTimer.Start();
    }

    /// <summary>
    ///     Handles the sim manager’s telemetry event by updating player location and map-related states.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data containing telemetry information.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    private Task SimManagerOnTelemetryEvent(object sender, TelemetryEventArgs args)
    {
        rwl.AcquireReaderLock(TimeSpan.FromMilliseconds(30));

        try
        {
            if (Pirep == null)
            {
                Log.Warning("LiveMapViewModel: No PIREP set in telemetry callback");
                return Task.CompletedTask;
            }

            if (DateTime.UtcNow - _lastMapUpdateTime < TimeSpan.FromMilliseconds(100))
                return Task.CompletedTask; // Throttle updates to max 10 per second

            _lastLocation = args.Data;
            _lastMapUpdateTime = DateTime.UtcNow;
            _playerLayers?.UpdatePlayerLocation(args);

            // Let the PlayerLayers manager handle the following logic
            if (FollowFlight && _playerLayers != null) _playerLayers.CenterOnPlayer(true);

            
            
            UpdateMapElements(Pirep);
            return Task.CompletedTask;
        }
        finally
        {
            rwl.ReleaseReaderLock();
        }
    }

    /// <summary>
    ///     Sets and configures the map control instance for the live map view.
    /// </summary>
    /// <param name="mapControl">The map control instance to be configured and set.</param>
    [MemberNotNull(nameof(Map))]
    public void SetMapControl(MapControl mapControl)
    {
        Map = MapConfig.ConfigureMap();
        mapControl.Map = Map;

        _hoverTextLayer = new WritableLayer { Name = "HoverTextLayer", Style = null };
        _sceneryLayers = new SceneryLayers(Map, Map.Navigator);
        _remoteMapLayers = new RemoteMapLayers(Map, Map.Navigator);
        _playerLayers = new PlayerLayers(Map, Map.Navigator) { FollowFlight = FollowFlight };

        if (_hoverTextLayer != null) Map.Layers.Add(_hoverTextLayer);

        // register local reference
        MapConfig.PlayerLayers = _playerLayers;
        MapConfig.RemoteLayers = _remoteMapLayers;
        MapConfig.SceneryLayers = _sceneryLayers;

        Map.ViewportInitialized += MapControlOnViewportInitialized;
        Map.Navigator.ViewportChanged += NavigatorOnViewportChanged;
        mapControl.Map = Map;
        MapControl = mapControl;
    }

    private void NavigatorOnViewportChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (!FollowFlight) return;

        _recenterViewportChangedTimer?.Stop();
        _recenterViewportChangedTimer = new Timer(TimeSpan.FromMilliseconds(50));
        _recenterViewportChangedTimer.AutoReset = false;
        _recenterViewportChangedTimer.Enabled = true;
        _recenterViewportChangedTimer.Elapsed += (sender, args) => { _playerLayers?.CenterOnPlayer(true); };
    }

    /// <summary>
    ///     Handles the event raised when the map control's viewport is initialized.
    /// </summary>
    /// <param name="sender">
    ///     The source of the event, typically the map control or its associated object.
    /// </param>
    /// <param name="eventArgs">
    ///     The event data associated with the viewport initialization event.
    /// </param>
    private void MapControlOnViewportInitialized(object? sender, EventArgs eventArgs)
    {
        // ref https://github.com/Mapsui/Mapsui/blob/fd7f8e97330bd927318eaa79987987c12b037f26/Mapsui.Rendering.Skia/MapRenderer.cs#L116-L119
        MapControl.Map.Navigator.ZoomToPanBounds();
    }

    /// <summary>
    /// Registers and manages various listeners and subscriptions within the LiveMapViewModel instance.
    /// </summary>
    /// <param name="disposable">
    /// A composite disposable that aggregates all disposable resources representing the subscriptions managed
    /// by this method. This ensures proper cleanup and disposal of resources once they are no longer needed.
    /// </param>
    private void RegisterListeners(CompositeDisposable disposable)
    {
        this.WhenAnyValue(x => x._appManager.Session)
            .SelectMany(async session =>
            {
                if (session?.Pirep is null)
                {
                    await ClearFlight();
                    return Unit.Default;
                }

                await LoadingLock.WaitAsync();
                try
                {
                    await LoadPirep(session.Pirep);
                }
                finally
                {
                    LoadingLock.Release();
                }
                return Unit.Default;
            })
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe()
            .DisposeWith(disposable);

        // Get data from sim and do some map actions
        var telemetry = new SerialDisposable().DisposeWith(disposable);
        this.WhenAnyValue(x => x._appManager.SimManager)
            .WhereNotNull()
            .Subscribe(manager =>
            {
                // Subscribe to telemetry, leaving the previous sim manager's
                manager.TelemetryEvent += SimManagerOnTelemetryEvent;
                telemetry.Disposable = Disposable.Create(() => manager.TelemetryEvent -= SimManagerOnTelemetryEvent);
            })
            .DisposeWith(disposable);

        this.WhenAnyValue(x => x._appManager.User)
            .WhereNotNull()
            .SelectMany(async user =>
            {
                await LoadingLock.WaitAsync();
                try
                {
                    return UpdateUser(user);
                }
                finally
                {
                    LoadingLock.Release();
                }
            })
            .ObserveOnDispatcher()
            .Subscribe()
            .DisposeWith(disposable);

        this.WhenAnyValue(
                x => x.FollowFlight,
                x => x._playerLayers)
            .ObserveOnDispatcher()
            .Subscribe(tuple =>
            {
                var (follow, plane) = tuple;
                if (plane != null)
                    plane.FollowFlight = follow;
            })
            .DisposeWith(disposable);

        this.WhenAnyValue(x => x.Pirep.State)
            .WhereNotNull()
            .SubscribeOnDispatcher()
            .Subscribe(state =>
            {
                FlightState = state.ToStringFast();
            })
            .DisposeWith(disposable);

        // Update theme here
        AppConfig
            .Instance
            .Settings
            .WhenAnyValue(x => x.UserTheme)
            .WhereNotNull()
            .DistinctUntilChanged()
            .Do(theme =>
            {
                if (theme == UserTheme.System)
                    theme = ThemeManagerProxy.Current.ApplicationTheme == ApplicationTheme.Light
                        ? UserTheme.Light
                        : UserTheme.Dark;

                MapLayersBase.UserTheme = theme;
                MapConfig.MapLayerUpdateLightDarkMode(Map, theme);
            })
            .Subscribe()
            .DisposeWith(disposable);
    }

    // Placeholder for UpdateUser
    private Task<Unit> UpdateUser(User user)
    {
        return Task.FromResult(Unit.Default);
    }

    /// <summary>
    ///     Represents the command used to open the debug window in the application.
    /// </summary>
    /// <remarks>
    ///     The <see cref="OpenDebugWindowCommand" /> is an asynchronous relay command designed to
    ///     handle the operation of opening the debug window within the application. It allows
    ///     binding to UI elements, enabling execution of the debug window logic with appropriate support
    ///     for asynchronous operations.
    /// </remarks>
    [RelayCommand]
    private Task OpenDebugWindow()
    {
        _uiStateService.OpenDataWindow();

        return Task.CompletedTask;
    }

    /// <summary>
    ///     Displays hover text associated with a specific geographic feature on the map.
    /// </summary>
    /// <param name="point">The geographic point where the hover event occurred.</param>
    /// <param name="feature">The feature whose hover text is to be displayed.</param>
    private void ShowHoverText(MPoint point, IFeature feature)
    {
        _hoverTextLayer?.Add(feature);
        _hoverTextLayer?.DataHasChanged();
    }

    /// <summary>
    ///     Loads and processes a PIREP (Pilot Report) to update the map layers, display airport features, flight paths,
    ///     and player locations.
    /// </summary>
    /// <param name="pirep">The PIREP object containing details about the flight, including departure and arrival airports, flight plan, and player location.</param>
    /// <remarks>
    ///     This method performs the following operations:
    ///     - Validates if the provided PIREP is not null.
    ///     - Draws airport features for departure and arrival airports if available.
    ///     - Loads and updates the player plane's location from the last recorded telemetry point, falling back to the features location as default center.
    ///     - Adds the flight plan's dynamic route layer to the player plane.
    ///     - Adjusts the map viewport to center on the flight plan bounding box if available or on the default center.
    /// </remarks>
    private Task LoadPirep(Pirep pirep)
    {
        if (pirep == null)
        {
            Log.Warning("LiveMapViewModel::LoadPirep: pirep is null");
            Pirep = null;
            return Task.CompletedTask;
        }

        // Update the Pirep manually from db
        Pirep = pirep;
        _playerLayers?.LoadPirep(Pirep);

        // Draw departure / arrival airport features
        if (Pirep.DepartureAirport != null)
            _sceneryLayers.DrawAirportFeatures(Pirep.DepartureAirport);

        if (Pirep.ArrivalAirport != null)
            _sceneryLayers.DrawAirportFeatures(Pirep.ArrivalAirport);

        if (pirep.FlightPlan != null) _playerLayers?.LoadFlightPlan(pirep.FlightPlan);
        UpdateMapElements(Pirep);

        var lastLocation = Pirep.Acars.LastOrDefault();
        if (lastLocation != null)
            _playerLayers?.UpdatePlayerLocation(new TelemetryEventArgs { Data = lastLocation.AcarsData, LogType = lastLocation.LogType });
        else // Set the center to Features location if presets
            if (Pirep.Features != null)
            MapConfig.DefaultCenter = Pirep.Features.Location.ToMPoint();

        if (_playerLayers?.FlightPlanBoundingBox != null)
        {
            Log.Verbose("Map: Calculated bounding box for flight plan");
            _playerLayers.CenterOnBoundingBox(_playerLayers.FlightPlanBoundingBox);
        }
        else if (MapConfig.DefaultCenter != null)
        {
            Log.Verbose("Map: Found at least one point to center on, {point}", MapConfig.DefaultCenter);
            _playerLayers?.CenterOn(MapConfig.DefaultCenter, true);
        }
            
        
        return Task.CompletedTask;
    }

    /// <summary>
    ///     Updates UI elements related to the map and flight status based on the provided PIREP (Pilot Report) information.
    /// </summary>
    /// <param name="pirep">The PIREP object containing information about the flight, including elapsed time and flight state.</param>
    private void UpdateMapElements(Pirep? pirep)
    {
        if (pirep == null)
        {
            UpdateFlightProgress("0:00", UnitsNet.Length.Zero, PirepState.Initialized);
            return;
        }

        // Convert the current time to a time span.
        var elapsedTime = pirep.ElapsedTime;
        if (elapsedTime == TimeSpan.Zero)
            return; // No need to update if the elapsed time is zero

        var hours = elapsedTime.Hours.ToString().PadLeft(2, '0');
        var minutes = elapsedTime.Minutes.ToString().PadLeft(2, '0');
        var time = $"{hours}:{minutes}";

        var distance = pirep.Acars.GetDistance();

        UpdateFlightProgress(time, distance, pirep.State);
    }

    // Separate method to update flight progress information
    private void UpdateFlightProgress(string flightTime, UnitsNet.Length distance, PirepState state)
    {
        DispatcherHelper.RunOnMainThread(() =>
        {
            FlightTime = $"{flightTime}/{distance.NauticalMiles:F2}";
            FlightState = state.ToStringFast();
        });
    }

    // Separate method to update flight state
    private void UpdateFlightState(PirepState state)
    {
        DispatcherHelper.RunOnMainThread(() => { FlightState = state.ToStringFast(); });
    }

    /// <summary>
    ///     Handles the elapsed event of the timer used for updating remote flight data.
    /// </summary>
    /// <param name="sender">Represents the source of the event, typically the timer instance.</param>
    /// <param name="e">
    ///     An object that contains the event data related to the timer's elapsed event,
    ///     including the time the timer triggered.
    /// </param>
    private void HandleRemoteFlightUpdateTimer(object? sender, ElapsedEventArgs e)
    {
        if (!_apiClient.IsLoaded())
            return;

        if (AppConfig.Instance.AirlineConfig?.AcarsUpdateTimer == 0)
            // set to default of 300
            AppConfig.Instance.AirlineConfig.AcarsUpdateTimer = 300;

        if (AppConfig.Instance.AirlineConfig?.AcarsUpdateTimer < 10)
            AppConfig.Instance.AirlineConfig.AcarsUpdateTimer = 30;

        var span = DateTime.UtcNow - _remoteFlightUpdateTime;

        if (span.TotalSeconds > AppConfig.Instance.AirlineConfig?.AcarsUpdateTimer)
        {
            _remoteFlightUpdateTime = DateTime.UtcNow;
            Task.Run(LoadRemoteFlights);
        }
    }

    /// <summary>
    ///     Loads remote flights and updates map layers for patrons.
    /// </summary>
    private async Task LoadRemoteFlights()
    {
        if (!_apiClient.IsLoaded())
            return;

        if (!await Semaphore.WaitAsync(TimeSpan.FromMilliseconds(0)))
            return;

        try
        {
            var flights = await _apiClient.GetRemoteFlights();
            if (flights.Count == 0) return;

            // Remove current pirep, it's already on the map
            // Remove other invalid flights
            flights.RemoveAll(flight =>
            {
                if (_appManager.Session != null)
                    if (flight.RemoteId == Pirep?.RemoteId)
                        return true;

                // If any points are 0, it's invalid
                if (flight.Position.Latitude == 0 || flight.Position.Longitude == 0)
                    return true;

                if (_appManager.User == null)
                    return false;

                return _appManager.User.Ident == flight.User.Ident;
            });

            _remoteMapLayers.UpdateRemoteFlights(flights);
        }
        finally
        {
            Semaphore.Release();
        }
    }

    /// <summary>
    ///     Clears all flight data, markers, and map layers.
    /// </summary>
    private async Task ClearFlight()
    {
        await DispatcherHelper.RunOnMainThreadTask(ClearMarkers);
    }

    /// <summary>
    ///     Clears all map layers on the player plane and resets the player plane to a null state.
    /// </summary>
    private void ClearMarkers()
    {
        Pirep = null;

        if (_playerLayers != null)
            _playerLayers?.ClearAll();

        if (_remoteMapLayers != null)
            _remoteMapLayers.ClearAll();
    }

    /// <summary>
    ///     Disposes the resources used by the map control and its associated layers.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            _hoverTextLayer?.Dispose();
            _recenterViewportChangedTimer?.Dispose();
            _remoteFlightUpdateTimer.Dispose();
            _sceneryLayers.Dispose();
            _remoteMapLayers.Dispose();
            Map.Dispose();
        }
    }
    public ViewModelActivator Activator { get; } = new();

    public LiveMapViewModel(IAppManager appManager, IApiClient apiClient, IUIStateService uiStateService,
        IAirportService airportSvc)
    {
        _uiStateService = uiStateService;
        _airportSvc = airportSvc;
        
        _appManager = appManager;
        _apiClient = apiClient;

        this.WhenActivated(RegisterListeners);
        RegisterTimers();
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
