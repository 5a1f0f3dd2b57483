/*
 * Loads en-US.locPak as JSON from the base folder and looks up text under
 * LocalisationPackage.Strings by key. A missing file or an empty file is logged and leaves the
 * lookups echoing the key.
 */
using System.IO;
using System.Text.Json;
using Nuke.Common.IO;
using Serilog;
using JsonObject = System.Text.Json.Nodes.JsonObject;
using JsonNode = System.Text.Json.Nodes.JsonNode;

namespace BRILEVIO.Scenery.Scenery.BglReader;

public class LocalizedStrings
{
    /// <summary>
    /// The path lookup in the constructor may set this to null when the keys are absent; every
    /// lookup then returns "".
    /// </summary>
    JsonNode? stringsNode = new JsonObject();
    private readonly JsonObject? json;
    
    public LocalizedStrings()
    {
    }

    public LocalizedStrings(AbsolutePath fsBaseFolder)
    {
        if (string.IsNullOrEmpty(fsBaseFolder))
        {
            return;
        }

        var localisedFile = fsBaseFolder / "en-US.locPak";
        if (!localisedFile.FileExists())
        {
            Log.Error("Could not load string file; {file}", localisedFile);
            return;   
        }

        using var reader = new StreamReader(localisedFile);
        var text = reader.ReadToEnd();
        json = string.IsNullOrWhiteSpace(text) ? null : JsonSerializer.Deserialize<JsonObject>(text);
        if (json == null)
        {
            Log.Error("Could not load string file, seems empty; {file}", localisedFile);
            return;
        }

        stringsNode = json["LocalisationPackage"]?["Strings"];
    }

    /// <summary>
    /// With nothing loaded, the key itself comes back; a missing or empty value gives "", and
    /// otherwise the stored text is returned.
    /// </summary>
    public string GetStringValue(string key)
    {
        if (json == null)
        {
            return key;
        } 

        var value = (string?)stringsNode?[key];
        return !string.IsNullOrEmpty(value) ? value : "";
    }
}
