using Acars.Database.Context;
using Acars.Database.Entities;
using Acars.Database.Interfaces;
using Acars.Models.SimClient.Enums;
using Acars.Models.SimObjects;
using BRILEVIO.Scenery.Sources;
using Microsoft.EntityFrameworkCore;
using Serilog;

namespace Acars.Database.Repositories;

/// <summary>
/// The airports of the simulator set in <see cref="SimType"/>, as its scenery was last scanned.
/// </summary>
public class AirportRepository : IAirportRepository
{
    private HashSet<string> _excludedAirports = new(StringComparer.OrdinalIgnoreCase);

    public SimType SimType { get; set; }

    public void SetExcludedAirports(IEnumerable<string> icaos) =>
        _excludedAirports = new HashSet<string>(icaos, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Reads every airport of the scenery, except the excluded ones, and replaces the simulator's stored airports
    /// with them.
    /// </summary>
    public async Task ScanAndSave(ISceneryReader reader)
    {
        var airports = reader.GetAllAirports()
            .Where(a => !string.IsNullOrEmpty(a.ICAO) && !_excludedAirports.Contains(a.ICAO))
            .DistinctBy(a => a.ICAO, StringComparer.OrdinalIgnoreCase)
            .Select(a => new SceneryAirport { Icao = a.ICAO.ToUpperInvariant(), Airport = a })
            .ToList();

        await using var ctx = new SceneryDbContext(SimType);
        await ctx.Airports.ExecuteDeleteAsync();
        ctx.Airports.AddRange(airports);
        await ctx.SaveChangesAsync();
        Log.Information("Saved {Count} airports for {SimType}", airports.Count, SimType);
    }

    /// <summary>
    /// The stored airport with its runways, gates and helipads, or null if the scenery has none by that code.
    /// </summary>
    public async Task<Airport?> GetAirport(string icao)
    {
        await using var ctx = new SceneryDbContext(SimType);
        var airport = (await ctx.Airports.FindAsync(icao.ToUpperInvariant()))?.Airport;
        if (airport != null)
            ISceneryReader.GenerateBorders(airport);
        return airport;
    }
}
