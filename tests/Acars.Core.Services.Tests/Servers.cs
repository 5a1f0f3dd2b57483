/*
 * Collection fixture that starts the airline server with its realtime routes and hands out
 * profiles pointing at it. AirlineUrl stays empty until InitializeAsync has run, so Profile gives
 * a usable URL only inside tests. The assembly attribute turns off parallel test runs for the
 * whole assembly.
 */
using Acars.Configuration;
using AirlineServer;
using Microsoft.AspNetCore.Builder;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Acars.Core.Services.Tests;

/// <summary>
/// The stand-in airline server (with its realtime routes, as its Program starts it) on a free 127.0.0.1 port.
/// </summary>
public sealed class Servers : IAsyncLifetime
{
    public WebApplication Airline { get; private set; } = null!;
    public string AirlineUrl { get; private set; } = "";

    public Profile Profile(string apiKey = "test-api-key") =>
        new() { Id = "example-air", Domain = "example-air", Url = AirlineUrl, ApiKey = apiKey };

    public async Task InitializeAsync()
    {
        Airline = AirlineServerApp.Build(["--urls", "http://127.0.0.1:0"]);
        RealtimeRoutes.Map(Airline);
        await Airline.StartAsync();
        // Urls gives the port actually bound, since port 0 was requested.
        AirlineUrl = Airline.Urls.First();
    }

    public async Task DisposeAsync() => await Airline.StopAsync();
}

[CollectionDefinition("servers")]
public class ServersCollection : ICollectionFixture<Servers>;
