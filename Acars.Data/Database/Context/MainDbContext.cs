using System.Collections.Concurrent;
using System.Text.Json;
using Acars.Models.Client;
using Acars.Models.SimClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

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
    }
}
