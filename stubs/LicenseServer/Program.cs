// Stand-in for the licence server (not the real server). It refuses every licence request (403), so no airline's
// licence is premium; it only logs what it was asked.
// dotnet LicenseServer.dll --urls http://127.0.0.1:5090
using System.Text.Json.Nodes;

await LicenseServer.LicenseServerApp.Build(args).RunAsync();

namespace LicenseServer
{
    public static class LicenseServerApp
    {
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateSlimBuilder(args);
            if (builder.Configuration["urls"] is null)
                builder.WebHost.UseUrls("http://127.0.0.1:5090");

            var app = builder.Build();
            app.MapPost("/api/license", (JsonObject request) =>
            {
                Console.WriteLine($"licence refused: {request.ToJsonString()}");
                return Results.Json(new JsonObject { ["error"] = "No licence for this airline" },
                    statusCode: StatusCodes.Status403Forbidden);
            });
            return app;
        }
    }
}
