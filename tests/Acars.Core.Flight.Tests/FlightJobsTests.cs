using System.Globalization;
using Acars.Client.Windows.ViewModels.Controls;
using Acars.Client.Windows.ViewModels.Scriban;
using Acars.Database.Context;
using Acars.Events;
using Acars.Managers;
using Acars.Managers.Interfaces;
using Acars.Models.Client;
using Acars.Models.Client.Enums;
using Acars.Services.Interfaces;
using Acars.SimClient.Events;
using FlightSimulator;
using MessagePipe;
using Microsoft.EntityFrameworkCore;

namespace Acars.Core.Flight.Tests;

/// <summary>
/// The "flight" collection shares one FlightHost among these tests, so reports of earlier tests
/// stay on the server and in the database; assertions look up reports by this test's ids.
/// </summary>
[Collection("flight")]
public class FlightJobsTests(FlightHost host)
{
    /// <summary>
    /// Offsets the tests write directly; OnGround and Pause take two bytes, where 1, 0 sets the
    /// flag and 0, 0 clears it.
    /// </summary>
    private const int OnGround = 0x0366, Pause = 0x0264, Latitude = 0x0560, Longitude = 0x0568;

    private async Task<Session> Start()
    {
        // A fresh simulator loads the scenario anew, so a flag or position left by an earlier test
        // is gone.
        host.NewSimulator();
        // at the gate in Munich, where the flight scripts start
        Write(Latitude, SimulatorState.Encode("lat", "48.3538"));
        Write(Longitude, SimulatorState.Encode("lon", "11.7861"));
        await host.Sessions.StartPirep(await host.FromSearch(), false);
        var session = host.Sessions.Session!;
        // WaitFor polls every 20 ms and fails the test after 15 s.
        await FlightHost.WaitFor(() => session.Pirep!.State == PirepState.Boarding, "boarding");
        return session;
    }

    /// <summary>
    /// Records each SessionStateChange the session raises from now on, in order; call it before the
    /// action whose changes are checked, since earlier events are not recorded.
    /// </summary>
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

    /// <summary>
    /// Reads from a new MainDbContext, so the test sees what was committed, sorted by each point's
    /// Order number.
    /// </summary>
    private static async Task<List<AcarsTelemetryPoint>> Stored(Pirep pirep)
    {
        await using var db = new MainDbContext();
        return await db.Acars.Where(a => a.PirepId == pirep.Id).OrderBy(a => a.Order).ToListAsync();
    }

    private void Write(int offset, params byte[] value) => host.Simulator.State.Write(offset, value);

    [Fact]
    public async Task A_flight_from_the_search_is_prefiled_with_its_fares_stored_and_its_points_stored_and_sent()
    {
        var session = await Start();
        var pirep = session.Pirep!;
        var states = new List<PirepState> { pirep.State };
        // PropertyChanged fires for any property, so one state is added many times; the assertion
        // below compares states.Distinct() to check the order of distinct states.
        pirep.PropertyChanged += (_, _) => states.Add(pirep.State);
        var logged = new List<string>();
        using var log = host.Get<IAsyncSubscriber<AddLogEvent>>().Subscribe((e, _) =>
        {
            // The lock is needed because FlightHost sets MessagePipe to publish in parallel, so
            // messages can arrive on several threads at once.
            lock (logged) logged.Add(e.LogItem.Message);
            return ValueTask.CompletedTask;
        });

        await host.Fly("eddm-eddf-departure.txt");
        await host.Fly("eddm-eddf-arrival.txt");
        await FlightHost.WaitFor(() => pirep.State == PirepState.PIREP_ENDED, "the flight ended");

        var remote = host.ServerPirep(pirep.RemoteId);
        Assert.Equal("fl-1002", (string)remote["flight_id"]!);
        // 120 and 10 are the counts FromSearch computed from each fare's capacity and the flight's
        // load factor, as the server stored them.
        Assert.Equal([120, 10], remote["fares"]!.AsArray().Select(f => (int)f!["count"]!));
        Assert.True(pirep.Id > 0, "stored locally");
        Assert.Equal([PirepState.Boarding, PirepState.Departing, PirepState.EnRoute, PirepState.Arrived, PirepState.Stopped,
            PirepState.PIREP_ENDED], states.Distinct());
        var points = await Stored(pirep);
        Assert.True(points.Count > 10, $"{points.Count} points saved");
        Assert.Contains(points, p => p.LogType == AcarsLogType.Info && p.Log.Contains("EnRoute -> Arrived"));
        Assert.InRange(points.Max(p => p.AcarsData.Altitude), 29000, 30000);
        Assert.Contains("Arrived -> Stopped", logged);
        // The server holds at least 10 positions but never more than were stored locally.
        Assert.InRange(remote["positions"]!.AsArray().Count, 10, points.Count);
        Assert.InRange((double)remote["distance"]!, 150, 200);
        await host.Sessions.CancelSession(session);
    }

