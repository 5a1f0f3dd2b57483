using Acars.ApiClient.Clients;
using Acars.ApiClient.Dto;
using Acars.Database.Context;
using Acars.Models.Client.Enums;
using Acars.Models.Remote.Enums;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Acars.Mediators.Api;

public sealed partial class SavePirepHandler : IRequestHandler<SendPirepUpdate>
{
    private readonly IPhpvmsClient apiClient;

    public SavePirepHandler(IPhpvmsClient apiClient)
    {
        this.apiClient = apiClient;
    }

    /// <summary>
    /// Sends the report's distance, flight time and boarding (as the server's status), then its telemetry points not sent yet, which are then marked
    /// as exported, here and in the local database. A failed call throws the API error.
    /// </summary>
    public async Task Handle(SendPirepUpdate request, CancellationToken cancellationToken)
    {
        var pirep = request.pirep;
        var update = await apiClient.UpdatePirep(pirep.RemoteId, new PirepUpdateDto
        {
            Distance = pirep.ActualDistance,
            FlightTime = (int)pirep.ElapsedTime.TotalMinutes,
            // only the phases MainWindow's resume check counts as in progress: a later status would stop a resume
            Status = pirep.State == PirepState.Boarding ? PirepStatus.Boarding : null
        });
        if (!update.IsSuccessStatusCode)
            throw update.Error!;

        var points = pirep.Acars.Where(p => !p.Exported).OrderBy(p => p.Order).ToList();
        if (points.Count == 0)
            return;

        var positions = await apiClient.SendPositions(pirep.RemoteId, new PositionsDto
        {
            Positions = points.Select(p => new PositionDto(p.AcarsData, p.CreatedAt, p.Distance)).ToList()
        });
        if (!positions.IsSuccessStatusCode)
            throw positions.Error!;
        points.ForEach(p => p.Exported = true);
        await using var ctx = new MainDbContext();
        var ids = points.Select(p => p.Id).ToList();
        await ctx.Acars.Where(a => ids.Contains(a.Id))
            .ExecuteUpdateAsync(s => s.SetProperty(a => a.Exported, true), cancellationToken);
    }
}
