/*
 * Tests how a pirep's state moves, first on a bare StateMachine fed with telemetry samples, then
 * through the session manager of the shared flight host. Machine starts a machine on a new Pirep
 * in a given state. Sample writes an AcarsDataRequest into the pirep and passes that same object
 * to Update. The machine tests therefore drive transitions only by samples and by Fire with a
 * trigger, then read pirep.State. The session tests share one FlightHost through the "flight"
 * collection, and the first two end by cancelling their own session.
 */
using Acars.ApiClient.Clients;
using Acars.Managers;
using Acars.Models.Client;
using Acars.Models.Client.Enums;
using Acars.Models.SimClient;
using Acars.Services.Interfaces;
using Acars.SimClient.Events;
using Refit;

namespace Acars.Core.Flight.Tests;

public class StateMachineRulesTests
{
    /// <summary>
    /// Returns the pirep alongside the machine because every assert reads the state from the Pirep
    /// object passed to Start.
    /// </summary>
    private static (StateMachine.StateMachine, Pirep) Machine(PirepState state)
    {
        var pirep = new Pirep { State = state };
        var machine = new StateMachine.StateMachine();
        machine.Start(pirep);
        return (machine, pirep);
    }

    private static Task Sample(StateMachine.StateMachine machine, Pirep pirep, bool onGround, double groundSpeed, bool engines,
        bool paused = false)
    {
        // Each call replaces AcarsData with a new object that sets only these four fields, leaving
        // every other field at its default.
        pirep.AcarsData = new AcarsDataRequest
            { OnGround = onGround, GroundSpeed = groundSpeed, EnginesRunning = engines, Paused = paused };
        return machine.Update(pirep.AcarsData);
    }

    [Fact]
    public async Task Phases_follow_engines_speed_and_ground()
    {
        var (machine, pirep) = Machine(PirepState.Boarding);
        // On the ground at 5 knots with engines off stays Boarding, and the same sample with
        // engines on moves to Departing, so engine start is what leaves Boarding here.
        await Sample(machine, pirep, true, 5, false);
        Assert.Equal(PirepState.Boarding, pirep.State);
        await Sample(machine, pirep, true, 5, true);
        Assert.Equal(PirepState.Departing, pirep.State);

        (machine, pirep) = Machine(PirepState.Boarding);
        // A fresh Boarding pirep goes straight to EnRoute on an airborne sample, without passing
        // through Departing.
        await Sample(machine, pirep, false, 250, true);
        Assert.Equal(PirepState.EnRoute, pirep.State);

        // Stopped on the ground with engines running gives Arrived, and engines off afterwards
        // ends the pirep.
        await Sample(machine, pirep, true, 0, true);
        Assert.Equal(PirepState.Arrived, pirep.State);
        await Sample(machine, pirep, true, 0, false);
        Assert.Equal(PirepState.PIREP_ENDED, pirep.State);
    }

    [Fact]
    public async Task Connecting_and_resumed_last_until_a_sample_paused_while_the_simulator_is_and_each_returns_to_the_phase()
    {
        var (machine, pirep) = Machine(PirepState.Prefiled);
        // Connecting and Resumed are entered only by Fire, and the next sample decides the phase
        // again.
        await machine.Fire(Triggers.Connecting);
        Assert.Equal(PirepState.Connecting, pirep.State);
        await Sample(machine, pirep, true, 0, false);
        Assert.Equal(PirepState.Boarding, pirep.State);

        (machine, pirep) = Machine(PirepState.EnRoute);
        await machine.Fire(Triggers.Resumed);
        Assert.Equal(PirepState.Resumed, pirep.State);
        // Although this sample is airborne at 400 knots, its Paused flag gives Paused, and the
        // following unpaused ground sample goes straight to Arrived.
        await Sample(machine, pirep, false, 400, true, paused: true);
        Assert.Equal(PirepState.Paused, pirep.State);
        await Sample(machine, pirep, true, 0, true);
        Assert.Equal(PirepState.Arrived, pirep.State);
    }

    [Fact]
    public async Task Triggers_out_of_their_phase_leave_the_state()
    {
        var (machine, pirep) = Machine(PirepState.Arrived);
        // Filing fired in Arrived and Cancelled fired in Filed complete without an exception and
        // leave the state unchanged.
        await machine.Fire(Triggers.Filing);
        Assert.Equal(PirepState.Arrived, pirep.State);

        (machine, pirep) = Machine(PirepState.Filed);
        await machine.Fire(Triggers.Cancelled);
        Assert.Equal(PirepState.Filed, pirep.State);
    }
}

[Collection("flight")]
public class SessionRulesTests(FlightHost host)
{
    [Fact]
    public async Task Filing_before_the_flight_stopped_leaves_it_in_progress()
    {
        host.NewSimulator();
        await host.Sessions.StartPirep(await host.FromSearch(), false);
        var session = host.Sessions.Session!;
        // The test waits here because the state is not yet Boarding when StartPirep returns.
        await FlightHost.WaitFor(() => session.Pirep!.State == PirepState.Boarding, "boarding");

        // Filing a flight that never stopped changes nothing: the local state, the server state 0
        // and the open session all remain.
        await host.Sessions.FileReport(session);

        Assert.Equal(PirepState.Boarding, session.Pirep!.State);
        Assert.Equal(0, (int)host.ServerPirep(session.Pirep.RemoteId)["state"]!);
        Assert.Same(session, host.Sessions.Session);
        await host.Sessions.CancelSession(session);
    }

    [Fact]
    public async Task A_report_the_server_refuses_to_file_stays_filing_and_can_be_cancelled()
    {
        host.NewSimulator();
        await host.Sessions.StartPirep(await host.FromSearch(), false);
        var session = host.Sessions.Session!;
        var pirep = session.Pirep!;
        await FlightHost.WaitFor(() => pirep.State == PirepState.Boarding, "boarding");
        // Stopped ends the flight, and cancelling it on the server makes the later file fail. The
        // ApiException propagates while the pirep sits in PIREP_ENDED and the session stays open,
        // so CancelSession can still take it to Cancelled.
        await session.StateMachine.Fire(Triggers.Stopped);
        await host.Get<IPhpvmsClient>().CancelPirep(pirep.RemoteId);

        await Assert.ThrowsAsync<ApiException>(() => host.Sessions.FileReport(session));
        Assert.Equal(PirepState.PIREP_ENDED, pirep.State);
        Assert.Same(session, host.Sessions.Session);

        await host.Sessions.CancelSession(session);
        Assert.Equal(PirepState.Cancelled, pirep.State);
    }

    [Fact]
    public async Task A_filed_report_found_at_start_is_cleared_without_cancelling_it()
    {
        // A session built by hand around a pirep that is already filed. CancelSession keeps it
        // Filed, leaves its server state at 2, and raises Cleared as the last state change.
        var filed = new Pirep { Id = 0, RemoteId = "pr-401", State = PirepState.Filed };
        var session = new Session { Pirep = filed };
        var changes = new List<SessionStateChange>();
        session.StateChanged += (_, e) =>
        {
            changes.Add(e.State);
            return Task.CompletedTask;
        };

        await host.Sessions.CancelSession(session);

        Assert.Equal(PirepState.Filed, filed.State);
        Assert.Equal(2, (int)host.ServerPirep("pr-401")["state"]!);
        Assert.Equal(SessionStateChange.Cleared, changes[^1]);
        // An unknown remote id yields null from GetPirepFromApi rather than an exception.
        Assert.Null(await host.Get<IPirepService>().GetPirepFromApi("pr-unknown"));
    }
}