    [Fact]
    public async Task Stop_is_refused_in_the_air_and_on_the_ground_ends_the_report_whose_summary_shows_until_filed()
    {
        var summary = new SummaryViewModel(host.Get<IAppManager>());
        using var active = summary.Activator.Activate();
        var session = await Start();
        var pirep = session.Pirep!;
        var changes = Changes(session);
        // Clearing OnGround lifts the aircraft without a script, taking the report from Boarding
        // to EnRoute.
        Write(OnGround, 0, 0);
        await FlightHost.WaitFor(() => pirep.State == PirepState.EnRoute, "airborne");
        Write(Pause, 1, 0);
        await FlightHost.WaitFor(() => pirep.State == PirepState.Paused, "paused");
        // The pause is held only in memory: the last stored report still reads EnRoute.
        Assert.Equal(PirepState.EnRoute, (await host.Get<IPirepService>().LoadLastPirep())!.State);

        // Stopped in the air is refused and leaves the report Paused.
        await session.StateMachine.Fire(Triggers.Stopped);
        Assert.Equal(PirepState.Paused, pirep.State);

        Write(OnGround, 1, 0);
        // Waits until the session's own telemetry shows the aircraft on the ground, since firing
        // Stopped before that would be refused as above.
        await FlightHost.WaitFor(() => pirep.AcarsData!.OnGround, "on the ground");
        await session.StateMachine.Fire(Triggers.Stopped);
        Assert.Equal(PirepState.PIREP_ENDED, pirep.State);
        await FlightHost.WaitFor(() => summary.PirepSummary.Contains("EDDM - EDDF"), "the summary");
        Assert.Equal(SummaryViewModel.CreatePirepSummary(pirep), summary.PirepSummary);
        Assert.Contains("Example Air 1002 (J)", summary.PirepSummary);
        Assert.Contains("Economy: 120", summary.PirepSummary);

        // Filing sets the server's state to 1, and the session runs through the listed changes
        // until cleared, which also empties the summary and drops the simulator link.
        await host.Sessions.FileReport(session);

        Assert.Equal(PirepState.Filed, pirep.State);
        Assert.Equal(1, (int)host.ServerPirep(pirep.RemoteId)["state"]!);
        Assert.Equal([SessionStateChange.FLIGHT_ENDED, SessionStateChange.End, SessionStateChange.Deassigned,
            SessionStateChange.Cleared], changes);
        Assert.DoesNotContain("EDDM", summary.PirepSummary);
        Assert.Null(host.Sessions.Session);
        Assert.Null(host.Get<IAppManager>().SimManager);
    }

    [Fact]
    public async Task A_flight_cancelled_midway_is_cancelled_on_the_server_and_cleared_here()
    {
        var session = await Start();
        var pirep = session.Pirep!;
        var changes = Changes(session);
        // The script is not awaited, so the cancel lands mid-flight; it is awaited afterwards so
        // it finishes before the next test replaces the simulator.
        var flight = host.Fly("eddm-eddf-departure.txt");
        await FlightHost.WaitFor(() => pirep.State == PirepState.EnRoute, "en route");

        await host.Sessions.CancelSession(session);
        await flight;

        Assert.Equal(PirepState.Cancelled, pirep.State);
        // A cancelled report has state 3 on the server; locally its row keeps state Cancelled, but
        // LoadLastPirep no longer returns it.
        Assert.Equal(3, (int)host.ServerPirep(pirep.RemoteId)["state"]!);
        Assert.Contains(SessionStateChange.Cleared, changes);
        Assert.Null(host.Get<IAppManager>().Session);
        await using var db = new MainDbContext();
        Assert.Equal(PirepState.Cancelled, (await db.Pireps.SingleAsync(p => p.Id == pirep.Id)).State);
        Assert.NotEqual(pirep.Id, (await host.Get<IPirepService>().LoadLastPirep())?.Id);
    }

