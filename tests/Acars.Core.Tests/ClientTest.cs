/*
 * Base class that gives every test freshly started servers, a new data folder and a started
 * generic host. The order of steps matters. The servers start first so that Url and the licence
 * URL exist. Files.DataPath is set before the data paths are configured, the migration runs and
 * AppConfig.Init is called. AppConfig's profile and settings are cleared first, so nothing left on
 * the static instance by an earlier test carries over. DisposeAsync stops the host, then both
 * servers, and deletes the folder last.
 */
using Acars.ApiClient;
using Acars.Configuration.App;
using Acars.Database;
using Acars.Database.Interfaces;
using Acars.Database.Repositories;
using Acars.Managers;
using Acars.Managers.Interfaces;
using Acars.Mediators;
using Acars.Services;
using Acars.Services.Interfaces;
using AirlineServer;
using LicenseServer;
using MessagePipe;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Acars.Core.Tests;

/// <summary>
/// Each test gets the airline server and licence server stand-ins on free 127.0.0.1 ports, a new temp data folder started as the
/// client starts it (data folders, migration, AppConfig.Init), and the services registered as the client registers
/// those that are not WPF.
/// </summary>
public abstract class ClientTest : IAsyncLifetime
{
    /// <summary>
    /// This is the key NewProfile uses by default, and tests pass another key to get refused
    /// requests.
    /// </summary>
    public const string ApiKey = "test-api-key";
    private WebApplication _airline = null!;
    private WebApplication _license = null!;

    public IHost Host { get; private set; } = null!;
    public string Url { get; private set; } = "";
    /// <summary>
    /// A new GUID for each instance keeps the data of every test in a separate folder.
    /// </summary>
    public string DataPath { get; } = Path.Combine(Path.GetTempPath(), "acars-core-tests-" + Guid.NewGuid().ToString("N"));

    public T Get<T>() where T : notnull => Host.Services.GetRequiredService<T>();

    public Profile NewProfile(string apiKey = ApiKey) => new() { Url = Url, ApiKey = apiKey };

    public async Task InitializeAsync()
    {
        _airline = AirlineServerApp.Build(["--urls", "http://127.0.0.1:0"]);
        // ProfileRoutes is mapped before the server starts.
        ProfileRoutes.Map(_airline);
        _license = LicenseServerApp.Build(["--urls", "http://127.0.0.1:0"]);
        await _airline.StartAsync();
        await _license.StartAsync();
        Url = _airline.Urls.First();

        Files.DataPath = DataPath;
        AppConfig.Instance.Profile = null;
        AppConfig.Instance.Settings = null;
        Files.ConfigureDataPaths();
        Migrate.Run();
        await AppConfig.Instance.Init();

        Host = new HostBuilder()
            .ConfigureAppConfiguration(cfg => cfg.AddInMemoryCollection(new Dictionary<string, string?>
            {
                ["Config:License:ServerUrl"] = _license.Urls.First()
            }))
            .ConfigureServices((ctx, services) =>
            {
                // The licence server URL reaches the services as Config:License:ServerUrl, bound
                // here to Config.
                services.Configure<Config>(ctx.Configuration.GetSection("Config"));
                services.AddMessagePipe();
                services.AddApiClients(ctx);
                services.AddMediators();
                services.AddAcarsDatabases();
                // As Program.ConfigureContainers registers them.
                services.AddSingleton<IConfigService, ConfigService>();
                services.AddSingleton<IApiClient, ApiClient.Flurl.ApiClient>();
                // Profile is registered as its own singleton, an object separate from
                // AppConfig.Instance.Profile.
                services.AddSingleton<Profile>();
                services.AddSingleton<IAppService, AppService>();
                services.AddSingleton<IAirportService, AirportService>();
                services.AddSingleton<IAirportRepository, AirportRepository>();
                services.AddSingleton<IPirepRepository, PirepRepository>();
                services.AddSingleton<Licensing.Licensing>();
                services.AddSingleton<IAppManager, AppManager>();
            })
            .Build();
        await Host.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await Host.StopAsync();
        await _airline.StopAsync();
        await _license.StopAsync();
        // The folder is deleted only after the host and servers have stopped.
        Directory.Delete(DataPath, true);
    }
}
