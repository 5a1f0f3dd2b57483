// Stand-in for the airline web server (not the real server): the routes the client calls when it loads a profile
// (the user and the aircraft they may fly, the airlines, the news, airports by ICAO) and the airline's images, served
// from the images folder beside the program (404 for an image the airline has not set).
using System.Text.Json.Nodes;

namespace AirlineServer;

public static class ProfileRoutes
{
    public static void Map(WebApplication app)
    {
        var data = app.Services.GetRequiredService<AirlineData>();

        // The user with their airline.
        app.MapGet("/api/user", (HttpContext context) =>
        {
            var user = AirlineData.PublicUser((JsonObject)context.Items["user"]!);
            user["airline"] = data.Find("airlines", user["airline_id"]!.ToString())?.DeepClone();
            return Data(user);
        });

        // The subfleets of the user's airline, each with its fares and aircraft.
        app.MapGet("/api/user/fleet", (HttpContext context) =>
        {
            var airlineId = ((JsonObject)context.Items["user"]!)["airline_id"]!.ToString();
            return Data(new JsonArray(data.List("subfleets")
                .Where(s => data.List("aircraft").Any(a =>
                    a["subfleet_id"]!.ToString() == AirlineData.Id(s) && a["airline_id"]!.ToString() == airlineId))
                .Select(s => (JsonNode?)data.Subfleet(s)).ToArray()));
        });

        app.MapGet("/api/airlines", () => Data(new JsonArray(data.List("airlines")
            .Select(a => (JsonNode?)a.DeepClone()).ToArray())));

        // Newest first.
        app.MapGet("/api/news", () => Data(new JsonArray(data.List("news")
            .OrderByDescending(n => (string?)n["created_at"], StringComparer.Ordinal)
            .Select(n => (JsonNode?)n.DeepClone()).ToArray())));

        app.MapGet("/api/airports/{icao}", (string icao) =>
            data.List("airports").FirstOrDefault(a =>
                    string.Equals((string?)a["icao"], icao, StringComparison.OrdinalIgnoreCase)) is { } airport
                ? Data(airport.DeepClone())
                : Results.NotFound());

        app.MapGet("/api/acars/images/{name}", (string name) =>
        {
            var file = Path.Combine(AppContext.BaseDirectory, "images", Path.GetFileName(name) + ".png");
            return File.Exists(file) ? Results.File(file, "image/png") : Results.NotFound();
        });
    }

    private static IResult Data(JsonNode? node) => Results.Json(new JsonObject { ["data"] = node });
}
