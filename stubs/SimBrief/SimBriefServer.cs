// Stand-in for the SimBrief flight-planning site (not the real service). It serves the flight plans (OFP XML files
// named <id>.xml) of a folder: by id at /ofp/flightplans/xml/<id>.xml, and a user's latest plan (the last file, by
// name, whose params/username is the user's) at /api/xml.fetcher.php?username=<name>; an unknown user gets 400
// with the error in fetch/status, as SimBrief answers it.
using System.Xml.Linq;

namespace SimBrief;

public static class SimBriefServer
{
    /// <summary>
    /// The server, listening where --urls says (127.0.0.1:5100 by default), with the plans of --plans (the plans
    /// folder beside the program by default).
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateSlimBuilder(args);
        if (builder.Configuration["urls"] is null)
            builder.WebHost.UseUrls("http://127.0.0.1:5100");
        var folder = builder.Configuration["plans"] ?? Path.Combine(AppContext.BaseDirectory, "plans");

        var app = builder.Build();
        app.MapGet("/ofp/flightplans/xml/{file}", (string file) =>
        {
            var path = Path.Combine(folder, Path.GetFileName(file));
            return File.Exists(path) ? Results.File(path, "application/xml") : Results.NotFound();
        });

        app.MapGet("/api/xml.fetcher.php", (string? username) =>
        {
            var plan = Directory.GetFiles(folder, "*.xml").Order()
                .Select(XDocument.Load)
                .LastOrDefault(d => !string.IsNullOrEmpty(username) &&
                                    string.Equals((string?)d.Root?.Element("params")?.Element("username"), username,
                                        StringComparison.OrdinalIgnoreCase));
            return plan != null
                ? Results.Text(plan.ToString(), "application/xml")
                : Results.Text(new XElement("OFP", new XElement("fetch",
                    new XElement("status", "Error: Unknown UserID"))).ToString(), "application/xml", statusCode: 400);
        });
        return app;
    }
}
