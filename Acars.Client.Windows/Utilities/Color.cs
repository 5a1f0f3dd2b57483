using System.Windows.Media;

namespace Acars.Utils;

public static class Color
{
    /// <summary>
    /// "#RRGGBB" (or "#AARRGGBB") to a WPF colour.
    /// </summary>
    public static System.Windows.Media.Color ConvertFromHex(string hex) =>
        (System.Windows.Media.Color)ColorConverter.ConvertFromString(hex);
}
