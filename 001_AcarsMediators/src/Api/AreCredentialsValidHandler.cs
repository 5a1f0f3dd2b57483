using Acars.ApiClient.Clients;
using MediatR;
using Refit;

namespace Acars.Mediators.Api;

public sealed class AreCredentialsValidHandler : IRequestHandler<AreCredentialsValid, bool>
{
    public async Task<bool> Handle(AreCredentialsValid request, CancellationToken cancellationToken)
    {
        var apiClient = RestService.For<IPhpvmsClient>(new HttpClient
        {
            BaseAddress = new Uri(request.url),
            DefaultRequestHeaders = { { "x-api-key", request.apiKey } }
        });
        var airlineConfig = await apiClient.GetAirlineConfig();

        if (airlineConfig.IsSuccessStatusCode)
            return true;
        throw airlineConfig.Error;
    }
}
