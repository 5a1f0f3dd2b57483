namespace Acars.Configuration;

/// <summary>
/// The profiles stored in the data folder.
/// </summary>
public interface IConfigService
{
    Task<List<Profile>> GetProfiles();

    /// <summary>
    /// Removes the profile; its database and images stay. The active profile stops being active.
    /// </summary>
    Task DeleteProfile(Profile profile);
}
