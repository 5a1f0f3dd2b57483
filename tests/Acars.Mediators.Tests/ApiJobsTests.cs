/*
 * Runs mediator requests and API clients against the airline server of the shared ClientHost
 * fixture, checking both what the client returns and what the server stored. The server's data
 * holds the reports, flights and bids the assertions name, such as another pilot's report pr-502
 * and bid 12. One test changes the active profile's key and restores it in a finally block,
 * because every test in the collection shares that profile.
 */
using Acars.ApiClient;
using Acars.ApiClient.Clients;
using Acars.ApiClient.Dto;
using Acars.ApiClient.Errors;
using Acars.Mediators.Api;
using Acars.Models.Client;
using Acars.Models.SimClient;
using BRILEVIO.Utilities.GeoUtils;
using Refit;

namespace Acars.Mediators.Tests;

[Collection("client")]
public class ApiJobsTests(ClientHost host)
{
    [Fact]
    public async Task AreCredentialsValid_is_true_for_the_right_key_and_throws_the_api_error_for_a_wrong_one()
    {
        // A right key yields true, but a wrong key does not yield false: the server's 401 comes
        // back as ApiException.
        Assert.True(await host.Mediator.Send(new AreCredentialsValid(host.Url, ClientHost.ApiKey)));

        var error = await Assert.ThrowsAsync<ApiException>(() => host.Mediator.Send(new AreCredentialsValid(host.Url, "wrong")));
        Assert.Equal(401, (int)error.StatusCode);
    }

    [Fact]
    public async Task SendPirepUpdate_sends_the_report_and_its_new_points_to_the_server()
    {
        // Point 1 is already exported, so only points 2 and 3 should reach the server; the
        // 15-minute ElapsedTime is sent as flight_time 15.
        var pirep = new Pirep { RemoteId = "pr-501", ActualDistance = 42.5, ElapsedTime = TimeSpan.FromMinutes(15) };
        pirep.Acars.Add(Point(1, 50.05, 8.55, exported: true));
        pirep.Acars.Add(Point(2, 50.10, 8.60));
        pirep.Acars.Add(Point(3, 50.20, 8.70));

        await host.Mediator.Send(new SendPirepUpdate(pirep));

        var remote = host.ServerData.Find("pireps", "pr-501")!;
        Assert.Equal(42.5, (double)remote["distance"]!);
        Assert.Equal(15, (int)remote["flight_time"]!);
        // Longitudes 8.60 and 8.70 belong to points 2 and 3, so the exported point is left out and
        // the order is kept.
        Assert.Equal([8.60, 8.70], remote["positions"]!.AsArray().Select(p => (double)p!["lon"]!));
        // The single current position is the last point's, latitude 50.20.
        Assert.Equal(50.20, (double)remote["position"]!["lat"]!);
        // After a successful send every point, the two new ones included, is marked exported.
        Assert.All(pirep.Acars, p => Assert.True(p.Exported));
    }

    [Fact]
    public async Task SendPirepUpdate_of_another_pilots_report_throws_and_leaves_the_points_unsent()
    {
        var pirep = new Pirep { RemoteId = "pr-502", ActualDistance = 1 };
        pirep.Acars.Add(Point(1, 49, 10));

        // pr-502 belongs to another pilot, so the server refuses the update.
        await Assert.ThrowsAsync<ApiException>(() => host.Mediator.Send(new SendPirepUpdate(pirep)));

        // The stored distance stays 80 instead of the 1 sent, and the point stays unexported, so a
        // refused send changes neither side.
        Assert.Equal(80, (double)host.ServerData.Find("pireps", "pr-502")!["distance"]!);
        Assert.False(pirep.Acars[0].Exported);
    }

    [Fact]
    public async Task The_refit_client_searches_flights_and_reads_the_users_bids()
    {
        var client = host.Get<IPhpvmsClient>();

        var search = await client.GetFlights(new FlightQueryDto { DepartureIcao = "EDDF" });
        Assert.Equal(["fl-1001", "fl-2001"], search.Content!.Data!.Select(f => f.RemoteId));
        // Both flights departing EDDF fit on one page, so current and last page are both 1.
        Assert.Equal((1, 1), (search.Content.MetaDto!.CurrentPage, search.Content.MetaDto.LastPage));
        var flight = search.Content.Data![0];
        Assert.Equal(("EDDM", "1", "Example Air"), (flight.ArrivalICAO, flight.Airline!.RemoteId, flight.Airline.Name));
        Assert.Equal([("1", 150), ("2", 12)], flight.Subfleets[0].Fares.Select(f => (f.RemoteId, f.Capacity)));
        Assert.Equal(["D-AEXA", "D-AEXB"], flight.Subfleets[0].Aircraft!.Select(a => a.Ident));

        var bids = await client.GetUserBids(new FlightQueryDto { GetBids = true });
        Assert.Equal(["EXA1001", "EXA2001"], bids.Content!.Flights.Select(f => f.Ident));

        var bid = await client.GetBid("12");
        Assert.Equal("fl-2001", bid.Content!.Data!.Flight.RemoteId);
        // An unknown bid id gives an unsuccessful response instead of an exception.
        Assert.False((await client.GetBid("21")).IsSuccessStatusCode);
    }

    [Fact]
    public async Task The_clients_are_refused_when_the_active_profile_has_a_wrong_key()
    {
        // Changing the key on the shared Profile takes effect for the next call; the finally block
        // restores it for the other tests in the collection.
        host.Profile.ApiKey = "wrong";
        try
        {
            var response = await host.Get<IPhpvmsClient>().GetAirlineConfig();
            Assert.Equal(401, (int)response.StatusCode);
            // The Refit client returns the 401 as a response, whereas IApiClient throws a
            // RequestErrorException whose text names the path and the status.
            var error = await Assert.ThrowsAsync<RequestErrorException>(() => host.Get<IApiClient>().GetRemoteFlights());
            Assert.Contains("/api/acars -> 401", error.ToString());
        }
        finally
        {
            host.Profile.ApiKey = ClientHost.ApiKey;
        }
        // With the key restored the same call succeeds again.
        Assert.Equal(60, (await host.Get<IPhpvmsClient>().GetAirlineConfig()).Content!.Data!.AcarsUpdateTimer);
    }

    [Fact]
    public async Task The_api_client_loads_a_flight_by_id_and_the_flights_in_progress()
    {
        var client = host.Get<IApiClient>();
        Assert.True(client.IsLoaded());

        Assert.Equal("EDDM", (await client.GetFlight("fl-1002"))!.DepartureICAO);
        // An unknown flight id yields null, not an exception.
        Assert.Null(await client.GetFlight("fl-9999"));

        var flights = await client.GetRemoteFlights();
        Assert.Equal(["EXA0001", "EXA0002"], flights.Select(f => f.User.Ident));
        Assert.Equal(49.21, flights.Single(f => f.RemoteId == "pr-502").Position.Latitude);
    }

    /// <summary>
    /// Order also serves as the AcarsData Id, and the altitude is fixed at 5000; exported marks a
    /// point as already sent.
    /// </summary>
    private static AcarsTelemetryPoint Point(int order, double lat, double lon, bool exported = false) => new()
    {
        Order = order, Exported = exported, CreatedAt = DateTime.UtcNow,
        AcarsData = new AcarsDataRequest { Id = order, LatLon = new LatLonPoint(lat, lon), Altitude = 5000 }
    };
}
