/*
 * Tests FlightService loading flight plans from PLN, FMS and SimBrief OFP files, and from a
 * SimBrief server started inside single tests. The five Points generate the PLN and FMS text and
 * the OFP's airport positions. Each parser must therefore return the same airports and route, and
 * a distance within tolerance. Service builds a FlightService whose SimBrief URL comes from
 * in-memory configuration, and the default loopback URL is used by tests that load only files.
 * Plan files are written into a temp folder per instance, and Dispose deletes it with its
 * contents.
 */
using Acars.Models.Client;
using Acars.Services;
using Microsoft.Extensions.Configuration;

namespace Acars.Core.Services.Tests;

[Collection("servers")]
public class FlightPlanTests(Servers servers) : IDisposable
{
    // EDDF, ANEKI, then KOPAG and NATOR on airway Y163, EDDM: 164.37 nm along the legs.
    private static readonly (string Ident, string Via, double Lat, double Lon)[] Points =
    [
        ("EDDF", "ADEP", 50.033333, 8.570556), ("ANEKI", "DRCT", 49.731111, 9.376389),
        ("KOPAG", "Y163", 49.361667, 10.435), ("NATOR", "Y163", 48.978889, 11.147222),
        ("EDDM", "ADES", 48.353783, 11.786086)
    ];

    /// <summary>
    /// xUnit creates a new instance for each test, so every test writes into its own folder.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("plans").FullName;

