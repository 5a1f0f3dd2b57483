using System.Text.Json.Nodes;
using Serilog;

namespace Acars.Configuration;

/// <summary>
/// Brings the data folder up to the format of this version before the settings are loaded.
/// </summary>
public static class Migrate
{
    /// <summary>
    /// The format of the scenery databases; a new one needs the scenery scanned again.
    /// </summary>
    public const int SceneryFormat = 1;

    private static string VersionFile => Files.DataPath / "scenery" / "format";

    /// <summary>
    /// When the scenery databases are of another format, deletes them and the settings' record of the last scans,
    /// so that a scan is required again.
    /// </summary>
    public static void Run()
    {
        var scenery = Path.GetDirectoryName(VersionFile)!;
        if (File.Exists(VersionFile) && File.ReadAllText(VersionFile).Trim() == SceneryFormat.ToString())
            return;

        if (Directory.Exists(scenery))
        {
            foreach (var db in Directory.GetFiles(scenery, "*.db*"))
                File.Delete(db);
            Log.Information("Scenery databases of an older format deleted");
        }

        if (File.Exists(Files.SettingsFilePath) && JsonNode.Parse(File.ReadAllText(Files.SettingsFilePath)) is JsonObject settings
            && settings.Remove("LastSynced"))
            File.WriteAllText(Files.SettingsFilePath, settings.ToJsonString());

        Directory.CreateDirectory(scenery);
        File.WriteAllText(VersionFile, SceneryFormat.ToString());
    }
}
