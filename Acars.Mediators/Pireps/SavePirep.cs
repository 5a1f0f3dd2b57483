/*
 * Writes a PIREP to the default database, inserting it when its id is unset and otherwise updating
 * it. Failures are logged, not thrown.
 */
using Acars.Database.Context;
using Acars.Models.Client;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace Acars.Mediators.Pireps;

/// <summary>
/// Command to save a pirep
/// </summary>
public sealed record SavePirep(Pirep Pirep) : IRequest;

/// <summary>
/// Handles a <see cref="SavePirep"/> request.
/// </summary>
public sealed class SavePirepHandler : IRequestHandler<SavePirep>
{
    public async Task Handle(SavePirep request, CancellationToken cancellationToken)
    {
        await using var ctx = new MainDbContext();

        try
        {
            ctx.ChangeTracker.Clear();
            ctx.Pireps.Attach(request.Pirep);

            // An id of 0 or int.MinValue marks an unsaved PIREP, which is inserted with CreatedOn
            // stamped; any other id is treated as an existing row.
            if (request.Pirep.Id is int.MinValue or 0)
            {
                ctx.Pireps.Entry(request.Pirep).State = EntityState.Added;
                request.Pirep.CreatedOn = DateTime.UtcNow;
                await ctx.SaveChangesAsync(cancellationToken);
            }
            else
            {
                // The Modified state makes the update write all properties, so the ModifiedOn
                // value set just below is saved as well.
                ctx.Pireps.Entry(request.Pirep).State = EntityState.Modified;
                ctx.ChangeTracker.DetectChanges();
                request.Pirep.ModifiedOn = DateTime.UtcNow;
                await ctx.SaveChangesAsync(cancellationToken);
            }
        }
        catch (Exception e)
        {
            Log.Error("Error saving: " + e.Message + ", inner=" + e.InnerException?.Message);
        }
    }
}
