/*
 * Provides a source-generated regex that splits one whitespace-separated row into width, surface
 * and, for two ends, number, letter suffix, latitude, longitude and threshold groups.
 */
using System.Text.RegularExpressions;

namespace BRILEVIO.Scenery;

public sealed partial class SceneryPackageReader
{
    /// <summary>
    /// Anchored only at the start, so any text after the last field is ignored.
    /// </summary>
    [GeneratedRegex(
        @"^(?<width>[0-9\.]+)\s+(?<surface>\d+)\s+\d+\s+[\d\.]+\s+\d+\s+\d+\s+\d+\s+(?<r1num>[\d]+)(?<r1l>[a-zA-Z]*)\s+(?<r1lat>[\-\d\.]+)\s+(?<r1lon>[\-\d\.]+)\s+(?<r1thresh>[\-\d\.]+)\s+[\d\.]+\s+[\d]+\s+[\d]+\s+[\d]+\s+[\d]+\s+(?<r2num>[\d]+)(?<r2l>[a-zA-Z]*)\s+(?<r2lat>[\-\d\.]+)\s+(?<r2lon>[\-\d\.]+)\s+(?<r2thresh>[\-\d\.]+)\s+[\-\d\.]+\s+[\d]+\s+[\d]+\s+[\d]+\s+[\d]+\s*",
        RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace)]
    private static partial Regex RwyOneRowLinePattern();
}
