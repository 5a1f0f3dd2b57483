// Stand-in for the airline web server (not the real server): the routes that open, file and cancel a report.
// A prefiled report is in progress (state 0, status INI) until it is filed (state 1, pending review) or cancelled
// (state 3, status DX); only the user's own reports in progress can be filed or cancelled.
using System.Text.Json.Nodes;

namespace AirlineServer;

public static class PirepFilingRoutes
{
    public static void Map(WebApplication app)
    {
        var data = app.Services.GetRequiredService<AirlineData>();

        app.MapPost("/api/pireps/prefile", (HttpContext context, JsonObject prefile) =>
        {
            lock (data)
            {
                var pirep = prefile.DeepClone().AsObject();
                pirep["id"] = "pr-" + Guid.NewGuid().ToString("N")[..8];
                pirep["user_id"] = ((JsonObject)context.Items["user"]!)["id"]!.DeepClone();
                pirep["state"] = 0;
                pirep["status"] = "INI";
                pirep["distance"] = 0;
                pirep["flight_time"] = 0;
                pirep["created_at"] = DateTime.UtcNow;
                data.Root["pireps"]!.AsArray().Add(pirep);
                Console.WriteLine($"report {pirep["id"]} prefiled: {prefile.ToJsonString()}");
                return Results.Json(new JsonObject { ["data"] = pirep.DeepClone() });
            }
        });

        app.MapPost("/api/pireps/{id}/file", (HttpContext context, string id, JsonObject file) =>
            Change(context, data, id, pirep =>
            {
                foreach (var (name, value) in file)
                    pirep[name] = value?.DeepClone();
                pirep["state"] = 1;
                pirep["status"] = "ONB";
                pirep["submitted_at"] = DateTime.UtcNow;
            }));

        app.MapDelete("/api/pireps/{id}/cancel", (HttpContext context, string id) =>
            Change(context, data, id, pirep =>
            {
                pirep["state"] = 3;
                pirep["status"] = "DX";
            }));
    }

    private static IResult Change(HttpContext context, AirlineData data, string id, Action<JsonObject> change)
    {
        lock (data)
        {
            if (data.Find("pireps", id) is not { } pirep ||
                pirep["user_id"]!.ToString() != AirlineData.Id((JsonObject)context.Items["user"]!))
                return Results.NotFound();
            if ((int?)pirep["state"] != 0)
                return Results.BadRequest(new { error = new { status = 400, message = "The report is not in progress" } });
            change(pirep);
            pirep["updated_at"] = DateTime.UtcNow;
            Console.WriteLine($"report {id}: state {pirep["state"]}, status {pirep["status"]}");
            return Results.Json(new JsonObject { ["data"] = pirep.DeepClone() });
        }
    }
}
