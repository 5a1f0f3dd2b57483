using System.Text.Json;
using System.Text.Json.Nodes;

namespace Acars.Configuration;

/// <summary>
/// Values from the "Values" section of the client's appsettings.json.
/// </summary>
public class AppValues
{
    public LoggerValues Logger { get; set; } = new();
    public SceneryValues Scenery { get; set; } = new();

    /// <summary>
    /// The values of the settings file given; the defaults when it or its section is missing.
    /// </summary>
    public static AppValues Load(string path) =>
        File.Exists(path)
            ? JsonNode.Parse(File.ReadAllText(path))?["Values"]?.Deserialize<AppValues>(
                  new JsonSerializerOptions { PropertyNameCaseInsensitive = true }) ?? new AppValues()
            : new AppValues();
}

public class LoggerValues
{
    /// <summary>
    /// The share of operations whose timings are sent to the error reporting, 0 to 1.
    /// </summary>
    public double TraceSampleRate { get; set; }
}

public class SceneryValues
{
    /// <summary>
    /// ICAO codes left out when the scenery is scanned.
    /// </summary>
    public List<string> ExcludedAirports { get; set; } = [];
}
