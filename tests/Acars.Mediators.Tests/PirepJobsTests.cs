/*
 * Tests the report mediator requests against the fixture's profile database: SavePirep inserting
 * and then updating, SaveTelemetryPoint ordering and skipping, GetLatestPirep selection, and a
 * request queued through IMediatorBackground. Three of the tests read back through a fresh
 * MainDbContext to see what was stored. All tests share the fixture profile, so the one that
 * switches profile restores it in finally.
 */
using Acars.Database.Context;
using Acars.Mediators.Interfaces;
using Acars.Mediators.Pireps;
using Acars.Models.Client;
using Acars.Models.SimClient;
using BRILEVIO.Utilities.GeoUtils;
using Microsoft.EntityFrameworkCore;

namespace Acars.Mediators.Tests;

[Collection("client")]
public class PirepJobsTests(ClientHost host)
{
    [Fact]
    public async Task SavePirep_inserts_a_new_report_and_updates_a_stored_one()
    {
        var pirep = new Pirep { DepartureIcao = "EDDF", State = PirepState.Boarding };

        await host.Mediator.Send(new SavePirep(pirep));
        // The insert fills Id and CreatedOn on the passed object itself and leaves ModifiedOn
        // null; only a later save of the same object sets ModifiedOn.
        Assert.True(pirep.Id > 0);
        Assert.NotEqual(default, pirep.CreatedOn);
        Assert.Null(pirep.ModifiedOn);

        pirep.State = PirepState.EnRoute;
        await host.Mediator.Send(new SavePirep(pirep));
        Assert.NotNull(pirep.ModifiedOn);

        await using var ctx = new MainDbContext(host.Profile.DatabasePath);
        var stored = await ctx.Pireps.SingleAsync(p => p.Id == pirep.Id);
        Assert.Equal((PirepState.EnRoute, pirep.ModifiedOn), (stored.State, stored.ModifiedOn));
    }

    [Fact]
    public async Task SaveTelemetryPoint_appends_points_in_order_and_skips_a_repeat()
    {
        var pirep = new Pirep { DepartureIcao = "EDDM" };
        await host.Mediator.Send(new SavePirep(pirep));

        // The second point repeats altitude 1500 and is skipped; the third, which carries a
        // message, is stored as an Info entry with Order 2, so Order counts stored points only.
        await host.Mediator.Send(new SaveTelemetryPoint(pirep, Data(1, altitude: 1500)));
        await host.Mediator.Send(new SaveTelemetryPoint(pirep, Data(2, altitude: 1500)));
        await host.Mediator.Send(new SaveTelemetryPoint(pirep, Data(3, altitude: 2500), "Takeoff"));

        await using var ctx = new MainDbContext();
        var points = await ctx.Acars.Where(a => a.PirepId == pirep.Id).OrderBy(a => a.Order).ToListAsync();
        Assert.Equal([(1, 1500.0, AcarsLogType.Position), (2, 2500.0, AcarsLogType.Info)],
            points.Select(p => (p.Order, p.AcarsData.Altitude, p.LogType)));
        Assert.Equal(new LatLonPoint(48.35, 11.78), points[0].AcarsData.LatLon);
        // The in-memory pirep.Acars list matches the database, so a skipped point is not added
        // there either.
        Assert.Equal([1, 2], pirep.Acars.Select(p => p.Order));
    }

    [Fact]
    public async Task GetLatestPirep_returns_the_newest_open_report_or_null()
    {
        try
        {
            // A new profile id has its own empty database, so null is the case with no reports.
            var profile = host.UseProfile("latest-" + Guid.NewGuid().ToString("N"));
            Assert.Null(await host.Mediator.Send(new GetLatestPirep(profile)));

            // Saved in this order, the Cancelled and Completed reports are newer than EDDM but not
            // open, so EDDM, the newer of the Boarding and EnRoute reports, is expected.
            foreach (var (icao, state) in new[] { ("EDDF", PirepState.Boarding), ("EDDM", PirepState.EnRoute),
                         ("EDDS", PirepState.Cancelled), ("EDDK", PirepState.Completed) })
                await host.Mediator.Send(new SavePirep(new Pirep { DepartureIcao = icao, State = state }));

            Assert.Equal("EDDM", (await host.Mediator.Send(new GetLatestPirep(profile)))!.DepartureIcao);
        }
        finally
        {
            // Restores the fixture profile so later tests use the shared database again.
            AppConfig.Instance.Profile = host.Profile;
        }
    }

    [Fact]
    public async Task A_request_sent_in_the_background_runs_later_on_the_hosted_queue()
    {
        var pirep = new Pirep { DepartureIcao = "LOWW" };
        using var scope = host.Host.Services.CreateScope();

        // Send returns before the save runs; the request waits on the hosted queue.
        await scope.ServiceProvider.GetRequiredService<IMediatorBackground>().Send(new SavePirep(pirep));

        // Polls up to 100 times, 50 ms apart, about 5 seconds in all, until the background save
        // assigns an Id.
        for (var i = 0; i < 100 && pirep.Id == 0; i++)
            await Task.Delay(50);
        await using var ctx = new MainDbContext();
        Assert.True(await ctx.Pireps.AnyAsync(p => p.Id == pirep.Id && p.DepartureIcao == "LOWW"));
    }

    private static AcarsDataRequest Data(long id, double altitude) =>
        new() { Id = id, LatLon = new LatLonPoint(48.35, 11.78), Altitude = altitude, OnGround = false };
}