    [Fact]
    public async Task A_flight_closed_in_the_air_carries_on_after_a_restart_with_its_stored_points_and_distance()
    {
        var first = (await Start()).Pirep!;
        await host.Fly("eddm-eddf-departure.txt");
        await FlightHost.WaitFor(() => first.AcarsData!.Altitude > 29000, "cruise");

        // Restarting the services stands in for closing and reopening the client while cruising;
        // LoadLastPirep must then return the same report.
        await host.RestartServices();
        var pirep = (await host.Get<IPirepService>().LoadLastPirep())!;
        Assert.Equal(first.RemoteId, pirep.RemoteId);
        // what the flight form filled comes back with the report
        Assert.Equal((first.Airline!.Name, first.Aircraft!.Ident, first.Flight!.RemoteId), (pirep.Airline?.Name,
            pirep.Aircraft?.Ident, pirep.Flight?.RemoteId));
        Assert.Equal(("EDDM", "EDDF"), (pirep.DepartureAirport?.ICAO, pirep.ArrivalAirport?.ICAO));
        // The resumed plan's distance is recomputed from its waypoints, so it is compared within
        // 0.001.
        Assert.Equal(first.FlightPlan!.Distance, pirep.FlightPlan?.GetWaypointsDistance() ?? 0, 0.001);
        Assert.Equal([120, 10], pirep.Fares.Select(f => f.Count));
        await host.Sessions.ResumePirep(pirep);
        await host.Fly("eddm-eddf-arrival.txt");
        await FlightHost.WaitFor(() => pirep.State == PirepState.PIREP_ENDED, "the flight ended");
        await host.Sessions.FileReport(host.Sessions.Session!);

        var points = await Stored(pirep);
        // Orders run 1 to N with no gap or repeat, so the resumed session continues the numbering
        // of the points stored before the restart.
        Assert.Equal(Enumerable.Range(1, points.Count), points.Select(p => p.Order));
        var remote = host.ServerPirep(pirep.RemoteId);
        var sent = remote["positions"]!.AsArray().Select(p => (DateTime)p!["sim_time"]!).ToList();
        // every point stored up to the last update, each once (a sample may be stored as the link stops)
        Assert.Equal(points.Select(p => p.CreatedAt).Where(t => t <= sent.Max()), sent);
        Assert.True(points.Count - sent.Count <= 1, $"{points.Count} stored, {sent.Count} sent");
        // The distance sent equals the distance over all stored points, including those from
        // before the restart.
        Assert.Equal(points.GetDistance().NauticalMiles, (double)remote["distance"]!, 0.01);
        Assert.InRange((double)remote["distance"]!, 150, 200);
    }

    [Fact]
    public async Task A_flight_started_before_the_simulator_stays_connecting_and_goes_on_once_it_answers()
    {
        // The port is kept so the new simulator opens at the endpoint FSUIPC_SIMULATOR still
        // names.
        var port = host.Simulator.EndPoint.Port;
        host.Simulator.Dispose();
        await host.Sessions.StartPirep(await host.FromSearch(), false);
        var session = host.Sessions.Session!;
        // After 300 ms with nothing listening, the report still waits in Connecting rather than
        // failing.
        await Task.Delay(300);
        Assert.Equal(PirepState.Connecting, session.Pirep!.State);

        host.NewSimulator(port);
        await FlightHost.WaitFor(() => session.Pirep.State == PirepState.Boarding, "boarding once the simulator answers");
        await host.Sessions.CancelSession(session);
    }
}

/// <summary>
/// Parallel runs are disabled because the test changes the TZ variable and the time zone cache,
/// which belong to the whole process.
/// </summary>
[CollectionDefinition("local time zone", DisableParallelization = true)]
public class LocalTimeZoneCollection;

[Collection("local time zone")]
public class SummaryFormatTests
{
    [Fact]
    public void A_local_time_gets_its_utc_date_and_time_in_english_under_any_culture()
    {
        var (culture, zone) = (CultureInfo.CurrentCulture, Environment.GetEnvironmentVariable("TZ"));
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
        // Clearing the cache makes TimeZoneInfo read TZ again, so the local zone becomes Tokyo;
        // the finally clears it again for the restored zone.
        TimeZoneInfo.ClearCachedData();
        try
        {
            // 08:30 on 1 January in Tokyo
            var local = new DateTime(2026, 12, 31, 23, 30, 0, DateTimeKind.Utc).ToLocalTime();
            // From Tokyo's 08:30 on 1 January 2027 the formatter gives the UTC date and time, 31
            // December 2026 at 23:30, with an English month name rather than a French one from
            // fr-FR.
            Assert.Equal("31DEC2026", Formatter.FormatDate(local));
            Assert.Equal("2330", Formatter.FormatTime(local));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }
}
