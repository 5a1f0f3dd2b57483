/*
 * Gets reports through the mediator and the airline server, and deletes them from the local
 * database.
 */
using System.Net;
using Acars.ApiClient.Clients;
using Acars.Database.Context;
using Acars.Mediators.Pireps;
using Acars.Models.Client;
using Acars.Models.Remote;
using Acars.Services.Interfaces;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Acars.Services;

public class PirepService(IMediator mediator, IPhpvmsClient apiClient) : IPirepService
{
    /// <summary>
    /// With no active profile it returns null without asking the mediator.
    /// </summary>
    public async Task<Pirep?> LoadLastPirep() =>
        AppConfig.Instance.Profile is { } profile ? await mediator.Send(new GetLatestPirep(profile)) : null;

    public async Task<RemotePirep?> GetPirepFromApi(string remoteId)
    {
        var response = await apiClient.GetPirep(remoteId);
        // A 404 means the server has no such report and gives null; any other failure throws.
        if (response.StatusCode == HttpStatusCode.NotFound)
            return null;
        if (!response.IsSuccessStatusCode)
            throw response.Error!;
        return response.Content?.Data;
    }

    public async Task Delete(Pirep pirep)
    {
        await using var ctx = new MainDbContext();
        // The report's telemetry rows go first, then the report; each ExecuteDeleteAsync runs at
        // once as its own statement.
        await ctx.Acars.Where(a => a.PirepId == pirep.Id).ExecuteDeleteAsync();
        await ctx.Pireps.Where(p => p.Id == pirep.Id).ExecuteDeleteAsync();
    }
}
