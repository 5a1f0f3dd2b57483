// Stand-in for the airline web server (a phpVMS site; not the real server). It answers the API routes the client
// calls (phpVMS routes) from a JSON data file, checks the x-api-key header (401 on a wrong key) and keeps the reports
// it is sent in memory. Routes are grouped by area below; add an area's routes in its Map method.
using System.Text.Json.Nodes;

namespace AirlineServer;

public static class AirlineServerApp
{
    private const int PageSize = 10;

    /// <summary>
    /// The server, listening where --urls says (127.0.0.1:5080 by default), with the data of --data (airline.json
    /// beside the program by default).
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateSlimBuilder(args);
        if (builder.Configuration["urls"] is null)
            builder.WebHost.UseUrls("http://127.0.0.1:5080");
        var data = AirlineData.Load(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "airline.json"));
        // The data is read from the file once, at start, and never written back. Reports that are
        // prefiled, updated or sent positions are therefore lost when the process stops, unlike
        // phpVMS, which keeps them in its database.
        builder.Services.AddSingleton(data);

        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            var user = data.UserByKey(context.Request.Headers["x-api-key"]);
            if (user is null)
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                await context.Response.WriteAsJsonAsync(new { error = new { status = 401, message = "Unauthorized" } });
                return;
            }
            context.Items["user"] = user;
            await next();
        });
        MapAcars(app, data);
        MapFlights(app, data);
        MapUser(app, data);
        MapPireps(app, data);
        return app;
    }

    private static JsonObject User(HttpContext context) => (JsonObject)context.Items["user"]!;

    private static IResult Data(JsonNode? node) => Results.Json(new JsonObject { ["data"] = node });

    private static void MapAcars(WebApplication app, AirlineData data)
    {
        app.MapGet("/api/acars/config", () => Data(data.Root["airline_config"]!.DeepClone()));

        // The flights in progress of all pilots, with their last position.
        app.MapGet("/api/acars", () =>
        {
            lock (data)
                return Data(new JsonArray(data.List("pireps").Where(p => (int?)p["state"] == 0).Select(p =>
                {
                    var pirep = p.DeepClone().AsObject();
                    pirep.Remove("positions");
                    pirep["user"] = AirlineData.PublicUser(data.Find("users", p["user_id"]!.ToString())!);
                    return (JsonNode?)pirep;
                }).ToArray()));
        });
    }

    private static void MapFlights(WebApplication app, AirlineData data)
    {
        app.MapGet("/api/flights/search", (string? dep_icao, string? arr_icao, int? page) =>
        {
            var flights = data.List("flights").Where(f => AirlineData.Matches(f, dep_icao, arr_icao)).ToList();
            var current = Math.Max(page ?? 1, 1);
            var lastPage = Math.Max((flights.Count + PageSize - 1) / PageSize, 1);
            return Results.Json(new JsonObject
            {
                ["data"] = new JsonArray(flights.Skip((current - 1) * PageSize).Take(PageSize)
                    .Select(f => (JsonNode?)data.Flight(f)).ToArray()),
                ["meta"] = new JsonObject
                {
                    ["current_page"] = current, ["last_page"] = lastPage, ["per_page"] = PageSize,
                    ["total"] = flights.Count
                }
            });
        });

        app.MapGet("/api/flights/{id}", (string id) =>
            data.Find("flights", id) is { } flight ? Data(data.Flight(flight)) : Results.NotFound());
    }

    private static void MapUser(WebApplication app, AirlineData data)
    {
        app.MapGet("/api/user/bids", (HttpContext context, string? dep_icao, string? arr_icao) =>
            Data(new JsonArray(data.List("bids")
                .Where(b => b["user_id"]!.ToString() == AirlineData.Id(User(context)))
                .Select(data.Bid)
                .Where(b => AirlineData.Matches(b["flight"]!.AsObject(), dep_icao, arr_icao))
                .Select(b => (JsonNode?)b).ToArray())));

        app.MapGet("/api/user/bids/{id}", (HttpContext context, string id) =>
            data.Find("bids", id) is { } bid && bid["user_id"]!.ToString() == AirlineData.Id(User(context))
                ? Data(data.Bid(bid))
                : Results.NotFound());
    }

    private static void MapPireps(WebApplication app, AirlineData data)
    {
        app.MapGet("/api/pireps/{id}", (string id) =>
        {
            lock (data)
                return data.Find("pireps", id) is { } pirep ? Data(pirep.DeepClone()) : Results.NotFound();
        });

        // The fields sent replace the report's; the report must be the user's.
        app.MapPost("/api/pireps/{id}/update", (HttpContext context, string id, JsonObject update) =>
        {
            lock (data)
            {
                if (OwnPirep(context, data, id) is not { } pirep)
                    return Results.NotFound();
                foreach (var (name, value) in update)
                    pirep[name] = value?.DeepClone();
                pirep["updated_at"] = DateTime.UtcNow;
                Console.WriteLine($"report {id} updated: {update.ToJsonString()}");
                return Data(pirep.DeepClone());
            }
        });

        app.MapPost("/api/pireps/{id}/acars/position", (HttpContext context, string id, JsonObject body) =>
        {
            lock (data)
            {
                if (OwnPirep(context, data, id) is not { } pirep)
                    return Results.NotFound();
                var positions = body["positions"]?.AsArray() ?? [];
                if (pirep["positions"] is not JsonArray stored)
                    pirep["positions"] = stored = [];
                foreach (var position in positions)
                    stored.Add(position?.DeepClone());
                if (positions.Count > 0)
                    pirep["position"] = positions[^1]!.DeepClone();
                Console.WriteLine($"report {id}: {positions.Count} positions");
                return Results.Json(new JsonObject { ["count"] = positions.Count });
            }
        });
    }

    private static JsonObject? OwnPirep(HttpContext context, AirlineData data, string id) =>
        data.Find("pireps", id) is { } pirep && pirep["user_id"]!.ToString() == AirlineData.Id(User(context))
            ? pirep
            : null;
}
