/*
 * Shows the latest telemetry sample from the sim manager as a grid of name/value rows, and lets
 * the user copy that sample to the clipboard or write it to the log as JSON. On activation it
 * subscribes to the current sim manager's telemetry event and stores each sample in _acarsData. It
 * then updates the rows on the main thread. When the app manager's session becomes null, the grid
 * is cleared. Rows are matched by name, so later samples update existing rows in place instead of
 * appending duplicates.
 */
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Text.Json;
using Acars.Managers;
using Acars.Managers.Interfaces;
using Acars.Models.Database;
using Acars.Models.Events;
using Acars.Models.SimClient;
using Acars.Models.SimClient.Enums;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ReactiveUI;
using Serilog;
using BRILEVIO.Utilities;
using BRILEVIO.Utilities.Json;

namespace Acars.Client.Windows.ViewModels.Controls;

public partial class DataWindowViewModel : ObservableObject, IActivatableViewModel
{
    private readonly IAppManager _appManager;
    private readonly ISessionManager _sessionManager;
    /// <summary>
    /// Latest telemetry sample. It is null until the first event arrives, and while it is null both
    /// commands return without doing anything.
    /// </summary>
    private AcarsDataRequest? _acarsData;

    #region Reactive UI

    public ViewModelActivator Activator { get; } = new();

    #endregion

    #region Constructors

    public DataWindowViewModel(ISessionManager sessionManager, IAppManager appManager)
    {
        _sessionManager = sessionManager;
        _appManager = appManager;

        AcarsDataGrid = [];

        this.WhenActivated(RegisterListeners);
    }

    #endregion

    #region Collections

    /// <summary>
    /// Rows bound to the grid; they are only changed through the main thread or the application
    /// dispatcher.
    /// </summary>
    public ObservableCollection<Kvp> AcarsDataGrid { get; set; }

    #endregion

    #region Relay commands

    [RelayCommand]
    private void CopyToClipboard()
    {
        if (_acarsData == null)
        {
            return;
        }

        var json = JsonSerializer.Serialize(_acarsData, NsJson.DebugOptions);
        System.Windows.Clipboard.SetText(json);        
    }

    [RelayCommand]
    private void WriteToLog()
    {
        if (_acarsData == null)
        {
            return;
        }

        var json = JsonSerializer.Serialize(_acarsData, NsJson.DebugOptions);
        Log.Information(json);
    }

    #endregion

    private void RegisterListeners(CompositeDisposable disposable)
    {
        // Bind the application manager's sim manager to the sim manager event, leaving the previous one's.
        var telemetry = new SerialDisposable().DisposeWith(disposable);
        // The SerialDisposable holds one unsubscribe action, and assigning a new one disposes the
        // old one. A replaced sim manager therefore stops feeding this grid, and handlers do not
        // stack.
        this.WhenAnyValue(x => x._appManager.SimManager)
            .WhereNotNull()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(simManager =>
            {
                simManager.TelemetryEvent += SimManagerOnTelemetryEvent;
                telemetry.Disposable = Disposable.Create(() => simManager.TelemetryEvent -= SimManagerOnTelemetryEvent);
            })
            .DisposeWith(disposable);

        // Bind to the app manager's session manager's telemetry session events, so we can reset the telemetry on the
        // UI.
        this.WhenAnyValue(x => x._appManager.Session)
            .Where(x => x == null)
            .ObserveOn(RxApp.MainThreadScheduler)
            .SelectMany(async _ =>
            {
                // Only a null session reaches this point; setting a new session does not clear the
                // grid. SelectMany awaits each reset.
                await ResetFlightEvent();
                return Unit.Default;
            })
            .Subscribe()
            .DisposeWith(disposable);
    }

    private async Task SimManagerOnTelemetryEvent(object sender, TelemetryEventArgs args)
    {
        // The sample is stored before the UI update is queued, so the copy and log commands see
        // the newest data even if the grid has not been redrawn yet.
        _acarsData = args.Data;
        await UpdateAcarsData(args.Data);
    }

    private Task UpdateAcarsData(AcarsDataRequest acarsData)
    {
        // Update the data on the UI thread
        DispatcherHelper.RunOnMainThread(UpdateAcars);
        // The method returns at once; the grid update is queued on the main thread and not
        // awaited.
        return Task.CompletedTask;

        void UpdateAcars()
        {
            // Serializing to a JsonDocument lets every property be walked generically by name.
            // Values are shown as raw JSON text, so a string shows with its quotes ("EGLL") and a
            // number shows as written (3.5).
            var jsonElement = JsonSerializer.SerializeToDocument(acarsData, NsJson.DebugOptions).RootElement;
            foreach (var prop in jsonElement.EnumerateObject())
            {
                var name = prop.Name;
                string value;

                switch (name)
                {
                    case "LatLon":
                        // Collapses the nested position into one cell, for example 51.47,-0.45.
                        value = $"{prop.Value.GetProperty("Latitude")},{prop.Value.GetProperty("Longitude")}";
                        break;
                        
                    // Ignore these values.
                    case "BeaconLights" or "StrobeLights" or "LandingLights" or "LogoLights" or "TaxiLights"
                        or "WingLights" or "NavigationLights":
                        continue;
                    
                    default:
                        value = prop.Value.GetRawText();
                        break;
                }
                
                var kvp = AcarsDataGrid.FirstOrDefault(k => k != null && k.Name == name, null);
                // A name that is not in the grid appends a row at the end; an existing name
                // updates that row's Value, so the row order stays stable.
                if ((kvp == null) || string.IsNullOrEmpty(kvp.Name))
                {
                    kvp = new Kvp(name, value);
                    AcarsDataGrid.Add(new Kvp(name, value));
                }
                else
                {
                    kvp.Value = value;
                }
            }
            // Process aircraft features flags
            foreach (var feature in AircraftFeatureExtensions.GetValues())
            {
                // Features missing from the dictionary get no row at all.
                if (!acarsData.Features.TryGetValue(feature, out var aircraftFeatureFlag))
                {
                    continue;
                }

                var name = feature.ToStringFast();
                // A flag of true shows as "on", false shows as "off", and null shows as "ignored".
                var value = aircraftFeatureFlag.HasValue ? aircraftFeatureFlag.Value ? "on" : "off" : "ignored";
                var kvp = AcarsDataGrid.FirstOrDefault(k => k.Name == name);
                if ((kvp == null) || string.IsNullOrEmpty(kvp.Name))
                {
                    kvp = new Kvp(name, value);
                    AcarsDataGrid.Add(new Kvp(name, value));
                }
                else
                {
                    kvp.Value = value;
                }
            }
            
        }
    }

    private async Task ResetFlightEvent()
    {
        // The grid is cleared through the application dispatcher because the collection is bound
        // to the UI.
        await System.Windows.Application.Current.Dispatcher.InvokeAsync(() => AcarsDataGrid.Clear());
    }
}
