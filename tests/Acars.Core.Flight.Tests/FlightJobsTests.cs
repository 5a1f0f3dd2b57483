using Acars.Database.Context;
using Acars.Events;
using Acars.Managers;
using Acars.Managers.Interfaces;
using Acars.Models.Client;
using Acars.Models.Client.Enums;
using Acars.Models.Remote.Enums;
using Acars.Services.Interfaces;
using Acars.SimClient.Events;
using MessagePipe;
using Microsoft.EntityFrameworkCore;

namespace Acars.Core.Flight.Tests;

[Collection("flight")]
public class FlightJobsTests(FlightHost host)
{
    private const int OnGround = 0x0366, Pause = 0x0264;

    private async Task<Session> Start()
    {
        host.NewSimulator();
        await host.Sessions.StartPirep(FlightHost.NewPirep(), false);
        var session = host.Sessions.Session!;
        await FlightHost.WaitFor(() => session.Pirep!.State == PirepState.Boarding, "boarding");
        return session;
    }

    private static List<SessionStateChange> Changes(Session session)
    {
        var changes = new List<SessionStateChange>();
        session.StateChanged += (_, e) =>
        {
            changes.Add(e.State);
            return Task.CompletedTask;
        };
        return changes;
    }

    private void Write(int offset, params byte[] value) => host.Simulator.State.Write(offset, value);

    [Fact]
    public async Task Start_prefiles_the_report_on_the_server()
    {
        var session = await Start();

        var pirep = session.Pirep!;
        Assert.Same(session, host.Get<IAppManager>().Session);
        var remote = host.ServerPirep(pirep.RemoteId);
        Assert.Equal(0, (int)remote["state"]!);
        Assert.Equal("fl-1001", (string)remote["flight_id"]!);
        Assert.Equal("1", remote["airline_id"]!.ToString());
        Assert.Equal("EGCC", (string)remote["arr_airport_id"]!);
        Assert.Equal(120, (int)remote["fares"]![0]!["count"]!);
        await host.Sessions.CancelSession(session);
    }

    [Fact]
    public async Task The_scenario_flies_the_phases_saving_and_sending_telemetry()
    {
        var session = await Start();
        var pirep = session.Pirep!;
        var states = new List<PirepState> { pirep.State };
        pirep.PropertyChanged += (_, _) => states.Add(pirep.State);
        var logged = new List<string>();
        using var log = host.Get<IAsyncSubscriber<AddLogEvent>>().Subscribe((e, _) =>
        {
            lock (logged) logged.Add(e.LogItem.Message);
            return ValueTask.CompletedTask;
        });
        var samples = 0;
        host.Get<IAppManager>().SimManager!.TelemetryEvent += (_, e) =>
        {
            Interlocked.Increment(ref samples);
            return Task.CompletedTask;
        };

        await host.Fly();
        await FlightHost.WaitFor(() => pirep.State == PirepState.Stopped, "stopped");

        Assert.Equal([PirepState.Boarding, PirepState.Departing, PirepState.EnRoute, PirepState.Arrived, PirepState.Stopped],
            states.Distinct());
        Assert.True(samples > 10, $"{samples} samples");
        await using var db = new MainDbContext();
        var points = await db.Acars.Where(a => a.PirepId == pirep.Id).ToListAsync();
        Assert.True(points.Count > 10, $"{points.Count} points saved");
        Assert.Contains(points, p => p.LogType == AcarsLogType.Info && p.Log.Contains("EnRoute -> Arrived"));
        Assert.InRange(points.Max(p => p.AcarsData.Altitude), 29000, 30000);
        Assert.InRange(points.Max(p => p.AcarsData.GroundSpeed), 415, 425);
        Assert.InRange(pirep.ActualDistance, 120, 200);
        Assert.Contains("Arrived -> Stopped", logged);
        Assert.Contains(pirep.DisplayLogs, l => l.Message == "Arrived -> Stopped");
        var remote = host.ServerPirep(pirep.RemoteId);
        Assert.True(remote["positions"]!.AsArray().Count > 5);
        Assert.InRange((double)remote["distance"]!, 100, 200);
        await host.Sessions.CancelSession(session);
    }

