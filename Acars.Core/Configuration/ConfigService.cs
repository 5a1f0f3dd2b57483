/*
 * Lists the profiles saved under the profiles folder, sorted by name, and deletes one. Deleting
 * the active profile also clears it from the live configuration and from the saved settings.
 */
namespace Acars.Configuration;

public class ConfigService : IConfigService
{
    public async Task<List<Profile>> GetProfiles()
    {
        var profiles = new List<Profile>();
        if (!Directory.Exists(Files.ProfilesPath))
            return profiles;

        foreach (var folder in Directory.GetDirectories(Files.ProfilesPath))
        {
            // A folder for which ReadJson gives null is skipped, so the list holds only the
            // profiles that could be read.
            if (await AppConfig.ReadJson<Profile>(Files.ProfileFilePath(Path.GetFileName(folder))) is { } profile)
                profiles.Add(profile);
        }

        return profiles.OrderBy(p => p.Name, StringComparer.OrdinalIgnoreCase).ToList();
    }

    public async Task DeleteProfile(Profile profile)
    {
        File.Delete(Files.ProfileFilePath(profile.Domain));

        var config = AppConfig.Instance;
        // Only deleting the active profile touches the configuration; deleting any other profile
        // leaves the settings unsaved.
        if (config.Profile?.Domain != profile.Domain)
            return;

        config.Profile = null;
        if (config.Settings != null)
        {
            config.Settings.Profile = null;
            await config.SaveSettings(config.Settings);
        }
    }
}
