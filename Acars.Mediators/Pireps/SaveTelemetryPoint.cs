/*
 * Stores one telemetry point for a PIREP unless it repeats the latest stored point. Each new point
 * is numbered from the PIREP's counter and, after saving, added to the PIREP's in-memory list.
 */
using Acars.Database.Context;
using Acars.Models.Client;
using Acars.Models.Client.Enums;
using Acars.Models.SimClient;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace Acars.Mediators.Pireps;
/// <summary>
/// Command to save telemetry based on pirep and sim data.
/// </summary>
public sealed record SaveTelemetryPoint(Pirep pirep, AcarsDataRequest acarsData, string log = "") : IRequest;

/// <summary>
/// Handles a <see cref="SaveTelemetryPoint"/> request.
/// </summary>
public sealed class SaveTelemetryPointHandler : IRequestHandler<SaveTelemetryPoint>
{
    public async Task Handle(SaveTelemetryPoint request, CancellationToken cancellationToken)
    {
        await using var ctx = new MainDbContext();

        // Loads every stored point for the PIREP, newest first, but only the first one is
        // compared.
        var points = await ctx.Acars.Where(x => x.PirepId == request.pirep.Id)
            .OrderByDescending(x => x.CreatedAt)
            .ToListAsync(cancellationToken);

        if (points.Count > 0)
        {
            var lastPoint = points[0];
            // A sample whose id or value matches the latest point's data is a duplicate, so it
            // returns before the counter is incremented or anything is saved.
            if (request.acarsData.Id == lastPoint.AcarsData.Id || request.acarsData.Equals(lastPoint.AcarsData))
            {
                return;
            }
        }

        // A non-empty log message makes this an Info entry; an empty one makes it a Position
        // entry.
        var logType = string.IsNullOrEmpty(request.log) ? AcarsLogType.Position : AcarsLogType.Info;
        var acars = new AcarsTelemetryPoint
        {
            PirepId = request.pirep.Id,
            AcarsData = request.acarsData,
            Order = request.pirep.IncrementTelemetryCounter(),
            LogType = logType,
            Log = request.log,
            Distance = request.pirep.ActualDistance,
            Exported = false,
            CreatedAt = DateTime.UtcNow
        };
        ctx.Acars.Add(acars);

        // EF Core
        await ctx.SaveChangesAsync(cancellationToken);
        
        //객체 그래프에도 반영(Backpopulate는 아님)
        request.pirep.Acars.Add(acars);
    }
}
