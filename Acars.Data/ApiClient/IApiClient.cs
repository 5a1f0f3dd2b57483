using Acars.Models.Client;
using Acars.Models.Remote;

namespace Acars.ApiClient;

public interface IApiClient
{
    /// <summary>
    /// Whether an airline server is set up: the active profile has a URL and an API key.
    /// </summary>
    bool IsLoaded();

    /// <summary>
    /// The flight by its id on the airline server, or null if there is none.
    /// </summary>
    Task<Flight?> GetFlight(string flightId);

    /// <summary>
    /// The flights in progress of all the airline's pilots.
    /// </summary>
    Task<List<RemoteFlight>> GetRemoteFlights();
}
