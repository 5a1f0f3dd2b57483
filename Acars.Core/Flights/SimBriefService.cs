using System.Xml.Linq;
using Acars.Services.Interfaces;
using Microsoft.Extensions.Configuration;

namespace Acars.Services;

/// <summary>
/// Fetches flight plans from SimBrief, at the address of the setting "SimBrief:Url" (SimBrief's own by default).
/// </summary>
public class SimBriefService(IConfiguration configuration) : ISimBriefService
{
    private static readonly HttpClient Http = new();

    private Uri BaseUrl => new((configuration["SimBrief:Url"] ?? "https://www.simbrief.com").TrimEnd('/') + "/");

    public Task<XDocument> GetFlightPlan(string simBriefId) =>
        Fetch($"ofp/flightplans/xml/{Uri.EscapeDataString(simBriefId)}.xml");

    public Task<XDocument> GetLatestFlightPlan(string username) =>
        Fetch($"api/xml.fetcher.php?username={Uri.EscapeDataString(username)}");

    /// <summary>
    /// The OFP at the path; SimBrief's error (fetch/status) or the HTTP status as an exception otherwise.
    /// </summary>
    private async Task<XDocument> Fetch(string path)
    {
        using var response = await Http.GetAsync(new Uri(BaseUrl, path));
        var body = await response.Content.ReadAsStringAsync();
        if (response.IsSuccessStatusCode)
            return XDocument.Parse(body);

        string? status = null;
        try
        {
            status = (string?)XDocument.Parse(body).Root?.Element("fetch")?.Element("status");
        }
        catch (System.Xml.XmlException)
        {
        }

        throw new InvalidOperationException(
            $"SimBrief: {status ?? $"no flight plan ({(int)response.StatusCode} {response.ReasonPhrase})"}");
    }
}
