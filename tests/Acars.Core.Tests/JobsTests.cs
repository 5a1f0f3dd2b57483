/*
 * Tests application startup, profile storage, loading of airline data, logo download, airport
 * lookup, link parsing and licensing. They run against the servers and data folder that ClientTest
 * prepares before each test. Each test reads state both from resolved services and from the static
 * AppConfig.Instance, which the base class resets. Tests that call the airline API first save an
 * active profile or pass one to LoadApplicationFromProfile.
 */
using Acars.Events;
using Acars.Managers.Interfaces;
using Acars.Services.Interfaces;
using MessagePipe;

namespace Acars.Core.Tests;

public class JobsTests : ClientTest
{
    [Fact]
    public async Task A_first_start_creates_default_settings_and_an_empty_profile_list()
    {
        // The initialization in ClientTest alone writes the settings file, while no profile exists
        // yet.
        Assert.True(File.Exists(Files.SettingsFilePath));
        Assert.NotNull(Get<IAppManager>().Settings);
        Assert.Null(AppConfig.Instance.Profile);
        Assert.Empty(await Get<IConfigService>().GetProfiles());
    }

    [Fact]
    public async Task A_profile_is_saved_listed_made_active_and_deleted()
    {
        // As the settings page saves a new profile.
        var profile = NewProfile();
        await AppConfig.Instance.SaveProfile(profile, true);
        await AppConfig.Instance.SaveSettings(AppConfig.Instance.Settings!);

        var listed = Assert.Single(await Get<IConfigService>().GetProfiles());
        Assert.Equal(profile, listed);
        // Domain comes from the host of the profile URL, here the loopback address.
        Assert.Equal("127.0.0.1", listed.Domain);

        // The next start makes it the active profile again.
        AppConfig.Instance.Profile = null;
        // With Profile cleared, Init alone makes the saved profile active again.
        await AppConfig.Instance.Init();
        Assert.Equal(listed, Get<IAppManager>().Profile);

        // Deleting the active profile also clears AppConfig.Instance.Profile.
        await Get<IConfigService>().DeleteProfile(listed);
        Assert.Empty(await Get<IConfigService>().GetProfiles());
        Assert.Null(AppConfig.Instance.Profile);
    }

    [Fact]
    public async Task LoadApplicationFromProfile_fills_the_user_airlines_news_and_airline_config()
    {
        var manager = Get<IAppManager>();
        var changed = new List<string?>();
        // Records the order of the notifications, and the test expects Profile, Airlines, News and
        // User in that order, each exactly once.
        manager.PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        await Get<IAppService>().LoadApplicationFromProfile(NewProfile());

        Assert.Equal(("EXA0001", "Test Pilot", "1"), (manager.User!.Ident, manager.User.DisplayName, manager.User.Airline!.RemoteId));
        Assert.Equal(["A320/D-AEXA", "A320/D-AEXB", "B738F/D-AEXC"], manager.User.Aircraft.Select(a => $"{a.SubfleetName}/{a.Ident}"));
        Assert.Equal(["Economy", "Business"], manager.User.Aircraft[0].Fares!.Select(f => f.Name));
        Assert.Equal("Example Air", Assert.Single(manager.Airlines!).Name);
        Assert.Equal("New route", manager.News!.Subject);
        Assert.Equal("#1e5aa8", AppConfig.Instance.AirlineConfig!.PrimaryThemeColor);
        Assert.True(Get<IAppService>().IsLoaded);
        Assert.Equal(["Profile", "Airlines", "News", "User"], changed);
    }

    [Fact]
    public async Task A_wrong_api_key_ends_in_LoadingError()
    {
        await AppConfig.Instance.SaveProfile(NewProfile("wrong-key"), true);
        var app = Get<IAppService>();

        // With the refused key, ApplicationStartup throws but still records a LoadingError
        // containing 401 and leaves User null.
        await Assert.ThrowsAnyAsync<Exception>(app.ApplicationStartup);

        Assert.False(app.IsLoaded);
        Assert.Contains("401", app.LoadingError);
        Assert.Null(Get<IAppManager>().User);
    }

    [Fact]
    public async Task LoadLogos_saves_the_airlines_images_into_the_assets_folder()
    {
        var profile = NewProfile();
        await AppConfig.Instance.SaveProfile(profile, true);
        var loaded = new TaskCompletionSource();
        // LoadLogos is called without waiting on it, so the BannerLoaded message marks its
        // completion, with a ten-second limit.
        using var subscription = Get<ISubscriber<BannerLoaded>>().Subscribe(_ => loaded.TrySetResult());

        Get<IAppService>().LoadLogos();
        await loaded.Task.WaitAsync(TimeSpan.FromSeconds(10));

        // Each saved asset must match, byte for byte, the image of the same name in the images
        // folder of the test output.
        foreach (var name in new[] { "splash", "splash_logo", "dashboard_banner", "dashboard_banner_dark" })
            Assert.Equal(await File.ReadAllBytesAsync(Path.Combine(AppContext.BaseDirectory, "images", name + ".png")),
                await File.ReadAllBytesAsync(profile.AssetsPath / name));
    }

    [Fact]
    public async Task GetAirportFromApi_answers_a_known_and_an_unknown_icao()
    {
        await AppConfig.Instance.SaveProfile(NewProfile(), true);
        var service = Get<IAirportService>();

        // The lowercase code eddm comes back as EDDM, and an unknown code gives null.
        var munich = (await service.GetAirportFromApi("eddm"))!;
        Assert.Equal(("EDDM", "Munich", 48.3538, 11.7861), (munich.ICAO, munich.Name, munich.Location.Latitude, munich.Location.Longitude));
        Assert.Null(await service.GetAirportFromApi("ZZZZ"));
    }

    [Fact]
    public void AppArgs_parses_a_bid_link_and_a_flight_link()
    {
        // The executable path before the link is skipped. A bid link fills only BidId, and a
        // flight link fills only FlightId.
        var bid = AppArgs.ParseUriArgs([@"C:\Program Files\Acars\Acars.exe", "acars://bid/11"]);
        Assert.Equal((true, "11", null), (bid.IsFilled, bid.BidId, bid.FlightId));

        var flight = AppArgs.ParseUriArgs(["acars://flight/fl-1001"]);
        Assert.Equal((true, null, "fl-1001"), (flight.IsFilled, flight.BidId, flight.FlightId));
    }

    [Fact]
    public async Task The_licence_stays_non_premium()
    {
        // Even after a full profile load against the licence server, the licence reports Premium
        // as false.
        await Get<IAppService>().LoadApplicationFromProfile(NewProfile());

        Assert.False(AppConfig.Instance.License!.Premium);
    }
}
