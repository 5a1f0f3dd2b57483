using Acars.ApiClient;
using Acars.Configuration;
using Acars.Database;
using Acars.Mediators;
using AirlineServer;
using MediatR;
using Microsoft.Data.Sqlite;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Acars.Mediators.Tests;

/// <summary>
/// The stand-in airline server on a free 127.0.0.1 port, a temp data folder with an active profile for its test
/// pilot, and the services registered as the client registers them.
/// </summary>
public sealed class ClientHost : IAsyncLifetime
{
    public const string ApiKey = "test-api-key";
    private WebApplication _server = null!;

    public IHost Host { get; private set; } = null!;
    public string Url { get; private set; } = "";
    public Profile Profile { get; private set; } = null!;

    public T Get<T>() where T : notnull => Host.Services.GetRequiredService<T>();
    public IMediator Mediator => Get<IMediator>();

    /// <summary>
    /// What the stand-in server holds, reports included.
    /// </summary>
    public AirlineData ServerData => _server.Services.GetRequiredService<AirlineData>();

    public async Task InitializeAsync()
    {
        Files.DataPath = Path.Combine(Path.GetTempPath(), "acars-tests-" + Guid.NewGuid().ToString("N"));
        _server = AirlineServerApp.Build(["--urls", "http://127.0.0.1:0"]);
        await _server.StartAsync();
        Url = _server.Urls.First();
        Profile = UseProfile("example-air");
        Host = new HostBuilder()
            .ConfigureServices((ctx, services) =>
            {
                services.AddApiClients(ctx);
                services.AddMediators();
                services.AddAcarsDatabases();
                // As the client's ConfigureContainers registers it.
                services.AddSingleton<IApiClient, ApiClient.Flurl.ApiClient>();
            })
            .Build();
        await Host.StartAsync();
    }

    /// <summary>
    /// Makes a profile of the test pilot with its own database the active one.
    /// </summary>
    public Profile UseProfile(string domain) =>
        AppConfig.Instance.Profile = new Profile { Id = domain, Domain = domain, Url = Url, ApiKey = ApiKey };

    public async Task DisposeAsync()
    {
        await Host.StopAsync();
        await _server.StopAsync();
        SqliteConnection.ClearAllPools();
        Directory.Delete(Files.DataPath, true);
    }
}

[CollectionDefinition("client")]
public class ClientCollection : ICollectionFixture<ClientHost>;
