namespace Acars.ApiClient.Clients.Handlers;

/// <summary>
/// Sends each request to the active profile's airline server with its API key and the client's version.
/// </summary>
public class PhpvmsRequestHandler() : DelegatingHandler(new HttpClientHandler())
{
    public static string AppVersion { get; set; } = "0.0.0";

    protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        var profile = AppConfig.Instance.Profile
                      ?? throw new InvalidOperationException("No active profile to send the request to");
        request.RequestUri = new Uri(profile.Url.TrimEnd('/') + request.RequestUri!.PathAndQuery);
        request.Headers.Remove("x-api-key");
        request.Headers.Add("x-api-key", profile.ApiKey);
        request.Headers.TryAddWithoutValidation("User-Agent", $"Acars/{AppVersion}");
        return base.SendAsync(request, cancellationToken);
    }
}
