using System.Runtime.InteropServices;

namespace BRILEVIO.Utilities;

public static class WindowsVersion
{
    /// <summary>
    /// The operating system's name and version, with the processor architecture, for the log.
    /// </summary>
    public static string GetVersion() =>
        $"{RuntimeInformation.OSDescription} ({Environment.OSVersion.Version}, {RuntimeInformation.OSArchitecture})";
}
