using System.Text.Json;
using System.Text.Json.Serialization;
using BRILEVIO.Utilities.GeoUtils;
using UnitsNet;

namespace Acars.Database;

/// <summary>
/// How objects stored as JSON columns are written: points and lengths have no setters, so they are read back
/// through their constructors.
/// </summary>
internal static class DatabaseJson
{
    public static readonly JsonSerializerOptions Options = new()
    {
        Converters = { new LatLonPointConverter(), new LengthConverter() }
    };

    private sealed class LatLonPointConverter : JsonConverter<LatLonPoint>
    {
        public override LatLonPoint Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var element = JsonElement.ParseValue(ref reader);
            return new LatLonPoint(element.GetProperty("Latitude").GetDouble(), element.GetProperty("Longitude").GetDouble());
        }

        public override void Write(Utf8JsonWriter writer, LatLonPoint value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteNumber("Latitude", value.Latitude);
            writer.WriteNumber("Longitude", value.Longitude);
            writer.WriteEndObject();
        }
    }

    /// <summary>
    /// A length is stored in metres.
    /// </summary>
    private sealed class LengthConverter : JsonConverter<Length>
    {
        public override Length Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            Length.FromMeters(reader.GetDouble());

        public override void Write(Utf8JsonWriter writer, Length value, JsonSerializerOptions options) =>
            writer.WriteNumberValue(value.Meters);
    }
}
