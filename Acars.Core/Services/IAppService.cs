using Acars.Configuration;

namespace Acars.Services.Interfaces;

/// <summary>
/// Loads what the client shows for a profile from its airline server.
/// </summary>
public interface IAppService
{
    /// <summary>
    /// Whether the airline data of the active profile has been loaded.
    /// </summary>
    bool IsLoaded { get; }

    /// <summary>
    /// Why the last load failed; empty after a load that worked.
    /// </summary>
    string LoadingError { get; set; }

    /// <summary>
    /// The load at start-up: the active profile's airline data and its simulator's airport database.
    /// </summary>
    Task ApplicationStartup();

    /// <summary>
    /// Makes the profile the active one and loads its airline's configuration, the user, the airlines, the news and
    /// the licence; throws when the airline server fails.
    /// </summary>
    Task LoadApplicationFromProfile(Profile? profile);

    /// <summary>
    /// Saves the airline's images into the active profile's assets folder, in the background, then publishes
    /// BannerLoaded.
    /// </summary>
    void LoadLogos();

    /// <summary>
    /// What is left once the main window shows: the airline's images are refreshed.
    /// </summary>
    void CompleteApplicationConfigurationAfterLoad();

    /// <summary>
    /// Whether flights must wait for a scan of the profile's (by default the active profile's) simulator scenery:
    /// its airport database has not been filled since it was created or a migration emptied it.
    /// </summary>
    Task<bool> IsSceneryScanRequired(Profile? profile = null);
}
