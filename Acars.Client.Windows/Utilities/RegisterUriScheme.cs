using Microsoft.Win32;

namespace Acars.Utils;

/// <summary>
/// Registers the app's URI scheme for the current user, so that a vmsacars:// link starts this program with the link
/// as its argument (a running instance gets it through the UriHandler).
/// </summary>
public static class RegisterUriScheme
{
    public const string Scheme = "vmsacars";

    public static void Register()
    {
        using var key = Registry.CurrentUser.CreateSubKey($@"Software\Classes\{Scheme}");
        key.SetValue("", $"URL:{Scheme} Protocol");
        key.SetValue("URL Protocol", "");

        using var command = key.CreateSubKey(@"shell\open\command");
        command.SetValue("", $"\"{Environment.ProcessPath}\" \"%1\"");
    }
}
