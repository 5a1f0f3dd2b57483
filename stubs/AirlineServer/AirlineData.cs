// Stand-in for the airline web server (not the real server): its data, read from a JSON file (airline, users with
// their API keys, flights, subfleets, aircraft, fares, bids, reports); the reports it is sent are kept in memory.
using System.Text.Json.Nodes;

namespace AirlineServer;

public sealed class AirlineData(JsonObject root)
{
    public static AirlineData Load(string path) => new(JsonNode.Parse(File.ReadAllText(path))!.AsObject());

    public JsonObject Root { get; } = root;

    public IEnumerable<JsonObject> List(string name) => Root[name]!.AsArray().Select(n => n!.AsObject());

    public JsonObject? Find(string list, string id) => List(list).FirstOrDefault(o => Id(o) == id);

    public static string Id(JsonNode? node) => node?["id"]?.ToString() ?? "";

    public JsonObject? UserByKey(string? apiKey) =>
        List("users").FirstOrDefault(u => !string.IsNullOrEmpty(apiKey) && (string?)u["api_key"] == apiKey);

    /// <summary>
    /// A user as the API shows it: without the key.
    /// </summary>
    public static JsonObject PublicUser(JsonObject user)
    {
        var copy = user.DeepClone().AsObject();
        copy.Remove("api_key");
        return copy;
    }

    /// <summary>
    /// A flight with its airline and its subfleets, each with its fares and aircraft.
    /// </summary>
    public JsonObject Flight(JsonObject flight)
    {
        var result = flight.DeepClone().AsObject();
        result["airline"] = Find("airlines", flight["airline_id"]!.ToString())?.DeepClone();
        result["subfleets"] = new JsonArray(flight["subfleet_ids"]!.AsArray()
            .Select(id => Find("subfleets", id!.ToString()))
            .OfType<JsonObject>()
            .Select(Subfleet).ToArray<JsonNode?>());
        result.Remove("subfleet_ids");
        return result;
    }

    public JsonObject Subfleet(JsonObject subfleet)
    {
        var result = subfleet.DeepClone().AsObject();
        result["fares"] = new JsonArray(subfleet["fares"]!.AsArray().Select(f =>
        {
            var fare = Find("fares", f!["fare_id"]!.ToString())!.DeepClone().AsObject();
            fare["capacity"] = f["capacity"]!.DeepClone();
            return (JsonNode?)fare;
        }).ToArray());
        result["aircraft"] = new JsonArray(List("aircraft")
            .Where(a => a["subfleet_id"]!.ToString() == Id(subfleet))
            .Select(a => (JsonNode?)a.DeepClone()).ToArray());
        return result;
    }

    /// <summary>
    /// Flights whose departure and arrival match the ICAO codes given (an empty code matches all).
    /// </summary>
    public static bool Matches(JsonObject flight, string? dep, string? arr) =>
        (string.IsNullOrEmpty(dep) || string.Equals((string?)flight["dpt_airport_id"], dep, StringComparison.OrdinalIgnoreCase))
        && (string.IsNullOrEmpty(arr) || string.Equals((string?)flight["arr_airport_id"], arr, StringComparison.OrdinalIgnoreCase));

    public JsonObject Bid(JsonObject bid)
    {
        var result = bid.DeepClone().AsObject();
        result["flight"] = Flight(Find("flights", bid["flight_id"]!.ToString())!);
        return result;
    }
}
