namespace Acars.Configuration.Release;

/// <summary>
/// The update channel: Release and Pre are installed builds; Dev is a build that was not installed.
/// </summary>
public enum ReleaseChannel
{
    Release,
    Pre,
    Dev
}

/// <summary>
/// The kind of build, reported as the error-reporting environment.
/// </summary>
public enum ReleaseType
{
    Production,
    Beta,
    Development
}

public static class ReleaseExtensions
{
    public static string ToStringFast(this ReleaseChannel channel) => channel.ToString();

    public static string ToStringFast(this ReleaseType type) => type.ToString();
}
