/*
 * Holds the editable flight details for a PIREP form, checks them with data-annotation attributes,
 * and copies them into or out of a Pirep. The constructor starts watchers on the departure and
 * arrival ICAO text. Each settled, non-empty value is looked up through the airport service, and
 * the result is stored in the matching airport property. PopulateToPirep needs both lookups to
 * have succeeded, because it refuses to run while either airport is null. It then copies the
 * fields, fares and custom fields and attaches a loaded or generated flight plan.
 * PopulateFromPirep does the reverse when a flight is resumed, and it replaces the fare list.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Reactive;
using System.Reactive.Linq;
using Acars.Client.Windows.ViewModels.Controls.Validators;
using Acars.Models;
using Acars.Models.Client;
using Acars.Models.SimObjects;
using Acars.Services.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using ReactiveUI;
using Serilog;

namespace Acars.Client.Windows.ViewModels.Controls.Forms;

public partial class AcarsForm : Form
{
    /// <summary>
    /// Used only by the ICAO watchers to turn typed codes into Airport objects.
    /// </summary>
    private readonly IAirportService _airportSvc;

    // Defaults
    [ObservableProperty]
    [Required(ErrorMessage = "You must select an aircraft")]
    private Aircraft? _aircraft;

    /// <summary>
    /// NotifyDataErrorInfo makes the generated setter validate the new value against the attributes
    /// here, so errors appear as soon as the field changes.
    /// </summary>
    [ObservableProperty]
    [NotifyDataErrorInfo]
    [Required(ErrorMessage = "You must select an airline")]
    private Airline? _airline;

    /// <summary>
    /// The typed code drives ArrivalAirport through the watcher, so this text and ArrivalAirport
    /// can briefly disagree until the lookup finishes.
    /// </summary>
    [ObservableProperty]
    [Required(ErrorMessage = "An ICAO must be entered")]
    [ValidateAirport]
    [NotifyDataErrorInfo]
    private string _arrivalIcao = "";

    [ObservableProperty]
    private Airport? _arrivalAirport;

    /// <summary>
    /// Same pairing as the arrival code, feeding DepartureAirport.
    /// </summary>
    [ObservableProperty]
    [Required(ErrorMessage = "An ICAO must be entered")]
    [ValidateAirport]
    [NotifyDataErrorInfo]
    private string _departureIcao = "";

    [ObservableProperty]
    private Airport? _departureAirport;

    /// <summary>
    /// ValidateFares checks the whole collection. Replacing the collection triggers validation, but
    /// editing an item inside it does not go through this setter.
    /// </summary>
    [ObservableProperty]
    [ValidateFares]
    [NotifyDataErrorInfo]
    private ObservableCollection<Fare> _fares = [];

    /// <summary>
    /// Nullable so an empty box can fail Required. PopulateToPirep sends 0 when it is still null.
    /// </summary>
    [ObservableProperty]
    [Required(ErrorMessage = "A flight number is required")]
    [NotifyDataErrorInfo]
    private int? _flightNumber;

    /// <summary>
    /// MinLength and MaxLength of 1 together allow exactly one character: "J" passes, "JJ" fails
    /// MaxLength and "" fails Required.
    /// </summary>
    [ObservableProperty]
    [Required]
    [MinLength(1, ErrorMessage = "Invalid flight type")]
    [MaxLength(1, ErrorMessage = "Invalid flight type")]
    [NotifyDataErrorInfo]
    private string _flightType = "J";

    [ObservableProperty]
    private string _notes = "";

    [ObservableProperty]
    [NotifyDataErrorInfo]
    [ValidateFields]
    private ObservableCollection<PirepField> _pirepFields = [];

    // Setters/getters
    [ObservableProperty]
    private bool _readOnly;

    [ObservableProperty]
    private string _remoteFlightId = "";

    // From the UI we only have departure/arrival airport and route. Create flight plan on submit for pirep.
    [ObservableProperty]
    private string _route = "";

    [ObservableProperty]
    private string _routeCode = "";

    [ObservableProperty]
    private string _routeLeg = "";

    [ObservableProperty]
    private string _altIcao = "";

    [ObservableProperty]
    private string _arrIcaoName = "";
    [ObservableProperty]
    private string _depIcaoName = "";

    /// <summary>
    /// Passed straight through to and from the Pirep.
    /// </summary>
    [ObservableProperty]
    private Flight? _flight;

    /// <summary>
    /// When set, it is used as the PIREP's plan. When null, a plan is built from the two airports
    /// on submit.
    /// </summary>
    [ObservableProperty]
    private FlightPlan? _flightPlan;

    [ObservableProperty]
    private bool _ignoreLightsRules;

    [ObservableProperty]
    private int _todPauseDistance;

    [ObservableProperty]
    private bool _todPauseOn;

    public AcarsForm(IAirportService airportSvc)
    {
        // Assigned before RegisterListeners, because the watcher lambdas call this service.
        _airportSvc = airportSvc;
        // WhenAnyValue emits the current value at once, but the empty initial ICAO strings are
        // filtered out, so no lookup runs at construction.
        RegisterListeners();
    }

    // https://stackoverflow.com/questions/64214004/bind-departure-airport-name-from-icao-code-live/64218992#64218992
    private void RegisterListeners()
    {
        // Departure ICAO update watcher
        this.WhenAnyValue(t => t.DepartureIcao)
            .Throttle(TimeSpan.FromMilliseconds(500))
            .Where(v => !string.IsNullOrEmpty(v))
            .Select(async icao =>
            {
                // Throttle passes a value only after 500 ms without a change, so typing K, KJ,
                // KJF, KJFK quickly produces a single lookup for KJFK.
                try
                {
                    DepartureAirport = await _airportSvc.GetAirportFromApi(icao);
                }
                catch (Exception e)
                {
                    // A failed lookup clears the airport, which makes a later PopulateToPirep
                    // throw rather than submit a stale airport.
                    DepartureAirport = null;
                    Log.Error("Departure airport not loaded: {error}", e.Message);
                    return Unit.Default;
                }

                // The service may return null for an unknown code, which is logged separately from
                // a thrown error.
                if (DepartureAirport == null)
                {
                    Log.Error("Departure airport not found");
                    return Unit.Default;
                }

                Log.Debug("Departure airport loaded: {airport}", DepartureAirport);
                return Unit.Default;
            })
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe();

        // Arrival ICAO un update watcher
        this.WhenAnyValue(t => t.ArrivalIcao)
            .Throttle(TimeSpan.FromMilliseconds(500))
            .Where(v => !string.IsNullOrEmpty(v))
            .SelectMany(async icao =>
            {
                // The arrival watcher repeats the departure logic, and the Where filter means
                // clearing the box leaves the last found airport in place.
                try
                {
                    ArrivalAirport = await _airportSvc.GetAirportFromApi(icao);
                }
                catch (Exception e)
                {
                    ArrivalAirport = null;
                    Log.Error("Arrival airport not loaded: {error}", e.Message);
                    return Unit.Default;
                }

                if (ArrivalAirport == null)
                {
                    Log.Error("Arrival airport not found");
                    return Unit.Default;
                }

                Log.Debug("Arrival airport loaded: {airport}", ArrivalAirport);
                return Unit.Default;
            })
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe();

    }

    // Functions used by pages
    public void PopulateToPirep(Pirep pirep)
    {
        // Both airports come from the asynchronous lookups, so this guards against submitting
        // before they complete or after they fail.
        if (DepartureAirport == null || ArrivalAirport == null)
        {
            throw new ArgumentException("Departure and arrival airports must be valid");
        }

        pirep.Airline = Airline;
        pirep.Aircraft = Aircraft;
        pirep.TodPauseOn = TodPauseOn;
        pirep.DepartureIcao = DepartureIcao;
        pirep.DepartureAirport = DepartureAirport;
        pirep.ArrivalIcao = ArrivalIcao;
        pirep.ArrivalAirport = ArrivalAirport;
        pirep.AltIcao = AltIcao;
        pirep.Notes = Notes;
        pirep.IgnoreLightsRules = IgnoreLightsRules;
        pirep.RemoteFlightId = RemoteFlightId;
        pirep.Flight = Flight;
        pirep.FlightNumber = FlightNumber.GetValueOrDefault();
        pirep.FlightType = FlightType;
        pirep.RouteCode = RouteCode;
        pirep.RouteLeg = RouteLeg;
        // SimType is read from the app profile rather than from the form, and it must be set
        // before the data buffer is told about it on the next line.
        pirep.SimType = AppConfig.Instance.Profile.SimType;
        pirep.DataBuffer.SetSimType(pirep.SimType);
        pirep.UseRealTime = AppConfig.Instance.AirlineConfig.UseRealTime;

        // Save fares to PIREP
        SaveAircraftFaresToPirep(pirep);
        // Fares are processed before fields, and either step can throw before the flight plan is
        // attached.
        SaveFieldsToPirep(pirep);

        // If blank flight plan make one from addresses
        if (FlightPlan != null)
        {
            Log.Information("Found loaded flight plan, adding to PIREP");
            pirep.FlightPlan = FlightPlan;
            pirep.Route = Route;
            // Route is copied on both paths, but only here is the user's FlightPlan kept.
            return; // Eject from here so we dont hit the "create generic" path
        }

        Log.Information("No flight plan found, adding in generic");
        // The generated plan uses only the two endpoints.
        pirep.FlightPlan = new FlightPlan(DepartureAirport, ArrivalAirport);
        pirep.Route = Route;
    }

    /// <summary>
    /// Copies each fare's Value into Count and merges the fare into the PIREP's fare list, keyed by
    /// RemoteId.
    /// </summary>
    private void SaveAircraftFaresToPirep(Pirep pirep)
    {
        // Add aircraft fares
        foreach (var fare in Fares)
        {
            // Skip empty fares and blank submissions
            if (string.IsNullOrEmpty(fare.Name) || fare.Value == int.MinValue)
            {
                // int.MinValue marks a fare left blank, so it is skipped rather than saved as a
                // count.
                continue;
            }

            try
            {
                // Get fare count, empty values would result in an error or a null value so try/catch handles it all
                fare.Count = fare.Value;
            }
            catch
            {
                // Any failure while reading Value becomes an ArgumentException that names the
                // fare, so the caller can report which entry is bad.
                throw new ArgumentException("Fare for " + fare.Name + " is not a number");
            }

            Log.Information($"Saving fare to PIREP, name={fare.Name}, count={fare.Count}");

            // Add to PIREP model
            if (pirep.Fares[fare.RemoteId] == null)
            {
                // When the PIREP has no fare under this RemoteId, the form's fare object itself is
                // added. Otherwise only the count is copied onto the existing entry.
                pirep.Fares.Add(fare);
            }
            else
            {
                pirep.Fares[fare.RemoteId].Count = fare.Count;
            }
        }
    }

    /// <summary>
    /// The parameter is optional. With no Pirep the null-conditional call makes this a no-op, and
    /// fields are appended, not merged.
    /// </summary>
    private void SaveFieldsToPirep(Pirep? pirep = null)
    {
        pirep?.PirepFields.AddRange(PirepFields);
    }

    public void PopulateFromPirep(Pirep pirep)
    {
        Airline = pirep.Airline;
        Aircraft = pirep.Aircraft;
        TodPauseOn = pirep.TodPauseOn;
        // Setting the ICAO codes also starts the watchers, so about 500 ms later the airports
        // assigned just below are replaced by fresh lookups of the same codes.
        DepartureIcao = pirep.DepartureIcao;
        DepartureAirport = pirep.DepartureAirport;
        ArrivalIcao = pirep.ArrivalIcao;
        ArrivalAirport = pirep.ArrivalAirport;
        AltIcao = pirep.AltIcao;
        Notes = pirep.Notes;
        IgnoreLightsRules = pirep.IgnoreLightsRules;
        // Null remote id and route code from the Pirep become empty strings to match the non-null
        // form fields.
        RemoteFlightId = pirep.RemoteFlightId ?? "";
        Flight = pirep.Flight;
        FlightNumber = pirep.FlightNumber;
        FlightType = pirep.FlightType;
        RouteLeg = pirep.RouteLeg;
        RouteCode = pirep.RouteCode ?? "";

        LoadAircraftFaresFromPirep(pirep);
    }

    /// <summary>
    /// The form's fares are cleared first, so after resuming, the list holds exactly the PIREP's
    /// fares with their saved counts.
    /// </summary>
    private void LoadAircraftFaresFromPirep(Pirep pirep)
    {
        // Add fares, but set whatever was in the PIREP on it
        Fares.Clear();
        Log.Verbose($"Resuming pirep {pirep.RemoteId}, adding fares");
        foreach (var fare in pirep.Fares)
        {
            Log.Verbose($"Adding fare {fare.Name}={fare.Count}");
            Fares.Add(fare);
        }
    }
}
