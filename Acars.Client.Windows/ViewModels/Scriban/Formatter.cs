using System;
using System.Globalization;
using Scriban.Runtime;

namespace Acars.Client.Windows.ViewModels.Scriban;

public class Formatter : ScriptObject
{
    /// <summary>
    ///     Formats a DateTime to the standard Canadian aviation date format (EG; 31DEC1990)
    /// </summary>
    /// <returns>A string containing a formatted date</returns>
    public static string FormatDate(DateTime dt) => dt.ToUniversalTime().ToString("ddMMMyyyy", CultureInfo.InvariantCulture).ToUpperInvariant();

    /// <summary>
    ///     Formats a DateTimeOffset to the standard Canadian aviation date format (EG; 31DEC1990)
    /// </summary>
    /// <returns>A string containing a formatted date</returns>
    public static string FormatDate(DateTimeOffset dt) => FormatDate(dt.UtcDateTime);

    /// <summary>
    ///     Formats a DateTime to the standard Canadian aviation time format (HHmm)
    /// </summary>
    /// <returns>A string containing a formatted time</returns>
    public static string FormatTime(DateTime dt) => dt.ToUniversalTime().ToString("HHmm");

    /// <summary>
    ///     Formats a DateTimeOffset to the standard Canadian aviation time format (HHmm)
    /// </summary>
    /// <returns>A string containing a formatted time</returns>
    public static string FormatTime(DateTimeOffset dt) => FormatTime(dt.UtcDateTime);
}