    private static FlightService Service(string simBriefUrl = "http://127.0.0.1:9") =>
        new(new SimBriefService(new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string?> { ["SimBrief:Url"] = simBriefUrl }).Build()));

    private string Write(string name, string text)
    {
        var path = Path.Combine(_folder, name);
        File.WriteAllText(path, text);
        return path;
    }

    /// <summary>
    /// Formats decimal degrees as a hemisphere letter, whole degrees, whole minutes and seconds to
    /// two decimals. Example: 8.570556 is 30854.0016 seconds, giving 8 degrees, 2054.0016 / 60 = 34
    /// minutes and 14.00 seconds, so E8° 34' 14.00".
    /// </summary>
    private static string Dms(double value, string positive, string negative)
    {
        var seconds = Math.Abs(value) * 3600;
        return $"{(value < 0 ? negative : positive)}{(int)(seconds / 3600)}° {(int)(seconds % 3600 / 60)}' {seconds % 60:F2}\"";
    }

    /// <summary>
    /// Only points whose Via is Y163 get an ATCAirway element, and every point gets the same
    /// +024000.00 altitude.
    /// </summary>
    private static string Pln() => $"""
        <?xml version="1.0" encoding="UTF-8"?>
        <SimBase.Document Type="AceXML" version="1,0"><FlightPlan.FlightPlan>
        <DepartureID>EDDF</DepartureID><DestinationID>EDDM</DestinationID>
        {string.Concat(Points.Select(p => $"""
            <ATCWaypoint id="{p.Ident}">{(p.Via == "Y163" ? "<ATCAirway>Y163</ATCAirway>" : "")}
            <WorldPosition>{Dms(p.Lat, "N", "S")},{Dms(p.Lon, "E", "W")},+024000.00</WorldPosition></ATCWaypoint>
            """))}
        </FlightPlan.FlightPlan></SimBase.Document>
        """;

    /// <summary>
    /// Points whose Via starts with AD, the two airports, get entry type 1 and the others 11, and
    /// NUMENR 5 matches the five Points.
    /// </summary>
    private static string Fms() => "I\n1100 Version\nCYCLE 2301\nADEP EDDF\nADES EDDM\nNUMENR 5\n" + string.Join("\n",
        Points.Select(p => $"{(p.Via.StartsWith("AD") ? 1 : 11)} {p.Ident} {p.Via} 24000.000000 {p.Lat} {p.Lon}"));

    /// <summary>
    /// The OFP carries its own route and a whole-number distance, which is why the SimBrief row
    /// expects 164 instead of 164.37. plan_html is escaped so it stays text inside the XML.
    /// </summary>
    private static string Ofp() => $"""
        <OFP><general><route>ANEKI Y163 NATOR</route><route_distance>164</route_distance></general>
        <origin><icao_code>EDDF</icao_code><pos_lat>{Points[0].Lat}</pos_lat><pos_long>{Points[0].Lon}</pos_long></origin>
        <destination><icao_code>EDDM</icao_code><pos_lat>{Points[4].Lat}</pos_lat><pos_long>{Points[4].Lon}</pos_long></destination>
        <alternate><icao_code>EDDN</icao_code></alternate><text><plan_html>&lt;pre&gt;OFP&lt;/pre&gt;</plan_html></text></OFP>
        """;

    [Theory]
    [InlineData("plan.pln", FlightPlanType.Pln, 164.37)]
    [InlineData("plan.fms", FlightPlanType.Fms, 164.37)]
    [InlineData("ofp.xml", FlightPlanType.SimBrief, 164)]
    public async Task A_plan_file_gives_its_airports_route_and_distance(string name, FlightPlanType type, double distance)
    {
        // LoadFlightPlanFromFile receives only the path, so in each row the file name has to match
        // the type that selects the text.
        var text = type switch { FlightPlanType.Pln => Pln(), FlightPlanType.Fms => Fms(), _ => Ofp() };

        var plan = await Service().LoadFlightPlanFromFile(Write(name, text));

        Assert.NotNull(plan);
        Assert.Equal((type, "EDDF", "EDDM", "ANEKI Y163 NATOR"),
            (plan.FlightPlanType, plan.DepartureAirportICAO, plan.ArrivalAirportICAO, plan.Route));
        // The 0.05 nm tolerance covers the rounding of coordinates written as DMS seconds or FMS
        // decimals.
        Assert.Equal(distance, plan.Distance, 0.05);
    }

    [Fact]
    public async Task A_text_file_is_not_a_plan()
    {
        // A .txt file gives null even though its text names the same route.
        Assert.Null(await Service().LoadFlightPlanFromFile(Write("notes.txt", "EDDF ANEKI Y163 NATOR EDDM")));
    }

    private static async Task WithSimBrief(Func<string, Task> test)
    {
        // Port 0 lets the operating system choose a free port, and the real address is read from
        // Urls once StartAsync has run.
        var simBrief = SimBrief.SimBriefServer.Build(["--urls", "http://127.0.0.1:0"]);
        await simBrief.StartAsync();
        try
        {
            await test(simBrief.Urls.First());
        }
        finally
        {
            // Stopping in finally shuts the server down even when an assertion inside the test
            // throws.
            await simBrief.StopAsync();
        }
    }

    [Fact]
    public Task The_SimBrief_plan_of_a_flight_loads_with_its_briefing() => WithSimBrief(async url =>
    {
        // The profile points the new ApiClient at the airline server of the servers fixture, from
        // which flight fl-1001 and its SimBrief reference are read.
        AppConfig.Instance.Profile = servers.Profile();
        var flight = await new ApiClient.Flurl.ApiClient().GetFlight("fl-1001");

        var plan = await Service(url).LoadFromSimbrief(flight!.SimBrief!);

        Assert.NotNull(plan);
        Assert.Equal(("EDDF", "EDDM", "EDDN", "ANEKI Y163 NATOR", 164.0),
            (plan.DepartureAirportICAO, plan.ArrivalAirportICAO, plan.AltICAO, plan.Route, plan.Distance));
        Assert.Contains("EXA1001  EDDF-EDDM", plan.Briefing);
    });

    [Fact]
    public Task Without_an_id_the_latest_plan_of_the_users_SimBrief_name_loads_and_SimBriefs_errors_are_thrown() =>
        WithSimBrief(async url =>
        {
            var service = Service(url);
            // Settings is replaced on the static AppConfig.Instance, so the username stays set for
            // whatever runs after this test.
            AppConfig.Instance.Settings = new Models.Settings { SimBriefUsername = "testpilot" };
            // With no Id, the configured username selects the latest plan.
            Assert.Contains("EXA1001  EDDF-EDDM", (await service.LoadFromSimbrief(new Models.Client.SimBrief()))?.Briefing);

            AppConfig.Instance.Settings.SimBriefUsername = "nobody";
            // SimBrief's own error text reaches the exception message behind a "SimBrief: "
            // prefix. An unknown Id and an empty username also throw InvalidOperationException.
            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => service.LoadFromSimbrief(new Models.Client.SimBrief()));
            Assert.Equal("SimBrief: Error: Unknown UserID", error.Message);
            await Assert.ThrowsAsync<InvalidOperationException>(() => service.LoadFromSimbrief(new Models.Client.SimBrief { Id = "999" }));

            AppConfig.Instance.Settings.SimBriefUsername = "";
            await Assert.ThrowsAsync<InvalidOperationException>(() => service.LoadFromSimbrief(new Models.Client.SimBrief()));
        });

    [Theory]
    [InlineData("plan.pln", "EDDF ANEKI Y163 NATOR EDDM")]
    [InlineData("plan.pln", "<SimBase.Document><Title>no plan</Title></SimBase.Document>")]
    [InlineData("ofp.xml", "<FlightPlan><Route>ANEKI</Route></FlightPlan>")]
    [InlineData("plan.fms", "1 EDDF ADEP 0 50.03 8.57\n1 EDDM ADES 0 48.35 11.78")]
    public async Task Broken_or_foreign_plan_files_give_null(string name, string text)
    {
        // Plain text, XML without a flight plan, an ofp.xml with a foreign root, and FMS lines
        // without the header all give null rather than throwing.
        Assert.Null(await Service().LoadFlightPlanFromFile(Write(name, text.Replace("\\n", "\n"))));
    }

    [Fact]
    public async Task A_version_3_fms_plan_takes_its_first_and_last_waypoints_as_airports()
    {
        // This layout has no ADEP or ADES lines. The test expects the first and last entries as
        // the airports, the middle one as the route, and all three kept as waypoints.
        var plan = await Service().LoadFlightPlanFromFile(Write("v3.fms",
            "I\n3 version\n1\n3\n1 EDDF 0.000000 50.033333 8.570556\n11 ANEKI 24000.000000 49.731111 9.376389\n1 EDDM 0.000000 48.353783 11.786086\n"));

        Assert.Equal(("EDDF", "EDDM", "ANEKI", 3), (plan?.DepartureAirportICAO, plan?.ArrivalAirportICAO, plan?.Route, plan?.Waypoints.Count));
    }

    [Fact]
    public void The_generic_plan_is_the_great_circle_between_the_airports()
    {
        // A FlightPlan built from two airports without a file is Generic. Its 161.49 nm is the
        // direct great-circle distance, shorter than the 164.37 nm of the routed legs.
        var plan = new FlightPlan(new Models.SimObjects.Airport { ICAO = "EDDF", Location = new(50.033333, 8.570556) },
            new Models.SimObjects.Airport { ICAO = "EDDM", Location = new(48.353783, 11.786086) });

        Assert.Equal((FlightPlanType.Generic, "EDDF", "EDDM"), (plan.FlightPlanType, plan.DepartureAirportICAO, plan.ArrivalAirportICAO));
        Assert.Equal(161.49, plan.Distance, 0.01);
    }

    public void Dispose() => Directory.Delete(_folder, true);
}
