using System.Net.Http.Json;
using Acars.Configuration;
using Acars.Configuration.App;
using Microsoft.Extensions.Options;
using Serilog;

namespace Acars.Licensing;

/// <summary>
/// Asks the licence server (Config:License:ServerUrl) what the airline of a profile is licensed for. Only the
/// server's grant makes a licence premium: a refusal, an error or no server leaves it plain.
/// </summary>
public class Licensing(IOptions<Config> config)
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(10) };

    public async Task<License> GetLicense(Profile profile)
    {
        var serverUrl = config.Value.License.ServerUrl;
        if (string.IsNullOrEmpty(serverUrl))
            return new License();

        try
        {
            using var response = await Http.PostAsJsonAsync(serverUrl.TrimEnd('/') + "/api/license",
                new { domain = profile.Domain, url = profile.Url });
            if (response.IsSuccessStatusCode)
                return await response.Content.ReadFromJsonAsync<License>() ?? new License();

            Log.Information("Licence server refused {domain}: {status}", profile.Domain, (int)response.StatusCode);
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException or System.Text.Json.JsonException)
        {
            Log.Warning("Licence server not reached: {error}", e.Message);
        }

        return new License();
    }
}
