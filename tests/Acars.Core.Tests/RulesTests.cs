/*
 * Exercises client rules on the shared ClientTest base: dropping an older scenery database and
 * when a scenery scan is needed, deleting profiles, rejected API keys, URI argument parsing,
 * loading the appsettings file and when a DiscordClient exists. Most tests work through
 * AppConfig.Instance, so settings or profiles saved in one step are what the next call reads.
 */
using Acars.Configuration.App;
using Acars.Database.Context;
using Acars.Database.Entities;
using Acars.Database.Interfaces;
using Acars.Managers;
using Acars.Managers.Interfaces;
using Acars.Models.SimClient.Enums;
using Acars.Models.SimObjects;
using Acars.Services.Interfaces;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Refit;

namespace Acars.Core.Tests;

public class RulesTests : ClientTest
{
    [Fact]
    public async Task A_scenery_database_of_an_older_format_is_dropped_and_a_scan_is_required_until_one_fills_it()
    {
        // An older installation: a scanned X-Plane database and the time of that scan.
        AppConfig.Instance.Settings!.LastSynced[SimType.XPlane] = DateTimeOffset.UtcNow;
        // The LastSynced stamp is saved first so the checks after the migration can show the
        // stored stamp is cleared along with the file.
        await AppConfig.Instance.SaveSettings(AppConfig.Instance.Settings);
        await File.WriteAllTextAsync(Files.DataPath / "scenery" / "XPlane.db", "old");
        // A format marker of "0" makes the folder look like an older format.
        await File.WriteAllTextAsync(Files.DataPath / "scenery" / "format", "0");

        // The migration runs first and Init runs after it; the assertions below check the state
        // both leave.
        Migrate.Run();
        await AppConfig.Instance.Init();

        Assert.False(File.Exists(Files.DataPath / "scenery" / "XPlane.db"));
        Assert.Empty(AppConfig.Instance.Settings.LastSynced);
        var app = Get<IAppService>();
        var xPlane = NewProfile() with { SimType = SimType.XPlane };
        Assert.True(await app.IsSceneryScanRequired(xPlane));
        // The requirement is per simulator: the same profile switched to MsFs2020 reports no scan
        // needed.
        Assert.False(await app.IsSceneryScanRequired(xPlane with { SimType = SimType.MsFs2020 }));

        // One stored airport in the XPlane scenery database is enough to make
        // IsSceneryScanRequired false again.
        await using (var db = new SceneryDbContext(SimType.XPlane))
        {
            db.Airports.Add(new SceneryAirport { Icao = "EDDM", Airport = new Airport { ICAO = "EDDM" } });
            await db.SaveChangesAsync();
        }
        Assert.False(await app.IsSceneryScanRequired(xPlane));
    }

    [Fact]
    public async Task Deleting_another_profile_leaves_the_active_one()
    {
        var active = NewProfile();
        // The flag decides activation: the first profile becomes active and the second is stored
        // without replacing it.
        await AppConfig.Instance.SaveProfile(active, true);
        var other = new Profile { Url = "http://other.example", ApiKey = "key" };
        await AppConfig.Instance.SaveProfile(other, false);

        await Get<IConfigService>().DeleteProfile(other);

        Assert.Equal(active, AppConfig.Instance.Profile);
        // GetProfiles then lists only the active profile, so the other one is no longer listed.
        Assert.Equal([active], await Get<IConfigService>().GetProfiles());
    }

    [Fact]
    public async Task An_airport_lookup_with_a_wrong_key_fails_instead_of_finding_no_airport()
    {
        await AppConfig.Instance.SaveProfile(NewProfile("wrong-key"), true);

        // A rejected key surfaces as ApiException instead of a null airport, so a caller can tell
        // it from an unknown ICAO.
        await Assert.ThrowsAsync<ApiException>(() => Get<IAirportService>().GetAirportFromApi("EDDM"));
    }

    [Fact]
    public void Arguments_without_a_bid_or_flight_link_load_nothing()
    {
        // The first element is the executable path; the remaining links are a settings link and a
        // bid link without an id, and neither fills the arguments.
        Assert.False(AppArgs.ParseUriArgs(["/opt/acars/Acars", "acars://settings/x", "acars://bid/"]).IsFilled);
    }

    [Fact]
    public void The_clients_appsettings_give_the_options_and_the_values()
    {
        var file = Path.Combine(AppContext.BaseDirectory, "client-appsettings.json");

        // The same file is read twice, once bound to Config from its "Config" section and once
        // through AppValues.Load, and both must yield usable values.
        var config = new ConfigurationBuilder().AddJsonFile(file).Build().GetSection("Config").Get<Config>()!;

        Assert.False(string.IsNullOrEmpty(config.License.ServerUrl));
        Assert.True(AppValues.Load(file).Logger.TraceSampleRate > 0);
    }

    [Fact]
    public async Task The_discord_status_runs_only_while_the_setting_is_on_and_an_application_is_configured()
    {
        var settings = AppConfig.Instance.Settings!;
        // The registered IAppManager has no client here and, as the checks below show, still has
        // none once the setting is on, unlike the manager given an application id.
        Assert.Null(Get<IAppManager>().DiscordClient);
        var manager = new AppManager(Get<IAirportRepository>(),
            Options.Create(new Config { App = { DiscordApplicationId = "1" } }));
        // A manager given an application id still has no client while DiscordStatusUpdate is off.
        Assert.Null(manager.DiscordClient);

        settings.DiscordStatusUpdate = true;
        await AppConfig.Instance.SaveSettings(settings);
        Assert.Null(Get<IAppManager>().DiscordClient);
        // Saving the settings is enough for the existing manager to create its client; no call is
        // made on the manager itself.
        Assert.NotNull(manager.DiscordClient);

        settings.DiscordStatusUpdate = false;
        await AppConfig.Instance.SaveSettings(settings);
        // Turning the setting off and saving drops the client again.
        Assert.Null(manager.DiscordClient);
    }
}
