/*
 * Checks the credentials by fetching the airline config with the key sent as an x-api-key header.
 * The result is true on success, and the call throws otherwise.
 */
using Acars.ApiClient.Clients;
using MediatR;
using Refit;

namespace Acars.Mediators.Api;

public sealed class AreCredentialsValidHandler : IRequestHandler<AreCredentialsValid, bool>
{
    public async Task<bool> Handle(AreCredentialsValid request, CancellationToken cancellationToken)
    {
        using var httpClient = new HttpClient
        {
            BaseAddress = new Uri(request.url),
            DefaultRequestHeaders = { { "x-api-key", request.apiKey } }
        };
        var apiClient = RestService.For<IPhpvmsClient>(httpClient);
        var airlineConfig = await apiClient.GetAirlineConfig();

        if (airlineConfig.IsSuccessStatusCode)
            return true;
        // A failed call is never reported as false; the Refit error is thrown to the sender
        // instead.
        throw airlineConfig.Error;
    }
}
