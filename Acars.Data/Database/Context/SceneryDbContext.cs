using System.Collections.Concurrent;
using System.Text.Json;
using Acars.Configuration;
using Acars.Database.Entities;
using Acars.Models.SimClient.Enums;
using Acars.Models.SimClient.Extensions;
using Acars.Models.SimObjects;
using Microsoft.EntityFrameworkCore;

namespace Acars.Database.Context;

/// <summary>
/// The airports scanned from one simulator's scenery (SQLite, one file per simulator in the data folder).
/// </summary>
public class SceneryDbContext : DbContext
{
    private static readonly ConcurrentDictionary<string, bool> Created = new();
    private readonly string _path;

    public SceneryDbContext(SimType simType)
    {
        _path = Files.DataPath / "scenery" / $"{simType.ToStringFast()}.db";
        Created.GetOrAdd(_path, _ =>
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
            return Database.EnsureCreated() || true;
        });
    }

    public DbSet<SceneryAirport> Airports => Set<SceneryAirport>();

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) =>
        optionsBuilder.UseSqlite($"Data Source={_path}");

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        var airport = modelBuilder.Entity<SceneryAirport>();
        airport.HasKey(a => a.Icao);
        airport.Property(a => a.Airport).HasConversion(
            value => JsonSerializer.Serialize(value, DatabaseJson.Options),
            json => JsonSerializer.Deserialize<Airport>(json, DatabaseJson.Options)!);
    }
}