    [Fact]
    public async Task Stop_is_refused_in_the_air_and_stops_the_paused_flight_on_the_ground()
    {
        var session = await Start();
        var pirep = session.Pirep!;
        Write(OnGround, 0, 0);
        await FlightHost.WaitFor(() => pirep.State == PirepState.EnRoute, "airborne");
        Write(Pause, 1, 0);
        await FlightHost.WaitFor(() => pirep.State == PirepState.Paused, "paused");
        Assert.Equal(PirepState.EnRoute, (await host.Get<IPirepService>().LoadLastPirep())!.State);

        await session.StateMachine.Fire(Triggers.Stopped);
        Assert.Equal(PirepState.Paused, pirep.State);

        Write(OnGround, 1, 0);
        await FlightHost.WaitFor(() => pirep.AcarsData!.OnGround, "on the ground");
        await session.StateMachine.Fire(Triggers.Stopped);
        Assert.Equal(PirepState.Stopped, pirep.State);
        await host.Sessions.CancelSession(session);
    }

    [Fact]
    public async Task File_files_the_report_on_the_server()
    {
        var session = await Start();
        var pirep = session.Pirep!;
        var changes = Changes(session);
        await host.Fly();
        await FlightHost.WaitFor(() => pirep.State == PirepState.Stopped, "stopped");

        await host.Sessions.FileReport(session);

        Assert.Equal(PirepState.Filed, pirep.State);
        var remote = host.ServerPirep(pirep.RemoteId);
        Assert.Equal(1, (int)remote["state"]!);
        Assert.InRange((double)remote["distance"]!, 100, 200);
        Assert.Equal(SessionStateChange.Cleared, changes[^1]);
        Assert.Contains(SessionStateChange.FLIGHT_ENDED, changes);
        Assert.Null(host.Sessions.Session);
        Assert.Null(host.Get<IAppManager>().SimManager);
    }

    [Fact]
    public async Task A_flight_cancelled_midway_is_cancelled_on_the_server_and_cleared_here()
    {
        var session = await Start();
        var pirep = session.Pirep!;
        var changes = Changes(session);
        var flight = host.Fly();
        await FlightHost.WaitFor(() => pirep.State == PirepState.EnRoute, "en route");

        await host.Sessions.CancelSession(session);
        await flight;

        Assert.Equal(PirepState.Cancelled, pirep.State);
        Assert.Equal(3, (int)host.ServerPirep(pirep.RemoteId)["state"]!);
        Assert.Contains(SessionStateChange.Cleared, changes);
        Assert.Null(host.Get<IAppManager>().Session);
        await using var db = new MainDbContext();
        Assert.Equal(PirepState.Cancelled, (await db.Pireps.SingleAsync(p => p.Id == pirep.Id)).State);
        Assert.NotEqual(pirep.Id, (await host.Get<IPirepService>().LoadLastPirep())?.Id);
    }

    [Fact]
    public async Task An_interrupted_flight_is_loaded_and_resumed_after_a_restart()
    {
        var first = (await Start()).Pirep!;
        await FlightHost.WaitFor(() => (string)host.ServerPirep(first.RemoteId)["status"]! == "BST", "boarding sent");

        await host.RestartServices();
        var pireps = host.Get<IPirepService>();
        var pirep = (await pireps.LoadLastPirep())!;
        Assert.Equal(first.RemoteId, pirep.RemoteId);
        Assert.Equal(PirepState.Boarding, pirep.State);
        Assert.Equal(PirepStatus.Boarding, (await pireps.GetPirepFromApi(pirep.RemoteId))!.PirepStatus);
        var counter = pirep.TelemetryCounter;
        var states = new List<PirepState>();
        pirep.PropertyChanged += (_, _) => states.Add(pirep.State);

        await host.Sessions.ResumePirep(pirep);
        Write(OnGround, 0, 0);
        await FlightHost.WaitFor(() => pirep.State == PirepState.EnRoute, "airborne after the restart");
        Write(OnGround, 1, 0);
        await FlightHost.WaitFor(() => pirep.State == PirepState.Stopped, "stopped after the restart");

        Assert.Equal([PirepState.Resumed, PirepState.Boarding, PirepState.Departing, PirepState.EnRoute,
            PirepState.Arrived, PirepState.Stopped], states);
        Assert.Same(host.Sessions.Session, host.Get<IAppManager>().Session);
        await using var db = new MainDbContext();
        Assert.Contains(await db.Acars.Where(a => a.PirepId == pirep.Id).ToListAsync(), p => p.Order > counter);
        await host.Sessions.CancelSession(host.Sessions.Session!);
    }
}
