/*
 * Drives the flight-entry form. It keeps an AcarsForm plus the aircraft, airline, fare and
 * PIREP-field lists in step with the app manager, the remote airline config and the current
 * session, then hands a validated Pirep to the session manager. RegisterEvents wires reactive
 * subscriptions that live only while the view is active. A user or airline change refills the
 * lists, a flight pushed to LoadFlight is copied into a fresh AcarsForm, and a session's Pirep
 * rebuilds the form. A session that reports Deassigned clears everything through ResetForm.
 * StartPirep gates on the scenery-scan check, the free-flight policy and form validation, in that
 * order, before starting a session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using Acars.Client.Windows.ViewComponents.Snackbar;
using Acars.Client.Windows.ViewModels.Controls.Forms;
using Acars.Managers.Interfaces;
using Acars.Models.Client;
using Acars.Models.Client.Enums;
using Acars.Models.Remote;
using Acars.Services.Interfaces;
using Acars.SimClient.Events;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.VisualStudio.Threading;
using ReactiveUI;
using Serilog;
using BRILEVIO.Utilities;
using Wpf.Ui.Controls;
using ControlAppearance = Wpf.Ui.Controls.ControlAppearance;
using Task = System.Threading.Tasks.Task;

namespace Acars.Client.Windows.ViewModels.Controls;

public sealed partial class AcarsFormViewModel : ObservableValidator, IActivatableViewModel
{
    /// <summary>
    /// Injected services; _airportSvc is also passed into every AcarsForm this class creates.
    /// </summary>
    private readonly IAirportService _airportSvc;
    private readonly IAppManager _appManager;
    private readonly IAppService _appService;
    private readonly IFlightService _flightService;
    private readonly ISessionManager _sessionManager;
    private readonly ISnackbarService _snackbarService;


    [ObservableProperty] private string? _altIcao;
    /// <summary>
    /// Grouped and filtered view over AircraftList, built once in the constructor; code refills
    /// that same collection with Clear/Add instead of assigning a new one, which would leave this
    /// view pointing at the old list.
    /// </summary>
    [ObservableProperty] private ListCollectionView? _aircraftCollectionView;
    [ObservableProperty] private ObservableCollection<Aircraft> _aircraftList;
    [ObservableProperty] private List<Airline>? _airlines;
    [ObservableProperty] private bool _allowFreeFlights;
    [ObservableProperty] private string _actionButtonText = "Start Flight";
    [ObservableProperty] private bool _arrArrowVisible;
    [ObservableProperty] private bool _disableFreeFlights;
    [ObservableProperty] private Visibility _freeFlightsLabel = Visibility.Hidden;
    [ObservableProperty] private string? _distance;
    [ObservableProperty] private bool _dptArrowVisible;
    [ObservableProperty] private string? _flightPhase;
    [ObservableProperty] private bool _freeFlightsDisabled;
    /// <summary>
    /// Starts empty; StartPirep either fills it from the form or replaces it with the session's
    /// existing Pirep.
    /// </summary>
    [ObservableProperty] private Pirep _pirep = new();
    [ObservableProperty] private bool _readOnly;
    [ObservableProperty] private Visibility _pirepFieldsVisibility = Visibility.Visible;
    [ObservableProperty] private bool _showAircraftFields;
    [ObservableProperty] private bool _showFlightPath;
    [ObservableProperty] private Visibility _showPauseAtTod;
    [ObservableProperty] private bool _showPirepFields;
    [ObservableProperty] private string? _timeElapsed;
    [ObservableProperty] private User? _user;
    [ObservableProperty] private string? _aircraftFilterText;
    /// <summary>
    /// Replaced with a new instance by LoadFlightFromSearch, the session-Pirep handler and
    /// ResetForm rather than cleared field by field.
    /// </summary>
    [ObservableProperty] private AcarsForm _acarsForm;

    public AcarsFormViewModel(IAppManager appManager,
        IFlightService flightService,
        ISessionManager sessionManager,
        IAppService appService,
        ISnackbarService snackbarService,
        IUIStateService uiStateService,
        IAirportService airportSvc)
    {
        _airportSvc = airportSvc;
        _appManager = appManager;
        _appService = appService;
        _flightService = flightService;
        _sessionManager = sessionManager;
        _snackbarService = snackbarService;
        UiStateService = uiStateService;

        // AcarsForm and AircraftList must exist before the collection view is built, because the
        // filter assigned below reads both.
        AcarsForm = new AcarsForm(_airportSvc);
            AircraftList = new ObservableCollection<Aircraft>();
        Pirep = new Pirep();
        AircraftCollectionView = new ListCollectionView(AircraftList);
        // Groups the aircraft in the view by their SubfleetName property, so the list shows one
        // group per subfleet.
        AircraftCollectionView.GroupDescriptions?.Add(new PropertyGroupDescription("SubfleetName"));
        AircraftCollectionView.Filter = AircraftCollectionFilter;

        // Subscriptions in RegisterEvents run only while the view is activated and are disposed
        // through the CompositeDisposable on deactivation.
        Activator = new ViewModelActivator();
        this.WhenActivated(RegisterEvents);

        // If config already loaded, process it
        if (AppConfig.Instance.AirlineConfig != null) ConfigLoaded(AppConfig.Instance.AirlineConfig);
    }

    public IUIStateService UiStateService { get; }

    public ViewModelActivator Activator { get; }

    /// <summary>
    /// Sets up every reactive subscription; each is added to disposables so a later activation
    /// starts from a clean set.
    /// </summary>
    private void RegisterEvents(CompositeDisposable disposables)
    {
        // Populate aircraft fares
        this.WhenAnyValue(t => t.AcarsForm.Aircraft)
            .WhereNotNull()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(_ => { LoadAircraftFaresFromFlight(); })
            .DisposeWith(disposables);

        // If the departure & arrival airports are set, enable the button to show flight path
        this.WhenAnyValue(d => d.AcarsForm.DepartureAirport,
                a => a.AcarsForm.ArrivalAirport,
                (departure, arrival) => departure != null && arrival != null)
            .Where(x => x == true)
            .InvokeCommand(DisplayFlightPathCommand)
            .DisposeWith(disposables);

        // Filtering aircraft list
        this.WhenAnyValue(x => x.AircraftFilterText)
            .DistinctUntilChanged()
            .Do(searchTerm => { AircraftCollectionView.Refresh(); })
            .Subscribe()
            .DisposeWith(disposables);

        // Populate the airlines list from the app manager
        this.WhenAnyValue(x => x._appManager.Airlines)
            .WhereNotNull()
            .Subscribe(airlines =>
            {
                // Keeps a sorted copy by airline name; the user's airline is then preselected from
                // it.
                Airlines = airlines
                    .OrderBy(a => a.Name)
                    .ToList();

                // Without a user there is no default airline to pick; this subscription fires on
                // airline-list changes only, so a user arriving later does not rerun it.
                if (User == null)
                    return;

                try
                {
                    // First throws InvalidOperationException when no airline matches, which is
                    // swallowed and leaves the selection as it was; a user without an airline
                    // raises NullReferenceException and falls back to the first airline by name.
                    AcarsForm.Airline = Airlines.First(a => a.RemoteId == User.Airline.RemoteId);
                }
                catch (NullReferenceException)
                {
                    Log.Error("User is missing airline, was it deleted?");
                    AcarsForm.Airline = Airlines.First();
                }
                catch (InvalidOperationException)
                {
                    // ignored
                }
            }).DisposeWith(disposables);

        // Populate the user and user's aircraft
        this.WhenAnyValue(x => x._appManager.User)
            .WhereNotNull()
            .Subscribe(user =>
            {
                // A ListCollectionView is tied to the UI thread, so the user and the aircraft list
                // are updated on the main thread.
                DispatcherHelper.RunOnMainThread(() =>
                {
                    User = user;
                    // We use a list so we can filter the OC
                    AircraftList.Clear();
                    // Unpack the subfleets into a list of aircraft
                    user.Aircraft.ForEach(AircraftList.Add);
                });
            })
            .DisposeWith(disposables);

        // Remote ACARS configuration object loaded from phpVMS
        AppConfig.Instance.WhenAnyValue(i => i.AirlineConfig)
            .WhereNotNull()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(ConfigLoaded)
            .DisposeWith(disposables);

        // Each new non-null flight placed in LoadFlight is loaded into the form on the main
        // thread; the Unit result only lets SelectMany await the async load.
        this.WhenAnyValue(x => x._appManager.LoadFlight)
            .WhereNotNull()
            .ObserveOn(RxApp.MainThreadScheduler)
            .SelectMany(async flight =>
            {
                await LoadFlightFromSearch(flight);
                return Unit.Default;
            })
            .Subscribe()
            .DisposeWith(disposables);

        // A session Pirep, such as one from a resumed flight, rebuilds the form from it and takes
        // the PIREP fields from the Pirep itself rather than from the config.
        this.WhenAnyValue(x => x._appManager.Session.Pirep)
            .WhereNotNull()
            .SubscribeOnDispatcher()
            .Subscribe(pirep =>
            {
                AcarsForm = new AcarsForm(_airportSvc);
                AcarsForm.PopulateFromPirep(pirep);
                LoadFieldsFromConfig(pirep);
            })
            .DisposeWith(disposables);

        // Holds the unhook action for the current session's StateChanged handler; assigning a new
        // Disposable disposes the previous one, so only the latest session keeps a handler
        // attached.
        var stateChanged = new SerialDisposable().DisposeWith(disposables);
        _appManager.WhenAnyValue(x => x.Session)
            .WhereNotNull()
            .Subscribe(session =>
                {
                    AsyncEventHandler<SessionStateChangedEventArgs> onStateChanged = async (_, args) =>
                    {
                        // Only a Deassigned change clears the form; other state changes are
                        // ignored here.
                        if (args.State == SessionStateChange.Deassigned)
                            await ResetForm();
                    };
                    session.StateChanged += onStateChanged;
                    stateChanged.Disposable = Disposable.Create(() => session.StateChanged -= onStateChanged);
                }
            ).DisposeWith(disposables);
    }

    /// <summary>
    /// Fired once both airports are set; the SimBrief or file flight plan distance is preferred,
    /// for example 1234.567 shows as "1234.57nm".
    /// </summary>
    [RelayCommand]
    private void DisplayFlightPath()
    {
        // Shows the flight-path area before the distance text is filled in.
        ShowFlightPath = true;

        // Calculate distance, which uses the SimbriefData method if available, falling back to coordinates if not
        if (AcarsForm.FlightPlan != null)
        {
            Distance = $"{AcarsForm.FlightPlan.Distance:F2}nm";
            return;
        }

        // Fallback to crow flies between the departure & arrival airports
        var distance = AcarsForm.DepartureAirport.Location
            .DistanceFrom(AcarsForm.ArrivalAirport.Location).NauticalMiles;
        Distance = $"{distance:F2}nm";
    }

    /// <summary>
    /// Returns true to keep an aircraft in the view: everything stays visible while the list is
    /// empty or an aircraft is already selected.
    /// </summary>
    private bool AircraftCollectionFilter(object? ac)
    {
        if (ac == null || AircraftList.Count == 0) return true;

        var aircraft = ac as Aircraft;

        // If there's an aircraft selected, show it anyway
        if (aircraft == null || AcarsForm.Aircraft != null) return true;

        // If filtering by airline
        var filterAirline = true;
        // When the config limits free flights to the airline's own aircraft and no flight is
        // loaded, an aircraft with AirlineId 5 is hidden while the selected airline's RemoteId is
        // 3.
        var config = AppConfig.Instance.AirlineConfig;
        if (config is { FreeFlightsAirlineAircraftOnly: true } && AcarsForm.Flight == null &&
            AcarsForm.Airline != null)
            filterAirline = AcarsForm.Airline.RemoteId == aircraft.AirlineId;

        // Filter by text
        if (string.IsNullOrEmpty(AircraftFilterText)) return filterAirline;

        // Both tests must pass; the text match is a case-insensitive substring of Ident, so "n12"
        // keeps an aircraft whose Ident is "N123AB".
        return filterAirline &&
               aircraft.Ident.Contains(AircraftFilterText, StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Runs from the constructor and again whenever AppConfig publishes an AirlineConfig; it only
    /// turns restrictions on, so a later config without them does not reset these flags.
    /// </summary>
    private void ConfigLoaded(AirlineConfig config)
    {
        if (config == null)
            return;

        // Disable free flights if set
        if (config.DisableFreeFlights)
        {
            // Marks free flights as off, shows the label and makes the form read-only; StartPirep
            // then requires a flight chosen from search or bids.
            FreeFlightsDisabled = true;
            FreeFlightsLabel = Visibility.Visible;
            ReadOnly = true;
        }

        // Pause at TOD
        if (config.DisableTodPause)
        {
            // Turns off TOD pause on the current form and hides its option.
            AcarsForm.TodPauseOn = false;
            ShowPauseAtTod = Visibility.Hidden;
        }

        // Called without a Pirep, so the field list comes from the config.
        LoadFieldsFromConfig();
    }

    /// <summary>
    /// Checks run in order and each failure shows a snackbar and returns without starting a
    /// session.
    /// </summary>
    public async Task StartPirep()
    {
        // Check if we're 'locked' and require a scenery scan
        if (await _appService.IsSceneryScanRequired())
        {
            _snackbarService.Show("Scenery Scan Required", "An update required rescanning the scenery",
                ControlAppearance.Info,
                new SymbolIcon(SymbolRegular.ArrowClockwise20), TimeSpan.FromSeconds(5));
            return;
        }

        // If free flights are disabled yet there's no loaded flight from search (the uninitialized state),
        // warn the user
        if (FreeFlightsDisabled)
            if (AcarsForm.Flight == null || string.IsNullOrEmpty(AcarsForm.Flight.RemoteId))
            {
                // A flight without a RemoteId is treated as not loaded from search or bids.
                _snackbarService.ShowError("Error", "Flight must be selected from search or bids", "");
                return;
            }

        // Validates every property of the form; GetErrors(null) then returns errors for all
        // properties, not one.
        AcarsForm.ValidateAllProperties();

        if (AcarsForm.GetErrors(null).Any())
        {
            _snackbarService.ShowError("Start Error", "Please correct the highlighted errors", "");
            return;
        }

        Log.Information("Validation passed, starting new session");

        var validPirep = false;

        try
        {
            // A Pirep already held by the session is reused as is and flagged with validPirep;
            // otherwise the form is copied into the view model's Pirep.
            if (_appManager.Session?.Pirep != null)
            {
                // If a PIREP object already exists (probably a resumed flight), use it
                Pirep = _appManager.Session.Pirep;
                validPirep = true;
            }
            else
            {
                // PopulateToPirep may throw ArgumentException, whose message is shown to the user;
                // any other exception is only logged.
                AcarsForm.PopulateToPirep(Pirep);
            }
        }
        catch (ArgumentException excep)
        {
            _snackbarService.ShowError("Error", excep.Message, "");
            return;
        }
        catch (Exception e)
        {
            Log.Error(e, "Error creating PIREP instance");
            return;
        }

        // Passes validPirep as true only when the session's existing Pirep was reused.
        await _sessionManager.StartPirep(Pirep, validPirep);
    }

    [RelayCommand]
    private void FareEdited()
    {
    }

    [RelayCommand]
    private void PirepFieldEdited()
    {
    }

    /// <summary>
    /// Rebuilds the form's fare list from the selected aircraft and sets ShowAircraftFields from
    /// the result; it runs on each aircraft change and at the end of LoadFlightFromSearch.
    /// </summary>
    private void LoadAircraftFaresFromFlight()
    {
        // The list is cleared first, so an aircraft without fares leaves it empty.
        AcarsForm.Fares.Clear();

        if (AcarsForm.Aircraft?.Fares == null || AcarsForm.Aircraft.Fares.Count == 0)
            return;

        foreach (var fare in AcarsForm.Aircraft.Fares)
        {
            Log.Information($"Loading fares, name={fare.Name}");

            // IsNullOrWhiteSpace already covers empty names; unnamed fares are left out of the
            // form.
            if (string.IsNullOrEmpty(fare.Name) || string.IsNullOrWhiteSpace(fare.Name))
            {
                Log.Debug("Fare with blank/empty name, skipping");
                continue;
            }

            // If the flight has a load factor & the fare count is 0 (not set), fill it in
            var count = fare.Count;
            // Without a positive load factor the fare's own count is used unchanged and the
            // capacity cap below is not applied.
            if (AcarsForm.Flight?.LoadFactor > 0)
            {
                Log.Verbose(
                    $"Using fare with a load factor, {AcarsForm.Flight.LoadFactor}, variance={AcarsForm.Flight.LoadFactorVariance}");
                // If the value isn't set (or 0), generate it
                if (count == 0)
                {
                    // A random load is drawn only for fares whose count is still 0; because Count
                    // is written back to the fare, a later call keeps that value instead of
                    // drawing again.
                    var random = new Random();
                    // With LoadFactor 80 and variance 10, min is 70 and max is 91, so Next returns
                    // 70 to 90.
                    var min = (int)(AcarsForm.Flight.LoadFactor - AcarsForm.Flight.LoadFactorVariance);
                    var max = (int)(AcarsForm.Flight.LoadFactor + AcarsForm.Flight.LoadFactorVariance + 1);

                    // safety
                    if (min > max)
                    {
                        // Falls back to a 50–99 percent range when a negative variance makes min
                        // exceed max.
                        min = 50;
                        max = 100;
                    }

                    var result = random.Next(min, max); // max range is exclusive
                    // LoadFactor plus variance can pass 100, so the load is capped at 100 percent.
                    if (result > 100) result = 100;

                    var calcLoad = result / 100d;
                    // With capacity 150 and a result of 85, the count is Math.Round(127.5), which
                    // is 128.
                    count = (int)Math.Round(fare.Capacity * calcLoad);
                }

                // don't exceed the max capacity
                if (count > fare.Capacity) count = fare.Capacity;
            }

            // Value and Count are both set on the aircraft's own fare object, which is then added
            // to the form.
            fare.Value = count;
            fare.Count = count;
            Log.Verbose($"Setting fare {fare.Name}, count={fare.Count}");
            AcarsForm.Fares.Add(fare);
        }

        // The fare section is shown only when at least one named fare was added.
        ShowAircraftFields = AcarsForm.Fares.Count > 0;
    }

    /// <summary>
    /// Fills the form's PIREP fields from the config, or from the given Pirep; whether the section
    /// shows depends on the config's field list even when the Pirep's list is used.
    /// </summary>
    private void LoadFieldsFromConfig(Pirep? pirep = null)
    {
        // Cleared up front so the early return below also leaves no stale fields.
        AcarsForm.PirepFields.Clear();

        if (AppConfig.Instance.AirlineConfig.Fields == null || AppConfig.Instance.AirlineConfig.Fields.Count == 0)
        {
            PirepFieldsVisibility = Visibility.Hidden;
            return;
        }

        // A resumed Pirep keeps its own field values instead of the config's defaults.
        var fields = pirep == null ? AppConfig.Instance.AirlineConfig.Fields : pirep.PirepFields;

        PirepFieldsVisibility = Visibility.Visible;
        AcarsForm.PirepFields.Clear();
        foreach (var field in fields)
            AcarsForm.PirepFields.Add(field);

        // Reflects what was actually added.
        ShowPirepFields = AcarsForm.PirepFields.Count > 0;
    }

    /// <summary>
    /// Lets the user pick a flight plan file through a WinForms dialog; any exception while loading
    /// is logged and the form keeps its current values.
    /// </summary>
    [RelayCommand]
    private async Task LoadFlightFromFile()
    {
        // The using declaration disposes the dialog when the method returns.
        using var dialog = new OpenFileDialog
        {
            Filter = @"Flight Plan Files (*.pln, *.fms, *.xml)|*.pln;*.fms;*.xml"
        };

        try
        {
            if (dialog.ShowDialog() != DialogResult.OK)
                return;

            // The service returns null on a failed load, which is reported to the user instead of
            // being applied.
            AcarsForm.FlightPlan = await _flightService.LoadFlightPlanFromFile(dialog.FileName);

            if (AcarsForm.FlightPlan == null)
            {
                _snackbarService.ShowError("Error", "Error loading flight plan, please see logs", "");
                return;
            }

            // Set the ICAOs in the flight form from what was set in the fmc
            AcarsForm.DepartureIcao = AcarsForm.FlightPlan.DepartureAirportICAO;
            AcarsForm.ArrivalIcao = AcarsForm.FlightPlan.ArrivalAirportICAO;
            AcarsForm.AltIcao = AcarsForm.FlightPlan.AltICAO ?? "";
            AcarsForm.Route = AcarsForm.FlightPlan.Route;

            // Records which plan format was loaded, in lower case.
            SentryMetrics.Event("flight.plan.loaded",
                new Dictionary<string, string>
                {
                    { "flightplan_type", AcarsForm.FlightPlan.FlightPlanType.ToStringFast().ToLower() }
                });
        }
        catch (Exception e)
        {
            Log.Error(e, "Load Flight Error");
        }
    }

    /// <summary>
    /// Builds a fresh form from a flight chosen in search or bids, then loads its plan, aircraft,
    /// PIREP fields and fares in that order.
    /// </summary>
    private async Task LoadFlightFromSearch(Flight flight)
    {
        // With no airline list yet, the flight's own airline becomes the only entry so the lookup
        // below can match it.
        if (Airlines == null || Airlines.Count == 0)
            Airlines = [flight.Airline];

        Log.Information($"Loading flight, ID={flight.RemoteId}");

        AcarsForm = new AcarsForm(_airportSvc);
        AcarsForm.Flight = flight;
        // Find returns null when the flight's airline is not in the list, leaving the form without
        // an airline.
        AcarsForm.Airline = Airlines.Find(al => al.RemoteId == flight.Airline.RemoteId);
        AcarsForm.FlightNumber = flight.FlightNumber;
        AcarsForm.RemoteFlightId = flight.RemoteId;
        AcarsForm.FlightType = flight.FlightType;
        AcarsForm.RouteCode = flight.RouteCode;
        AcarsForm.RouteLeg = flight.RouteLeg;
        AcarsForm.DepartureIcao = flight.DepartureICAO;
        AcarsForm.ArrivalIcao = flight.ArrivalICAO;
        AcarsForm.AltIcao = flight.AltICAO ?? "";
        AcarsForm.Route = flight.Route ?? "";

        // If we've got a simbrief OFP, use that info to build the flight plan
        if (flight.SimBrief != null)
        {
            Log.Information($"Loading flight plan from Simbrief, SimBrief.ID={flight.SimBrief.Id}");
            try
            {
                // If this throws, the message is shown and the method stops, so aircraft, fields
                // and fares are not loaded for that flight.
                AcarsForm.FlightPlan = await _flightService.LoadFromSimbrief(flight.SimBrief);
            }
            catch (Exception e)
            {
                _snackbarService.ShowError("Error", e.Message, "");

                return;
            }

            // A SimBrief plan overrides the flight's airports, alternate and route and is also
            // published to the app manager.
            if (AcarsForm.FlightPlan != null)
            {
                // Set the ICAOs in the flight form from what was set in the fmc
                AcarsForm.DepartureIcao = AcarsForm.FlightPlan.DepartureAirportICAO;
                AcarsForm.ArrivalIcao = AcarsForm.FlightPlan.ArrivalAirportICAO;
                AcarsForm.AltIcao = AcarsForm.FlightPlan.AltICAO ?? "";
                AcarsForm.Route = AcarsForm.FlightPlan.Route;
                _appManager.Flightplan = AcarsForm.FlightPlan;
            }
            else
            {
                _snackbarService.ShowError("Error", "Error loading SimBrief flightplan, see logs", "");
            }

            if (flight.SimBrief.Subfleet != null &&
                flight.SimBrief.Subfleet.Aircraft != null /* most likely case? */)
            {
                // For each aircraft, add the fares from the subfleet
                flight.SimBrief.Subfleet.Aircraft.ForEach(a =>
                {
                    // Each aircraft from the SimBrief subfleet gets the subfleet's fares, which
                    // LoadAircraftFaresFromFlight reads.
                    a.Fares = flight.SimBrief.Subfleet.Fares;
                });

                // Put the Subfleet object into the list of Aircraft & Subfleets
                flight.Subfleets = [flight.SimBrief.Subfleet];
            }
            else
            {
                Log.Information($"Simbrief {flight.SimBrief.Id} missing subfleet information, skipping");
            }
        }
        // Otherwise, we'll make one up and GCD it
        else
        {
            // Without SimBrief, a simple departure-to-arrival plan is built from airport data; if
            // either airport lookup returns null, the form has no flight plan.
            Log.Information("No flight plan found, adding in generic");
            var dep = await _airportSvc.GetAirportFromApi(flight.DepartureICAO);
            var arr = await _airportSvc.GetAirportFromApi(flight.ArrivalICAO);
            if (dep != null && arr != null) AcarsForm.FlightPlan = new FlightPlan(dep, arr);
            AcarsForm.Route = flight.Route ?? "";
        }

        // Load aircraft
        if (flight.Aircraft.Count == 0)
        {
            // The aircraft list is left as it was when the flight has no aircraft.
            _snackbarService.ShowError("Warning", "There are no aircraft available for this flight", "");
        }
        else
        {
            // We use a list so we can filter the OC
            AircraftList.Clear();
            // Refills the same collection so the grouped view keeps working.
            flight.Aircraft.ForEach(AircraftList.Add);

            // If there's only one aircraft to select just set it directly
            if (AircraftList.Count == 1)
                AcarsForm.Aircraft = AircraftList[0];
        }

        // Must run before the flight's own fields are added, since it clears PirepFields first.
        LoadFieldsFromConfig();

        // If the flight has any field values, add them in
        if (flight.Fields is { Count: > 0 })
            foreach (var fieldKeyValue in flight.Fields)
            {
                Log.Information($"Loading fields from flight, name={fieldKeyValue.Key}, value={fieldKeyValue.Value}");
                // FromFlight marks values that come from the flight rather than from the user.
                var field = new PirepField
                {
                    Name = fieldKeyValue.Key,
                    Value = fieldKeyValue.Value,
                    FromFlight = true // This will prevent a user from changing it from the app
                };
                AcarsForm.PirepFields.Add(field);
            }

        // Recomputed because flight fields may have been added after the config ones.
        ShowPirepFields = AcarsForm.PirepFields.Count > 0;

        // Fares use the flight's load factor, so they are loaded after Flight is set.
        LoadAircraftFaresFromFlight();
        _snackbarService.ShowSuccess($"Flight {flight.Ident} Loaded", "");
    }

    /// <summary>
    /// The form's "clear flight" button: drops the loaded flight and its plan, unless a flight is under way.
    /// </summary>
    public Task ClearFlight() => _appManager.Session == null ? ResetForm() : Task.CompletedTask;

    /// <summary>
    /// Drops the flight, plan, Pirep and session and starts a blank form; it runs from ClearFlight
    /// and when a session is deassigned.
    /// </summary>
    private async Task ResetForm()
    {
        AcarsForm.Flight = null;
        AcarsForm.FlightPlan = null;
        Pirep = new Pirep();
        // Setting Session to null also means ClearFlight will reset the form again on the next
        // call.
        _appManager.Session = null;
        // A new form with flight type "J" and empty route code and leg replaces the old one.
        AcarsForm = new AcarsForm(_airportSvc)
        {
            FlightType = "J",
            RouteCode = "",
            RouteLeg = ""
        };

        // We use a list so we can filter the OC
        if (_appManager.User?.Aircraft != null)
        {
            AircraftList.Clear();
            // Unpack the subfleets into a list of aircraft
            _appManager.User.Aircraft.ForEach(AircraftList.Add);
        }

        try
        {
            // Reloads the application from the stored profile; a failure is shown to the user and
            // does not undo the reset.
            await _appService.LoadApplicationFromProfile(AppConfig.Instance.Profile);
        }
        catch (Exception e)
        {
            _snackbarService.ShowError("Error", e.Message, "");
        }
    }
}
