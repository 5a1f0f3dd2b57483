/*
 * Tests the Mapsui layer classes against a map from MapConfig.ConfigureMap, reading back the
 * features held by each named WritableLayer. Each test instance builds its own map, so features
 * drawn in one test do not show up in another. The Airport helper gives an airport one runway and
 * two gates at its location, and it is used both for plan endpoints and for scenery. Remote
 * flights come from the airline server of the servers fixture through the profile set on
 * AppConfig.
 */
using Acars.Map;
using Acars.Models.Client;
using Acars.Models.Events;
using Acars.Models.SimClient;
using Acars.Models.SimObjects;
using BRILEVIO.Utilities.GeoUtils;
using Mapsui;
using Mapsui.Layers;
using UnitsNet;

namespace Acars.Core.Services.Tests;

[Collection("servers")]
public class MapLayersTests(Servers servers)
{
    private readonly Mapsui.Map _map = MapConfig.ConfigureMap();

    /// <summary>
    /// Single both looks up the layer and asserts that exactly one layer has that name. The cast
    /// fails if that layer is not a WritableLayer.
    /// </summary>
    private List<IFeature> Features(string layer) =>
        ((WritableLayer)_map.Layers.FindLayer(layer).Single()).GetFeatures().ToList();

    private static Airport Airport(string icao, double lat, double lon)
    {
        var airport = new Airport { ICAO = icao, Location = new LatLonPoint(lat, lon) };
        airport.Runways.Add(new Runway
        {
            RunwayID = new RunwayId { Number = 25 }, HeadingMagnetic = 250, Width = Length.FromMeters(45),
            Length = Length.FromMeters(4000), ThresholdLocation = new LatLonPoint(lat + 0.01, lon + 0.03)
        });
        // Both gates sit at the airport location, yet the scenery test expects them as two
        // separate features.
        foreach (var name in new[] { "A12", "A14" })
            airport.Gates.Add(new Gate { Name = name, Radius = Length.FromMeters(30), Location = new LatLonPoint(lat, lon) });
        return airport;
    }

    [Fact]
    public void PlayerLayers_show_the_aircraft_of_a_sample_and_the_route_of_the_plan()
    {
        var layers = new PlayerLayers(_map, _map.Navigator);
        var sample = new AcarsDataRequest { LatLon = new LatLonPoint(49.5, 9.8), Heading = 120 };

        // The aircraft is placed before the plan loads, and it is still the only PlayerLayer
        // feature afterwards, with the point and heading from the sample.
        layers.UpdatePlayerLocation(new TelemetryEventArgs { Data = sample });
        layers.LoadFlightPlan(new FlightPlan(Airport("EDDF", 50.0333, 8.5706), Airport("EDDM", 48.3538, 11.7861)));

        var aircraft = (PointFeature)Assert.Single(Features("PlayerLayer"));
        Assert.Equal(MapLayersBase.ToMPoint(sample.LatLon), aircraft.Point);
        Assert.Equal(120d, aircraft["heading"]);
        var route = Features("FlightPlanLayer");
        Assert.Equal(["EDDF", "EDDM"], route.OfType<PointFeature>().Select(f => f["label"]).Order());
        // The sample at 49.5, 9.8 lies between EDDF and EDDM, so the plan's bounding box holds it.
        // Of the three route features, two are the labelled airport points and the third is not a
        // PointFeature.
        Assert.True(layers.FlightPlanBoundingBox!.Contains(aircraft.Point));
        Assert.Equal(3, route.Count);
    }

    [Fact]
    public void The_track_of_a_loaded_report_runs_through_its_points_in_order_and_grows_with_new_samples()
    {
        var layers = new PlayerLayers(_map, _map.Navigator);
        // The points are listed with Order 3, 1, 2, so a track that follows Order differs from one
        // in list order.
        var points = new[] { (3, 49.0), (1, 50.0), (2, 49.5) }.Select(p => new AcarsTelemetryPoint
            { Order = p.Item1, AcarsData = new AcarsDataRequest { LatLon = new LatLonPoint(p.Item2, 9) } }).ToList();

        layers.LoadPirep(new Pirep { Acars = points });
        // This first update repeats the Order 3 point at 49.0, yet the track holds 49.0 only once;
        // the next sample appends 48.5.
        layers.UpdatePlayerLocation(new TelemetryEventArgs { Data = points[0].AcarsData });
        layers.UpdatePlayerLocation(new TelemetryEventArgs { Data = new AcarsDataRequest { LatLon = new LatLonPoint(48.5, 9) } });

        var track = ((Mapsui.Nts.GeometryFeature)Assert.Single(Features("TrackLayer"))).Geometry!.Coordinates;
        // Track coordinates are in spherical Mercator, so they are converted back and rounded to
        // six places before the latitudes are compared.
        Assert.Equal([50.0, 49.5, 49.0, 48.5], track.Select(c => Math.Round(Mapsui.Projections.SphericalMercator.ToLonLat(c.X, c.Y).lat, 6)));
        // 60.04 nm is one degree of latitude, the span from 50.0 to 49.0. Visiting the points in
        // their stored list order would cover 1.5 degrees.
        Assert.Equal(60.04, points.GetDistance().NauticalMiles, 0.01);

        // ClearAll empties both the track and the aircraft layer and resets PlayerPosition to
        // null.
        layers.ClearAll();
        Assert.Empty(Features("TrackLayer").Concat(Features("PlayerLayer")));
        Assert.Null(layers.PlayerPosition);
    }

    [Fact]
    public void SceneryLayers_show_the_bounds_runways_and_gates_of_an_airport()
    {
        var layers = new SceneryLayers(_map, _map.Navigator);

        layers.DrawAirportFeatures(Airport("EDDF", 50.0333, 8.5706));
        // After the same airport is drawn twice there is still one bounds feature and one feature
        // for each runway and gate.
        layers.DrawAirportFeatures(Airport("EDDF", 50.0333, 8.5706));

        Assert.Equal("EDDF", Assert.Single(Features("AirportBoundsLayer"))["label"]);
        Assert.Equal(["gate:A12", "gate:A14", "runway:25"],
            Features("AirportFeaturesLayer").Select(f => $"{f["kind"]}:{f["label"]}").Order());
    }

    [Fact]
    public async Task RemoteMapLayers_show_the_live_flights_of_the_airline_server()
    {
        AppConfig.Instance.Profile = servers.Profile();
        var layers = new RemoteMapLayers(_map, _map.Navigator);

        layers.UpdateRemoteFlights(await new ApiClient.Flurl.ApiClient().GetRemoteFlights());

        // Flights are sorted by label before comparing, because only their labels and positions
        // are asserted, not the order in which they arrive.
        var flights = Features("RemoteFlightsLayer").Cast<PointFeature>().OrderBy(f => f["label"]).ToList();
        Assert.Equal(["EXA0001", "EXA0002"], flights.Select(f => f["label"]));
        // The second flight by label, EXA0002, is expected at 49.21, 10.11.
        Assert.Equal(MapLayersBase.ToMPoint(new LatLonPoint(49.21, 10.11)), flights[1].Point);
    }
}
