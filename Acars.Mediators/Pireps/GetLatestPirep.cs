/*
 * Finds the newest PIREP in a profile's database that is neither cancelled nor completed, and
 * loads it with its ACARS points. Returns null when there is no such PIREP or loading throws.
 */
using Acars.Configuration;
using Acars.Database.Context;
using Acars.Models.Client;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace Acars.Mediators.Pireps;

public sealed record GetLatestPirep(Profile Profile) : IRequest<Pirep>;

public sealed class GetLatestPirepHandler : IRequestHandler<GetLatestPirep, Pirep>
{
    public async Task<Pirep?> Handle(GetLatestPirep request, CancellationToken cancellationToken)
    {
        await using var ctx = new MainDbContext(request.Profile.DatabasePath);
        // The first query reads only the id of the newest open PIREP by creation time; with no
        // match, FirstOrDefault gives 0, which the check below treats as none.
        var pirepId = await ctx.Pireps
            .Where(p =>
                p.State != PirepState.Cancelled &&
                p.State != PirepState.Completed
            )
            .OrderByDescending(x => x.CreatedOn)
            .Select(x => x.Id)
            .FirstOrDefaultAsync(cancellationToken);

        if (pirepId <= 0)
        {
            return null;
        }

        Log.Information($"Latest PIREP has ID {pirepId}");
        
        try
        {
            // The second query loads that PIREP untracked, fetching its ACARS points in a separate
            // SQL query.
            return await ctx.Pireps
                .AsNoTracking()
                .Include(p => p.Acars)
                .AsSplitQuery()
                .Where(p => p.Id == pirepId)
                .FirstOrDefaultAsync(cancellationToken);
        }
        catch (Exception ex)
        {
            Log.Error("Error deserializing! {error}", ex);
            return null;
        }
    }
}
