/*
 * Draws airports in two layers: every airport's outline is always shown, and its runways and gates
 * only once the map is zoomed in to 40 metres a pixel or closer. Each shape is tagged with its
 * airport's ICAO, so drawing an airport again replaces its old shapes instead of adding copies. An
 * airport's corners are built on its first drawing, when it has none yet.
 */
using Acars.Models.SimObjects;
using BRILEVIO.Utilities.GeoUtils;
using Mapsui;
using Mapsui.Layers;
using Mapsui.Nts;
using Mapsui.Styles;
using NetTopologySuite.Geometries;

namespace Acars.Map;

/// <summary>
/// Airports: the outline of each airport, and, when zoomed in, its runways and gates.
/// </summary>
public class SceneryLayers : MapLayersBase
{
    /// <summary>
    /// The resolution (metres a pixel) up to which runways and gates are shown.
    /// </summary>
    private const double FeaturesMaxVisible = 40;

    private readonly WritableLayer _boundsLayer;
    private readonly WritableLayer _featuresLayer;

    public SceneryLayers(Mapsui.Map map, Navigator navigator) : base(map, navigator)
    {
        _boundsLayer = AddLayer("AirportBoundsLayer", feature => new StyleCollection
        {
            Styles =
            {
                new VectorStyle
                {
                    Fill = new Brush(Color.Transparent),
                    Outline = new Pen(IsDark ? Color.LightSteelBlue : Color.SteelBlue, 1) { PenStyle = PenStyle.Dash }
                },
                Label(feature)
            }
        });
        _featuresLayer = AddLayer("AirportFeaturesLayer", feature => new StyleCollection
        {
            Styles =
            {
                (string?)feature["kind"] == "runway"
                    ? new VectorStyle { Fill = new Brush(IsDark ? Color.DimGray : Color.Gray), Outline = null }
                    : new VectorStyle { Fill = new Brush(Color.Transparent), Outline = new Pen(TextColor, 1) },
                Label(feature)
            }
        });
        // The features layer is hidden at any resolution above this, so runways and gates vanish
        // when the map is zoomed out past 40 metres a pixel.
        _featuresLayer.MaxVisible = FeaturesMaxVisible;
    }

    /// <summary>
    /// Draws the airport's outline, runways and gates, in place of what was drawn for it before.
    /// </summary>
    public void DrawAirportFeatures(Airport airport)
    {
        // The matches are copied to a list before any is removed, so the removal does not run
        // while the layer's features are being enumerated.
        foreach (var layer in new[] { _boundsLayer, _featuresLayer })
            foreach (var old in layer.GetFeatures().Where(f => (string?)f["icao"] == airport.ICAO).ToList())
                layer.TryRemove(old);

        // Corners are built only while the airport has none, so a later drawing reuses the corners
        // it already has.
        if (airport.Bounds.Count == 0)
        {
            airport.Runways.ForEach(r => r.CreateBounds());
            airport.Gates.ForEach(g => g.CreateBounds());
            airport.Helipads.ForEach(h => h.CreateBounds());
            airport.CreateBounds();
        }

        _boundsLayer.Add(Area(airport.Bounds, airport.ICAO, "airport", airport.ICAO));
        // Runways and gates with no corners are skipped, since Area reads the first corner and
        // would fail on an empty list.
        _featuresLayer.AddRange(airport.Runways.Where(r => r.Bounds.Count > 0)
            .Select(r => Area(r.Bounds, airport.ICAO, "runway", r.RunwayID.ToString())));
        _featuresLayer.AddRange(airport.Gates.Where(g => g.Bounds.Count > 0)
            .Select(g => Area(g.Bounds, airport.ICAO, "gate", g.Name)));
        _boundsLayer.DataHasChanged();
        _featuresLayer.DataHasChanged();
    }

    private static GeometryFeature Area(IReadOnlyList<LatLonPoint> corners, string icao, string kind, string label)
    {
        // The first corner is appended to close the ring; four corners give five points with the
        // last equal to the first, and three corners give four, the fewest a LinearRing accepts.
        var ring = corners.Append(corners[0]).Select(ToCoordinate).ToArray();
        return new GeometryFeature(new Polygon(new LinearRing(ring)))
        {
            ["icao"] = icao,
            ["kind"] = kind,
            ["label"] = label
        };
    }
}
