/*
 * Formats a TimeSpan as space-separated day, hour, minute and second parts, leaving out any part
 * that is zero, with an optional milliseconds part at the end.
 */
using System.Globalization;

namespace BRILEVIO.Utilities.Extensions;

public static class TimeSpanExtensions
{
    /// <summary>
    /// An elapsed time for logs, e.g. "1h 2m 3s", or "1h 2m 3s 45ms" with milliseconds.
    /// </summary>
    public static string HumanReadableTime(this TimeSpan time, bool withMilliseconds = false)
    {
        var parts = new List<string>();
        if (time.Days > 0)
            parts.Add(time.Days.ToString(CultureInfo.InvariantCulture) + "d");
        if (time.Hours > 0)
            parts.Add(time.Hours.ToString(CultureInfo.InvariantCulture) + "h");
        if (time.Minutes > 0)
            parts.Add(time.Minutes.ToString(CultureInfo.InvariantCulture) + "m");
        // Seconds are kept at zero only when nothing else would be printed. TimeSpan.Zero gives
        // "0s", but "0ms" with milliseconds, and 1 hour 5 seconds gives "1h 5s".
        if (time.Seconds > 0 || parts.Count == 0 && !withMilliseconds)
            parts.Add(time.Seconds.ToString(CultureInfo.InvariantCulture) + "s");
        if (withMilliseconds)
            parts.Add(time.Milliseconds.ToString(CultureInfo.InvariantCulture) + "ms");
        return string.Join(' ', parts);
    }
}
