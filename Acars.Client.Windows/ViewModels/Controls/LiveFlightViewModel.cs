/*
 * Shows the live state of the current flight as the report's state text and a log list. On
 * activation it watches the app manager's session and that session's report. When a report
 * appears, the list is refilled from its display logs, and later log events from the async
 * subscriber append more items. A session's End state clears the list, and a serial disposable
 * keeps that handler attached to only the latest session with a report.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Acars.Events;
using Acars.Managers.Interfaces;
using Acars.Models.Client;
using Acars.Models.Client.Enums;
using Acars.Models.Enums;
using Acars.SimClient.Events;
using CommunityToolkit.Mvvm.ComponentModel;
using MessagePipe;
using Microsoft.VisualStudio.Threading;
using ReactiveUI;
using Serilog;
using BRILEVIO.Utilities;

namespace Acars.Client.Windows.ViewModels.Controls;

public partial class LiveFlightViewModel : ObservableRecipient, IActivatableViewModel
{
    private readonly IAsyncSubscriber<AddLogEvent> _eventLogSubscriber;
    private readonly IAppManager _appManager;
    public ViewModelActivator Activator { get; } = new();

    [ObservableProperty]
    private string flightState = "Waiting";

    [ObservableProperty]
    private ObservableCollection<LogItem> logs = [];

    [ObservableProperty]
    private Pirep pirep;

    public LiveFlightViewModel(IAsyncSubscriber<AddLogEvent> eventLogSubscriber, IAppManager appManager)
    {
        _appManager = appManager;
        _eventLogSubscriber = eventLogSubscriber;
        this.WhenActivated(RegisterListeners);
    }

    private void RegisterListeners(CompositeDisposable disposable)
    {
        // SerialDisposable holds one unhook action; assigning a new one disposes the previous,
        // detaching the old session's handler.
        var stateChanged = new SerialDisposable().DisposeWith(disposable);
        this.WhenAnyValue(x => x._appManager.Session)
            .WhereNotNull()
            .Subscribe(session =>
            {
                // A session without a report gets no handler, and the previous session's handler
                // stays attached.
                if (session.Pirep == null)
                {
                    return;
                }

                AsyncEventHandler<SessionStateChangedEventArgs> onStateChanged = (_, args) =>
                {
                    // Only the End transition resets the list; other state changes are ignored.
                    if (args.State == SessionStateChange.End)
                    {
                        ResetFlight();
                    }

                    return Task.CompletedTask;
                };
                session.StateChanged += onStateChanged;
                stateChanged.Disposable = Disposable.Create(() => session.StateChanged -= onStateChanged);
            })
            .DisposeWith(disposable);
        
        // The list shows the report's logs once, each time the report is shown.
        this.WhenAnyValue(x => x._appManager.Session.Pirep)
            .WhereNotNull()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Subscribe(pirep =>
            {
                Pirep = pirep;
                // Clearing first keeps entries from stacking up when a report is observed again.
                Logs.Clear();
                foreach (var log in pirep.DisplayLogs)
                {
                    AddLogItem(log);
                }
            })
            .DisposeWith(disposable);

        // This runs on the thread that raised the change, and FlightState receives the state's
        // string form.
        this.WhenAnyValue(x => x._appManager.Session.Pirep.State)
            .Subscribe(SetFlightPhase)
            .DisposeWith(disposable);

        _eventLogSubscriber
            .Subscribe((ev, _) =>
            {
                // Live log events are appended as they arrive, and the handler completes
                // synchronously.
                AddLogItem(ev.LogItem);
                return ValueTask.CompletedTask;
            })
            .DisposeWith(disposable);
    }

    private void AddLogItem(LogItem log)
    {
        // The event subscriber's thread is not controlled here, so additions are marshalled onto
        // the main thread before touching Logs.
        DispatcherHelper.RunOnMainThread(() =>
        {
            Logs.Add(log);
        });
    }

    private void SetFlightPhase(PirepState state)
    {
        Log.Information("Setting pirep state - {state}", state);
        FlightState = state.ToStringFast();
    }

    private void ResetFlight()
    {
        // Only the log list is cleared; Pirep and FlightState keep their last values.
        Logs.Clear();
    }
}
