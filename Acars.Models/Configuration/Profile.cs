using System.Text.Json.Serialization;
using Acars.Models.SimClient.Enums;
using Nuke.Common.IO;

namespace Acars.Configuration;

/// <summary>
/// One airline connection: the airline server's URL and API key, the simulator flown, and the profile's own
/// database and assets folder (named after <see cref="Domain"/>).
/// </summary>
public record Profile
{
    public string Id { get; set; } = "";
    public string Name { get; set; } = "";
    public string Domain { get; set; } = "";
    public string Url { get; set; } = "";
    public string ApiKey { get; set; } = "";
    public SimType SimType { get; set; }

    [JsonIgnore]
    public AbsolutePath DatabasePath => Files.DataPath / "profiles" / Domain / "acars.db";

    [JsonIgnore]
    public AbsolutePath AssetsPath => Files.DataPath / "profiles" / Domain / "assets";

    public Profile ShallowClone() => this with { };
}
