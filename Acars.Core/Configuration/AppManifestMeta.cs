using System.Reflection;
using Acars.Configuration.Release;
using Velopack;
using Velopack.Locators;

namespace Acars.Configuration;

/// <summary>
/// What the installation says about this build: its version and update channel from the installer's manifest, or,
/// for a build that was not installed, the program's own version on the Dev channel.
/// </summary>
public static class AppManifestMeta
{
    private static IVelopackLocator? Installed =>
        VelopackLocator.IsCurrentSet && VelopackLocator.Current.CurrentlyInstalledVersion != null
            ? VelopackLocator.Current
            : null;

    public static SemanticVersion Version => Installed?.CurrentlyInstalledVersion ?? BuildVersion();

    public static ReleaseChannel Channel =>
        Enum.TryParse<ReleaseChannel>(Installed?.Channel, true, out var channel) ? channel : ReleaseChannel.Dev;

    public static ReleaseType ReleaseType => Channel switch
    {
        ReleaseChannel.Release => ReleaseType.Production,
        ReleaseChannel.Pre => ReleaseType.Beta,
        _ => ReleaseType.Development
    };

    private static SemanticVersion BuildVersion()
    {
        var assembly = Assembly.GetEntryAssembly() ?? typeof(AppManifestMeta).Assembly;
        var informational = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
        return SemanticVersion.TryParse(informational ?? "", out var version)
            ? version
            : new SemanticVersion(assembly.GetName().Version ?? new Version(0, 0, 0), "", "");
    }
}
