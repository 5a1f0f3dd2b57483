using System.ComponentModel;

namespace Acars.Models.Client.Enums;

/// <summary>
/// The colour theme the user picked; System follows the Windows setting.
/// </summary>
public enum UserTheme
{
    [Description("System")]
    System,

    [Description("Light")]
    Light,

    [Description("Dark")]
    Dark
}

public static class UserThemeExtensions
{
    public static string ToStringFast(this UserTheme theme) => theme.ToString();
}
