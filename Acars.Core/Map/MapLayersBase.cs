using Acars.Models.Client.Enums;
using BRILEVIO.Utilities.GeoUtils;
using Mapsui;
using Mapsui.Extensions;
using Mapsui.Layers;
using Mapsui.Projections;
using Mapsui.Styles;
using Mapsui.Styles.Thematics;
using NetTopologySuite.Geometries;

namespace Acars.Map;

/// <summary>
/// A set of layers on the live map. Their styles are chosen when drawn, from <see cref="UserTheme"/>.
/// </summary>
public class MapLayersBase : IDisposable
{
    private readonly List<ILayer> _layers = [];

    protected MapLayersBase(Mapsui.Map map, Navigator navigator)
    {
        Map = map;
        Navigator = navigator;
    }

    /// <summary>
    /// The theme the map is drawn in (Light or Dark).
    /// </summary>
    public static UserTheme UserTheme { get; set; } = UserTheme.Light;

    protected static bool IsDark => UserTheme == UserTheme.Dark;
    protected static Color TextColor => IsDark ? Color.WhiteSmoke : Color.Black;

    protected Mapsui.Map Map { get; }
    protected Navigator Navigator { get; }

    /// <summary>
    /// The map point (spherical mercator) of a latitude/longitude.
    /// </summary>
    public static MPoint ToMPoint(LatLonPoint point) =>
        SphericalMercator.FromLonLat(point.Longitude, point.Latitude).ToMPoint();

    protected static Coordinate ToCoordinate(LatLonPoint point)
    {
        var (x, y) = SphericalMercator.FromLonLat(point.Longitude, point.Latitude);
        return new Coordinate(x, y);
    }

    /// <summary>
    /// A new layer on top of the map, its features drawn with the style the function gives for each.
    /// </summary>
    protected WritableLayer AddLayer(string name, Func<IFeature, IStyle> style)
    {
        var layer = new WritableLayer { Name = name, Style = new ThemeStyle(style) };
        Map.Layers.Add(layer);
        _layers.Add(layer);
        return layer;
    }

    /// <summary>
    /// The feature's "label" field as text above it.
    /// </summary>
    protected static LabelStyle Label(IFeature feature) => new()
    {
        Text = feature["label"]?.ToString() ?? "",
        ForeColor = TextColor,
        BackColor = new Brush(Color.Transparent),
        Halo = new Pen(IsDark ? Color.Black : Color.White, 2),
        Offset = new Offset(0, -14)
    };

    public void Dispose()
    {
        Map.Layers.Remove(_layers.ToArray());
        foreach (var layer in _layers)
            layer.Dispose();
        _layers.Clear();
        GC.SuppressFinalize(this);
    }
}
