using System.Net;
using Acars.ApiClient;
using Acars.ApiClient.Clients;
using Acars.ApiClient.Dto;
using Acars.Configuration;
using Acars.Database;
using Acars.Database.Interfaces;
using Acars.Database.Repositories;
using Acars.Managers;
using Acars.Managers.Interfaces;
using Acars.Mediators;
using Acars.Models.Client;
using Acars.Models.Client.Mappers;
using Acars.Services;
using Acars.Services.Interfaces;
using Acars.StateMachine;
using AirlineServer;
using FlightSimulator;
using MessagePipe;
using Microsoft.AspNetCore.Builder;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System.Text.Json.Nodes;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Acars.Core.Flight.Tests;

/// <summary>
/// The stand-in airline server (as its Program starts it) and the stand-in simulator on free 127.0.0.1 ports, a temp
/// data folder with the test pilot's profile active, and the flight services registered as the client registers them.
/// </summary>
public sealed class FlightHost : IAsyncLifetime
{
    private WebApplication _server = null!;

    public SimulatorHost Simulator { get; private set; } = null!;
    public IHost Host { get; private set; } = null!;

    public T Get<T>() where T : notnull => Host.Services.GetRequiredService<T>();
    public SessionManager Sessions => (SessionManager)Get<ISessionManager>();

    public JsonObject ServerPirep(string id)
    {
        var data = _server.Services.GetRequiredService<AirlineData>();
        lock (data) return data.Find("pireps", id)!.DeepClone().AsObject();
    }

    public async Task InitializeAsync()
    {
        Files.DataPath = Path.Combine(Path.GetTempPath(), "acars-flight-tests-" + Guid.NewGuid().ToString("N"));
        _server = AirlineServerApp.Build(["--urls", "http://127.0.0.1:0"]);
        RealtimeRoutes.Map(_server);
        PirepFilingRoutes.Map(_server);
        ProfileRoutes.Map(_server);
        await _server.StartAsync();
        AppConfig.Instance.Profile = new Profile
            { Id = "example-air", Domain = "example-air", Url = _server.Urls.First(), ApiKey = "test-api-key" };
        NewSimulator();
        await RestartServices();
    }

    /// <summary>
    /// A simulator at the gate, as the stand-in's scenario sets it up, on the port given or a free one.
    /// </summary>
    public void NewSimulator(int port = 0)
    {
        Simulator?.Dispose();
        Simulator = new SimulatorHost(SimulatorState.Load(Path.Combine(AppContext.BaseDirectory, "scenario.txt")),
            IPAddress.Loopback, port);
        Environment.SetEnvironmentVariable("FSUIPC_SIMULATOR", Simulator.EndPoint.ToString());
    }

    /// <summary>
    /// Plays a flight script of the tests, 10 times faster than written.
    /// </summary>
    public Task Fly(string script) =>
        FlightScript.Load(Path.Combine(AppContext.BaseDirectory, script)).Play(Simulator.State, 10);

    /// <summary>
    /// Services as after a start of the client; the previous ones are stopped as when the client is closed.
    /// </summary>
    public async Task RestartServices()
    {
        if (Host != null)
        {
            Get<IAppManager>().SimManager?.Stop();
            await Host.StopAsync();
            Host.Dispose();
        }

        Host = new HostBuilder()
            .ConfigureServices((ctx, services) =>
            {
                services.AddMessagePipe(o => o.DefaultAsyncPublishStrategy = AsyncPublishStrategy.Parallel);
                services.AddApiClients(ctx);
                services.AddMediators();
                services.AddAcarsDatabases();
                // As the client's ConfigureContainers registers them.
                services.AddSingleton<IAirportRepository, AirportRepository>();
                services.AddSingleton<IPirepService, PirepService>();
                services.AddSingleton<ISessionManager, SessionManager>();
                services.AddSingleton<IAppManager, AppManager>();
                services.AddTransient<PirepMapper>();
                services.AddTransient<IStateMachine, StateMachine.StateMachine>();
            })
            .Build();
        await Host.StartAsync();
        Sessions.TelemetryInterval = TimeSpan.FromMilliseconds(50);
    }

    /// <summary>
    /// The report of the first flight the search finds from Munich (fl-1002: no route leg, no SimBrief plan), filled
    /// as the flight form fills it (LoadFlightFromSearch, LoadAircraftFaresFromFlight, PopulateToPirep): the flight's
    /// first aircraft, that aircraft's fares at the flight's load factor, its airports and the generic plan.
    /// </summary>
    public async Task<Pirep> FromSearch()
    {
        var search = await Get<IPhpvmsClient>().GetFlights(new FlightQueryDto { DepartureIcao = "EDDM" });
        var flight = search.Content!.Data![0];
        var aircraft = flight.Aircraft[0];
        var pirep = new Pirep
        {
            Airline = flight.Airline, Aircraft = aircraft, Flight = flight, RemoteFlightId = flight.RemoteId,
            FlightNumber = flight.FlightNumber, FlightType = flight.FlightType, RouteCode = flight.RouteCode,
            RouteLeg = flight.RouteLeg, DepartureIcao = flight.DepartureICAO, ArrivalIcao = flight.ArrivalICAO,
            AltIcao = flight.AltICAO ?? "", Route = flight.Route ?? "", Notes = "test flight"
        };
        var airports = new AirportService(Get<IPhpvmsClient>());
        pirep.DepartureAirport = await airports.GetAirportFromApi(flight.DepartureICAO);
        pirep.ArrivalAirport = await airports.GetAirportFromApi(flight.ArrivalICAO);
        pirep.FlightPlan = new FlightPlan(pirep.DepartureAirport!, pirep.ArrivalAirport!);
        foreach (var fare in aircraft.Fares ?? [])
        {
            fare.Count = (int)Math.Round(fare.Capacity * flight.LoadFactor / 100);
            pirep.Fares.Add(fare);
        }

        return pirep;
    }

    public static async Task WaitFor(Func<bool> condition, string what)
    {
        for (var waited = 0; !condition(); waited += 20)
        {
            Assert.True(waited < 15000, "timed out waiting for " + what);
            await Task.Delay(20);
        }
    }

    public async Task DisposeAsync()
    {
        Get<IAppManager>().SimManager?.Stop();
        await Host.StopAsync();
        await _server.StopAsync();
        Simulator.Dispose();
        SqliteConnection.ClearAllPools();
        Directory.Delete(Files.DataPath, true);
    }
}

[CollectionDefinition("flight")]
public class FlightCollection : ICollectionFixture<FlightHost>;
