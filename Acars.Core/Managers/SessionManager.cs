using System.ComponentModel;
using Acars.ApiClient.Clients;
using Acars.Events;
using Acars.Managers.Interfaces;
using Acars.Mediators.Api;
using Acars.Mediators.Pireps;
using Acars.Models.Client;
using Acars.Models.Client.Enums;
using Acars.Models.Client.Mappers;
using Acars.Models.Events;
using Acars.SimClient.Events;
using Acars.StateMachine;
using MediatR;
using MessagePipe;
using Microsoft.Extensions.DependencyInjection;
using Serilog;

namespace Acars.Managers;

/// <summary>
/// Runs the flight of a report: prefiles it on the airline server, links the simulator, saves each sample in the
/// local database, moves the report through its phases, sends the airline server updates as the flight goes, and
/// files or cancels it. The session is also the application's (<see cref="IAppManager.Session"/>).
/// </summary>
public class SessionManager(
    IAppManager appManager,
    IPhpvmsClient apiClient,
    IMediator mediator,
    PirepMapper pirepMapper,
    IAsyncPublisher<AddLogEvent> logPublisher,
    IServiceProvider services) : ISessionManager
{
    private Session? _session;
    private DateTime _lastUpdate;

    public event PropertyChangedEventHandler? PropertyChanged;

    public Session? Session
    {
        get => _session;
        private set
        {
            _session = value;
            appManager.Session = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Session)));
        }
    }

    /// <summary>
    /// How often the simulator is read.
    /// </summary>
    public TimeSpan TelemetryInterval { get; set; } = TimeSpan.FromSeconds(1);

    /// <summary>
    /// How often, at most, the airline server is sent the flight's progress between two phases.
    /// </summary>
    public TimeSpan UpdateInterval { get; set; } = TimeSpan.FromSeconds(30);

    public async Task StartPirep(Pirep pirep, bool validPirep)
    {
        if (validPirep)
        {
            await ResumePirep(pirep);
            return;
        }

        var prefile = await apiClient.PrefilePirep(pirepMapper.ToPrefile(pirep));
        if (!prefile.IsSuccessStatusCode)
            throw prefile.Error!;
        pirep.RemoteId = prefile.Content!.Data!.RemoteId;
        var session = CreateSession(pirep);
        await session.StateMachine.Fire(Triggers.Prefiled);
        await AddLog(pirep, $"Report {pirep.RemoteId} prefiled, {pirep.DepartureIcao} to {pirep.ArrivalIcao}");
        await LinkSimulator(session, Triggers.Connecting);
    }

    /// <summary>
    /// Carries the report on from its last stored point: its sample, the distance flown and the order numbers.
    /// </summary>
    public async Task ResumePirep(Pirep pirep)
    {
        if (pirep.Acars.MaxBy(a => a.Order) is { } last)
        {
            pirep.AcarsData = last.AcarsData;
            pirep.ActualDistance = last.Distance;
            pirep.TelemetryCounter = last.Order;
        }

        var session = CreateSession(pirep);
        await AddLog(pirep, $"Report {pirep.RemoteId} resumed, {pirep.State}");
        await LinkSimulator(session, Triggers.Resumed);
    }

    public async Task FileReport(Session session)
    {
        var pirep = session.Pirep!;
        if (pirep.State == PirepState.Stopped)
            await session.StateMachine.Fire(Triggers.Filing);
        if (pirep.State != PirepState.PIREP_ENDED)
            return;

        StopSimulator();
        await SendUpdate(pirep);
        var filed = await apiClient.FilePirep(pirep.RemoteId, pirepMapper.ToFile(pirep));
        if (!filed.IsSuccessStatusCode)
            throw filed.Error!;
        await session.StateMachine.Fire(Triggers.Filed);
        await EndSession(session, SessionStateChange.FLIGHT_ENDED, SessionStateChange.End,
            SessionStateChange.Deassigned, SessionStateChange.Cleared);
    }

    /// <summary>
    /// Cancels the report on the airline server and here, unless it is filed or cancelled already, and clears the
    /// session.
    /// </summary>
    public async Task CancelSession(Session session)
    {
        var pirep = session.Pirep!;
        StopSimulator();
        if (pirep.State is not (PirepState.Filed or PirepState.Cancelled))
        {
            if (!string.IsNullOrEmpty(pirep.RemoteId))
            {
                var cancel = await apiClient.CancelPirep(pirep.RemoteId);
                if (!cancel.IsSuccessStatusCode)
                    Log.Warning("The airline server did not cancel report {id}: {error}", pirep.RemoteId,
                        cancel.Error?.Message);
            }

            if (session.StateMachine != null)
                await session.StateMachine.Fire(Triggers.Cancelled);
            else
                pirep.State = PirepState.Cancelled;
        }

        await EndSession(session, SessionStateChange.End, SessionStateChange.Deassigned, SessionStateChange.Cleared);
    }

    private Session CreateSession(Pirep pirep)
    {
        var stateMachine = services.GetRequiredService<IStateMachine>();
        stateMachine.Start(pirep);
        var session = new Session { Pirep = pirep, StateMachine = stateMachine };
        stateMachine.Transitioned = async (from, to) =>
        {
            await AddLog(pirep, $"{from} -> {to}");
            // The stored report keeps its flight phase, the one a resume returns to.
            if (StateMachine.StateMachine.IsLink(to))
                return;
            await mediator.Send(new SavePirep(pirep));
            if (to is not (PirepState.Prefiled or PirepState.PIREP_ENDED or PirepState.Filed or PirepState.Cancelled))
                await SendUpdate(pirep);
        };
        Session = session;
        return session;
    }

    private async Task LinkSimulator(Session session, Triggers trigger)
    {
        await mediator.Send(new SavePirep(session.Pirep!));
        await session.StateMachine.Fire(trigger);
        StopSimulator();
        var simManager = new SimManager { Interval = TelemetryInterval };
        simManager.TelemetryEvent += (_, args) => OnTelemetry(session, args);
        appManager.SimManager = simManager;
        simManager.Start();
    }

    private void StopSimulator()
    {
        appManager.SimManager?.Stop();
        appManager.SimManager = null;
    }

    /// <summary>
    /// Adds the distance flown, moves the phase on, saves the sample (with the phase change as its log line), and
    /// sends the progress when it is due.
    /// </summary>
    private async Task OnTelemetry(Session session, TelemetryEventArgs args)
    {
        var pirep = session.Pirep!;
        if (session != Session) return;
        var data = args.Data;
        if (pirep.AcarsData is { } last)
            pirep.ActualDistance += last.LatLon.DistanceFrom(data.LatLon).NauticalMiles;
        pirep.AcarsData = data;
        pirep.ElapsedTime = DateTime.UtcNow - pirep.CreatedOn;

        var logs = pirep.DisplayLogs.Count;
        await session.StateMachine.Update(data);
        var log = string.Join("; ", pirep.DisplayLogs.Skip(logs).Select(l => l.Message));
        await mediator.Send(new SaveTelemetryPoint(pirep, data, log));
        if (DateTime.UtcNow - _lastUpdate >= UpdateInterval)
            await SendUpdate(pirep);
    }

    private async Task SendUpdate(Pirep pirep)
    {
        _lastUpdate = DateTime.UtcNow;
        try
        {
            await mediator.Send(new SendPirepUpdate(pirep));
        }
        catch (Exception e)
        {
            Log.Error("Update of report {id} not sent: {error}", pirep.RemoteId, e.Message);
        }
    }

    private async Task EndSession(Session session, params SessionStateChange[] changes)
    {
        await mediator.Send(new SavePirep(session.Pirep!));
        if (Session == session)
            Session = null;
        foreach (var change in changes)
            await session.OnStateChanged(change);
    }

    private async Task AddLog(Pirep pirep, string message)
    {
        var item = new LogItem { Message = message };
        pirep.DisplayLogs.Add(item);
        Log.Information("{message}", message);
        await logPublisher.PublishAsync(new AddLogEvent { LogItem = item });
    }
}
