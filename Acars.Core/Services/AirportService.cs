/*
 * Looks an airport up by its trimmed ICAO code: a 404 gives null, any other failure throws the
 * response's error, and success maps the data.
 */
using System.Net;
using Acars.ApiClient.Clients;
using Acars.Models.SimObjects;
using Acars.Services.Interfaces;

namespace Acars.Services;

public class AirportService(IPhpvmsClient client) : IAirportService
{
    public async Task<Airport?> GetAirportFromApi(string icao)
    {
        var response = await client.GetAirport(icao.Trim());
        if (response.StatusCode == HttpStatusCode.NotFound)
            return null;
        if (!response.IsSuccessStatusCode)
            throw response.Error!;
        return response.Content?.Data?.ToAirport();
    }
}
