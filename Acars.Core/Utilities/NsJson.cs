using System.Text.Json;
using System.Text.Json.Serialization;

namespace BRILEVIO.Utilities.Json;

public static class NsJson
{
    /// <summary>
    /// JSON for reading by people: indented, with the C# property names and enum names.
    /// </summary>
    public static JsonSerializerOptions DebugOptions { get; } = new()
    {
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() }
    };
}
