using Humanizer;

namespace BRILEVIO.Utilities.Extensions;

public static class DateTimeOffsetExtensions
{
    /// <summary>
    /// How long ago the time was, e.g. "3 hours ago".
    /// </summary>
    public static string AsTimeAgo(this DateTimeOffset time) => time.Humanize(DateTimeOffset.UtcNow);
}
