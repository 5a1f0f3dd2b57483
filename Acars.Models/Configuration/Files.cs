using Nuke.Common.IO;

namespace Acars.Configuration;

/// <summary>
/// The folders the client keeps its data in.
/// </summary>
public static class Files
{
    /// <summary>
    /// The folder of the user's data: profiles, their databases and assets, scenery databases.
    /// </summary>
    public static AbsolutePath DataPath { get; set; } =
        AbsolutePath.Create(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)) / "Acars";
}
