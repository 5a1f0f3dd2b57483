using Acars.Database.Context;
using Microsoft.Extensions.DependencyInjection;

namespace Acars.Database;

public static class ConfigureServices
{
    /// <summary>
    /// Registers the database of the active profile.
    /// </summary>
    public static IServiceCollection AddAcarsDatabases(this IServiceCollection services) =>
        services.AddTransient(_ => new MainDbContext());
}
