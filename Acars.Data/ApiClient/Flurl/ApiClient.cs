using System.Net;
using Acars.ApiClient.Clients.Handlers;
using Acars.ApiClient.Dto;
using Acars.ApiClient.Errors;
using Acars.Models.Client;
using Acars.Models.Remote;
using Flurl.Http;
using Flurl.Http.Configuration;

namespace Acars.ApiClient.Flurl;

/// <summary>
/// Calls of the airline server made with Flurl, to the active profile's server.
/// </summary>
public class ApiClient : IApiClient
{
    private readonly FlurlClient _client = new FlurlClient(new HttpClient(new PhpvmsRequestHandler())
        { BaseAddress = new Uri("http://airline.invalid") })
        .WithSettings(s => s.JsonSerializer = new DefaultJsonSerializer(ConfigureServices.JsonOptions));

    public bool IsLoaded() => AppConfig.Instance.Profile is { Url.Length: > 0, ApiKey.Length: > 0 };

    public async Task<Flight?> GetFlight(string flightId)
    {
        try
        {
            return (await _client.Request("api", "flights", flightId).GetJsonAsync<DataContainer<Flight>>()).Data;
        }
        catch (FlurlHttpException ex) when (ex.StatusCode == (int)HttpStatusCode.NotFound)
        {
            return null;
        }
        catch (FlurlHttpException ex)
        {
            throw await RequestErrorException.Create(ex, true);
        }
    }

    public async Task<List<RemoteFlight>> GetRemoteFlights()
    {
        try
        {
            return (await _client.Request("api", "acars").GetJsonAsync<DataContainer<List<RemoteFlight>>>()).Data ?? [];
        }
        catch (FlurlHttpException ex)
        {
            throw await RequestErrorException.Create(ex, true);
        }
    }
}
