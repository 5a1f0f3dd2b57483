using Nuke.Common.IO;

namespace Acars.Configuration;

/// <summary>
/// The folders the client keeps its data in, and the installation's own.
/// </summary>
public static class Files
{
    /// <summary>
    /// The folder of the user's data: profiles, their databases and assets, scenery databases.
    /// </summary>
    public static AbsolutePath DataPath { get; set; } =
        AbsolutePath.Create(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)) / "Acars";

    /// <summary>
    /// The folder the program runs from; its appsettings.json is read from there.
    /// </summary>
    public static string InstalledDirectory => AppContext.BaseDirectory;

    public static AbsolutePath RootPath => AbsolutePath.Create(InstalledDirectory);

    /// <summary>
    /// Whether the program runs from a folder of its own rather than an installation in the user's application data.
    /// </summary>
    public static bool InstalledLocally => !InstalledDirectory.StartsWith(
        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// The user's own folder, e.g. for an appsettings.json of their own; updates leave it alone.
    /// </summary>
    public static AbsolutePath AppContentDirectory => DataPath / "user";

    public static AbsolutePath SettingsFilePath => DataPath / "settings.json";
    public static AbsolutePath LogsPath => DataPath / "logs";
    public static AbsolutePath BlobCacheDirectory => DataPath / "cache";
    public static AbsolutePath ProfilesPath => DataPath / "profiles";

    /// <summary>
    /// Where the windows' sizes and positions are kept.
    /// </summary>
    public static string StatePath => DataPath / "state";

    /// <summary>
    /// The X-Plane plugin shipped with the program, copied into X-Plane's plugins folder on request.
    /// </summary>
    public static AbsolutePath XPlanePluginPath => RootPath / "XPlanePlugin";

    public static AbsolutePath ProfileFilePath(string domain) => ProfilesPath / domain / "profile.json";

    /// <summary>
    /// An image of the airline of a profile, as saved in the profile's assets folder.
    /// </summary>
    public static string AssetsFilePath(string domain, string name) => ProfilesPath / domain / "assets" / name;

    /// <summary>
    /// Creates the data folders that are missing.
    /// </summary>
    public static void ConfigureDataPaths()
    {
        foreach (var path in new[] { DataPath, ProfilesPath, LogsPath, AppContentDirectory, (AbsolutePath)StatePath })
            Directory.CreateDirectory(path);
    }

    /// <summary>
    /// Copies the folder with its sub-folders; existing files are replaced only with <paramref name="overwrite"/>.
    /// </summary>
    public static void CopyDirectory(string source, string destination, bool overwrite)
    {
        Directory.CreateDirectory(destination);
        foreach (var file in Directory.GetFiles(source))
        {
            var target = Path.Combine(destination, Path.GetFileName(file));
            if (overwrite || !File.Exists(target))
                File.Copy(file, target, overwrite);
        }

        foreach (var directory in Directory.GetDirectories(source))
            CopyDirectory(directory, Path.Combine(destination, Path.GetFileName(directory)), overwrite);
    }
}
