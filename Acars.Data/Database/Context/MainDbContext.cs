using System.Collections.Concurrent;
using System.Text.Json;
using Acars.Models.Client;
using Acars.Models.SimClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Acars.Database.Context;

/// <summary>
/// The local database of a profile (SQLite): its reports and their telemetry points.
/// </summary>
public class MainDbContext : DbContext
{
    private static readonly ConcurrentDictionary<string, bool> Created = new();
    private readonly string _path;

    /// <summary>
    /// Opens the database of the active profile.
    /// </summary>
    public MainDbContext() : this(AppConfig.Instance.Profile?.DatabasePath
                                  ?? throw new InvalidOperationException("No active profile"))
    {
    }

    /// <summary>
    /// Opens the database file given, creating it on first use.
    /// </summary>
    public MainDbContext(string path)
    {
        _path = Path.GetFullPath(path);
        Created.GetOrAdd(_path, _ =>
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
            return Database.EnsureCreated() || true;
        });
    }

    public DbSet<Pirep> Pireps => Set<Pirep>();
    public DbSet<AcarsTelemetryPoint> Acars => Set<AcarsTelemetryPoint>();

    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder) =>
        optionsBuilder.UseSqlite($"Data Source={_path}");

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Pirep>().HasMany(p => p.Acars).WithOne().HasForeignKey(a => a.PirepId);
        // A sample is stored as one JSON column and compared by its data.
        modelBuilder.Entity<AcarsTelemetryPoint>().Property(a => a.AcarsData).HasConversion(
            data => JsonSerializer.Serialize(data, DatabaseJson.Options),
            json => JsonSerializer.Deserialize<AcarsDataRequest>(json, DatabaseJson.Options)!,
            new ValueComparer<AcarsDataRequest>((a, b) => Equals(a, b), data => data.GetHashCode()));
        // What the flight form filled is stored with the report as JSON columns, so a resumed report holds it.
        var pirep = modelBuilder.Entity<Pirep>();
        Json(pirep.Property(p => p.Airline));
        Json(pirep.Property(p => p.Aircraft));
        Json(pirep.Property(p => p.Flight));
        Json(pirep.Property(p => p.DepartureAirport));
        Json(pirep.Property(p => p.ArrivalAirport));
        Json(pirep.Property(p => p.FlightPlan));
        Json(pirep.Property(p => p.Fares));
    }

    private static void Json<T>(PropertyBuilder<T> property) => property.HasConversion(
        value => JsonSerializer.Serialize(value, DatabaseJson.Options),
        json => JsonSerializer.Deserialize<T>(json, DatabaseJson.Options)!);
}
