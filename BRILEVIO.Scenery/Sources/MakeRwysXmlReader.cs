/*
 * Checks that Runways.xml, R5.csv and G5.csv exist, then yields the airports read by a
 * MakeRwysReader built with the same sim type and directory. Also defines MsFsLayout, the shape of
 * a JSON layout listing content entries with path, size and date, with options for reading it.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using Acars.Models.SimClient.Enums;
using Acars.Models.SimObjects;
using Nuke.Common.IO;
using BRILEVIO.Scenery.Errors;

namespace BRILEVIO.Scenery.Sources;

/// <summary>
/// A scenery reader that reads scenery from Make MSFS Runways
/// </summary>
public class MakeRwysXmlReader : ISceneryReader
{
    public required SimType SimType
    {
        get;
        init;
    }

    public required AbsolutePath RootDirectory
    {
        get;
        init;
    }

    /// <summary>
    /// Because this is an iterator, the file checks and any exception happen only when enumeration
    /// starts, not when the method is called.
    /// </summary>
    protected override IEnumerable<Airport> ReadScenery()
    {
        var runwaysXmlPath = RootDirectory / "Runways.xml";
        var runwaysPath = RootDirectory / "R5.csv";
        var gatesPath = RootDirectory / "G5.csv";

        if (!File.Exists(runwaysXmlPath))
        {
            // Unlike MakeRwysReader, the messages here never add the Community folder hint.
            throw new SceneryFileMissingException($"{runwaysXmlPath} missing, re-run MakeRwys");
        }

        if (!File.Exists(runwaysPath))
        {
            throw new SceneryFileMissingException($"{runwaysPath} missing, re-run MakeRwys");
        }

        if (!File.Exists(gatesPath))
        {
            throw new SceneryFileMissingException($"{gatesPath} missing, re-run MakeRwys");
        }

        foreach (var airport in new MakeRwysReader { SimType = SimType, RootDirectory = RootDirectory }.GetAllAirports(false))
        {
            yield return airport;
        }
    }
}

/// <summary>
/// Make MSFS Layout structure
/// </summary>
internal sealed record MsFsLayout
{
    /// <summary>
    /// The ignore condition applies only when writing; when reading, an absent "content" leaves the
    /// empty array.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
    [JsonPropertyName("content")]
    public MsFsLayoutContent[] Content { get; set; } = [];

    /// <summary>
    /// Shared options that allow comments and trailing commas in the layout JSON.
    /// </summary>
    public static readonly JsonSerializerOptions DeserializerOptions = new() { ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true};

    public sealed record MsFsLayoutContent
    {
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        [JsonPropertyName("path")]
        public string Path { get; set; } = "";
    
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        [JsonPropertyName("size")]
        public long? Size { get; set; }
    
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        [JsonPropertyName("date")]
        public double? Date { get; set; }
    }
}
