namespace Acars.Configuration.App;

/// <summary>
/// The client's options, from the "Config" section of appsettings.json.
/// </summary>
public class Config
{
    public AppOptions App { get; set; } = new();
    public LicenseOptions License { get; set; } = new();
}

public class AppOptions
{
    public bool CheckForUpdates { get; set; }

    /// <summary>
    /// Where the updates are published.
    /// </summary>
    public string OriginUrl { get; set; } = "";

    /// <summary>
    /// Ask before closing the client while a flight is active.
    /// </summary>
    public bool ConfirmExit { get; set; }

    /// <summary>
    /// The Discord application whose status shows the flight; without one no Discord status is shown.
    /// </summary>
    public string DiscordApplicationId { get; set; } = "";
}

public class LicenseOptions
{
    /// <summary>
    /// The licence server's address; without one no licence is premium.
    /// </summary>
    public string ServerUrl { get; set; } = "";
}
