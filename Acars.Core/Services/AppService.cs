/*
 * Loads a profile's airline data from its server into the shared configuration and managers, and
 * keeps the airline's images on disk. ApplicationStartup loads the active profile and then its
 * simulator's airport database. Once a load has worked, the logos are fetched in the background,
 * and BannerLoaded is published after they are written.
 */
using Acars.ApiClient.Clients;
using Acars.ApiClient.Dto;
using Acars.Configuration;
using Acars.Database.Context;
using Acars.Events;
using Acars.Managers.Interfaces;
using Acars.Models.SimClient.Extensions;
using Acars.Services.Interfaces;
using MessagePipe;
using Microsoft.EntityFrameworkCore;
using Refit;
using Serilog;

namespace Acars.Services;

public class AppService(
    IAppManager appManager,
    IPhpvmsClient client,
    Licensing.Licensing licensing,
    IPublisher<BannerLoaded> bannerLoaded) : IAppService
{
    /// <summary>
    /// The airline's images the client shows, saved under these names.
    /// </summary>
    public static readonly string[] LogoNames = ["splash", "splash_logo", "dashboard_banner", "dashboard_banner_dark"];

    public bool IsLoaded { get; private set; }

    public string LoadingError { get; set; } = "";

    public async Task ApplicationStartup()
    {
        var profile = AppConfig.Instance.Profile;
        if (profile == null)
        {
            Log.Information("No profile yet");
            return;
        }

        await LoadApplicationFromProfile(profile);
        // Runs only if the airline load succeeded, because a throw from that load skips it.
        await appManager.LoadSceneryDb(profile.SimType);
    }

    public async Task LoadApplicationFromProfile(Profile? profile)
    {
        if (profile == null)
            return;

        IsLoaded = false;
        // Set before any request, because the request handler sends each call to the active
        // profile's URL with its key.
        AppConfig.Instance.Profile = profile;
        try
        {
            // Each fetch goes through Data, which throws on a failed response or on missing data,
            // so nothing below is assigned unless all five fetches worked.
            var airlineConfig = Data(await client.GetAirlineConfig());
            var user = Data(await client.GetUser());
            // Flattens the subfleets into one aircraft list. A subfleet with null aircraft adds
            // none. Each aircraft takes its subfleet's name and, when it has no fares, the
            // subfleet's fares. Subfleets of 2 and 3 aircraft give 5 entries.
            user.Aircraft = Data(await client.GetUserFleet()).SelectMany(subfleet =>
                (subfleet.Aircraft ?? []).Select(aircraft =>
                {
                    aircraft.SubfleetName = subfleet.Name;
                    aircraft.Fares ??= subfleet.Fares;
                    return aircraft;
                })).ToList();
            var airlines = Data(await client.GetAirlines());
            // Only the first news item is kept; it is null when the server returns none.
            var news = Data(await client.GetNews()).FirstOrDefault();

            AppConfig.Instance.AirlineConfig = airlineConfig;
            AppConfig.Instance.License = await licensing.GetLicense(profile);
            appManager.Airlines = airlines;
            appManager.News = news;
            appManager.User = user;
            IsLoaded = true;
            LoadingError = "";
            Log.Information("Loaded {airline} for {user}", airlineConfig.AirlineName, user.Ident);
        }
        catch (Exception e)
        {
            // IsLoaded stays false and the profile stays active; the reason is kept here and the
            // exception is rethrown.
            LoadingError = $"Loading {profile.Url} failed: {e.Message}";
            throw;
        }
    }

    /// <summary>
    /// Fire-and-forget: SaveLogos catches and logs its own errors.
    /// </summary>
    public void LoadLogos() => _ = Task.Run(SaveLogos);

    public void CompleteApplicationConfigurationAfterLoad()
    {
        if (IsLoaded)
            LoadLogos();
    }

    public async Task<bool> IsSceneryScanRequired(Profile? profile = null)
    {
        profile ??= AppConfig.Instance.Profile;
        // Only P3D-family and X-Plane profiles are checked; any other simulator, or no profile at
        // all, never needs a scan.
        if (profile == null || !(profile.SimType.IsP3dFamily() || profile.SimType.IsXPlane()))
            return false;

        await using var db = new SceneryDbContext(profile.SimType);
        return !await db.Airports.AnyAsync();
    }

    private async Task SaveLogos()
    {
        var profile = AppConfig.Instance.Profile;
        if (profile == null)
            return;

        try
        {
            foreach (var name in LogoNames)
            {
                var file = Files.AssetsFilePath(profile.Domain, name);
                using var response = await client.GetImage(name);
                if (!response.IsSuccessStatusCode)
                {
                    // The airline has no such image (any more): the default one shows.
                    File.Delete(file);
                    continue;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(file)!);
                await File.WriteAllBytesAsync(file, await response.Content.ReadAsByteArrayAsync());
            }

            // Reached only after every name was handled; an exception on any name stops the rest,
            // is logged, and nothing is published.
            bannerLoaded.Publish(new BannerLoaded());
        }
        catch (Exception e)
        {
            Log.Error(e, "Loading the airline's images failed");
        }
    }

    /// <summary>
    /// Returns the data of a successful response. Otherwise it throws the response's error, or an
    /// InvalidDataException naming the request URI when there is no error, for example a success
    /// with null data.
    /// </summary>
    private static T Data<T>(IApiResponse<DataContainer<T>> response) =>
        response is { IsSuccessStatusCode: true, Content.Data: { } data }
            ? data
            : throw (Exception?)response.Error ?? new InvalidDataException($"No data in {response.RequestMessage?.RequestUri}");
}
