using Acars.Configuration;
using Acars.Configuration.Release;
using Sentry;

namespace BRILEVIO.Utilities;

/// <summary>
/// Error reports and timings sent to Sentry. It is off unless enabled and a DSN is set in the SENTRY_DSN
/// environment variable; then every call does nothing.
/// </summary>
public static class SentryMetrics
{
    public enum Category
    {
        Ui
    }

    public static bool Enabled { get; private set; }

    public static void Init(ReleaseType releaseType, double traceSampleRate, bool enabled)
    {
        var dsn = Environment.GetEnvironmentVariable("SENTRY_DSN");
        Enabled = enabled && !string.IsNullOrEmpty(dsn);
        if (!Enabled)
            return;

        SentrySdk.Init(options =>
        {
            options.Dsn = dsn;
            options.Environment = releaseType.ToStringFast();
            options.Release = AppManifestMeta.Version.ToFullString();
            options.TracesSampleRate = traceSampleRate;
        });
    }

    public static void CaptureExceptionStack(Exception exception, Dictionary<string, object> extras, string message)
    {
        if (!Enabled)
            return;

        SentrySdk.CaptureException(exception, scope =>
        {
            scope.SetExtras(extras!);
            if (!string.IsNullOrEmpty(message))
                scope.SetExtra("message", message);
        });
    }

    /// <summary>
    /// A timing of the operation given, to finish when it is done; null while off.
    /// </summary>
    public static ISpan? GetSpan(Category category, string operation) =>
        Enabled ? SentrySdk.StartTransaction(category.ToString(), operation) : null;

    public static void Event(string name, Dictionary<string, string> tags)
    {
        if (!Enabled)
            return;

        SentrySdk.CaptureMessage(name, scope => scope.SetTags(tags));
    }
}
