/*
 * Gives each test its own folder to write fixture files into. Write returns the created file path
 * so assertions can use it.
 */
using Nuke.Common.IO;

namespace BRILEVIO.Scenery.Tests;

/// <summary>
/// A scratch folder under the temp path, deleted on dispose.
/// </summary>
public sealed class TempFolder : IDisposable
{
    public AbsolutePath Path { get; } = (AbsolutePath)System.IO.Path.Combine(System.IO.Path.GetTempPath(), "scenery-" + Guid.NewGuid().ToString("N"));

    public TempFolder() => Directory.CreateDirectory(Path);

    public AbsolutePath Write(string relativePath, string text) => Write(relativePath, System.Text.Encoding.UTF8.GetBytes(text));

    public AbsolutePath Write(string relativePath, byte[] bytes)
    {
        var file = Path / relativePath;
        // Parent folders are created first, so a nested relative path can be written in one call.
        Directory.CreateDirectory(file.Parent);
        File.WriteAllBytes(file, bytes);
        return file;
    }

    public void Dispose() => Directory.Delete(Path, true);
}
