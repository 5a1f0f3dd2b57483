using Acars.Models.Client;
using Acars.Models.Events;
using BRILEVIO.Utilities.GeoUtils;
using Mapsui;
using Mapsui.Layers;
using Mapsui.Nts;
using Mapsui.Styles;
using NetTopologySuite.Geometries;

namespace Acars.Map;

/// <summary>
/// The own flight: the aircraft at its last position and heading, the track flown, and the planned route with its
/// waypoints; and the view on them.
/// </summary>
public class PlayerLayers : MapLayersBase
{
    private const long AnimationMilliseconds = 500;

    private readonly WritableLayer _routeLayer;
    private readonly WritableLayer _trackLayer;
    private readonly WritableLayer _playerLayer;
    private readonly List<Coordinate> _track = [];

    public PlayerLayers(Mapsui.Map map, Navigator navigator) : base(map, navigator)
    {
        _routeLayer = AddLayer("FlightPlanLayer", feature => feature is PointFeature
            ? new StyleCollection
            {
                Styles =
                {
                    new SymbolStyle { SymbolType = SymbolType.Triangle, SymbolScale = 0.3, Fill = new Brush(TextColor) },
                    Label(feature)
                }
            }
            : new VectorStyle { Line = new Pen(IsDark ? Color.Violet : Color.Purple, 2) { PenStyle = PenStyle.Dash } });
        _trackLayer = AddLayer("TrackLayer", _ =>
            new VectorStyle { Line = new Pen(IsDark ? Color.DeepSkyBlue : Color.RoyalBlue, 3) });
        _playerLayer = AddLayer("PlayerLayer", feature => new SymbolStyle
        {
            SymbolType = SymbolType.Triangle,
            SymbolScale = 0.7,
            SymbolRotation = (double)(feature["heading"] ?? 0d),
            RotateWithMap = true,
            Fill = new Brush(IsDark ? Color.Gold : Color.Red),
            Outline = new Pen(TextColor, 1)
        });
    }

    /// <summary>
    /// Whether the view stays centred on the aircraft as it moves.
    /// </summary>
    public bool FollowFlight { get; set; }

    /// <summary>
    /// The aircraft's last position, once one is known.
    /// </summary>
    public MPoint? PlayerPosition { get; private set; }

    /// <summary>
    /// The box around the loaded flight plan's route, with a margin; null without a plan.
    /// </summary>
    public MRect? FlightPlanBoundingBox { get; private set; }

    /// <summary>
    /// Moves the aircraft to the sample's position and heading and adds the position to the track.
    /// </summary>
    public void UpdatePlayerLocation(TelemetryEventArgs args)
    {
        PlayerPosition = ToMPoint(args.Data.LatLon);
        _playerLayer.Clear();
        _playerLayer.Add(new PointFeature(PlayerPosition) { ["heading"] = args.Data.Heading });
        _playerLayer.DataHasChanged();

        var coordinate = ToCoordinate(args.Data.LatLon);
        if (_track.Count == 0 || !_track[^1].Equals2D(coordinate))
        {
            _track.Add(coordinate);
            DrawTrack();
        }

        if (FollowFlight)
            CenterOnPlayer(false);
    }

    /// <summary>
    /// Shows the track of the report's telemetry, in the order it was taken.
    /// </summary>
    public void LoadPirep(Pirep pirep)
    {
        _track.Clear();
        _track.AddRange(pirep.Acars.OrderBy(a => a.Order).Select(a => ToCoordinate(a.AcarsData.LatLon)));
        DrawTrack();
    }

    /// <summary>
    /// Shows the plan's route through its waypoints and sets <see cref="FlightPlanBoundingBox"/>.
    /// </summary>
    public void LoadFlightPlan(FlightPlan flightPlan)
    {
        _routeLayer.Clear();
        FlightPlanBoundingBox = null;
        var coordinates = flightPlan.Waypoints.Select(w => ToCoordinate(w.Location)).ToArray();
        if (coordinates.Length >= 2)
        {
            _routeLayer.Add(new GeometryFeature(new LineString(coordinates)));
            var box = new MRect(coordinates.Min(c => c.X), coordinates.Min(c => c.Y),
                coordinates.Max(c => c.X), coordinates.Max(c => c.Y));
            FlightPlanBoundingBox = box.Grow(Math.Max(box.Width, box.Height) * 0.1);
        }

        _routeLayer.AddRange(flightPlan.Waypoints.Select(w =>
            new PointFeature(ToMPoint(w.Location)) { ["label"] = w.Ident }));
        _routeLayer.DataHasChanged();
    }

    public void CenterOnPlayer(bool animate)
    {
        if (PlayerPosition != null)
            CenterOn(PlayerPosition, animate);
    }

    public void CenterOn(MPoint point, bool animate) =>
        Navigator.CenterOn(point, animate ? AnimationMilliseconds : 0);

    public void CenterOnBoundingBox(MRect box) =>
        Navigator.ZoomToBox(box, MBoxFit.Fit, AnimationMilliseconds);

    public void ClearAll()
    {
        _track.Clear();
        PlayerPosition = null;
        FlightPlanBoundingBox = null;
        foreach (var layer in new[] { _routeLayer, _trackLayer, _playerLayer })
        {
            layer.Clear();
            layer.DataHasChanged();
        }
    }

    private void DrawTrack()
    {
        _trackLayer.Clear();
        if (_track.Count >= 2)
            _trackLayer.Add(new GeometryFeature(new LineString(_track.ToArray())));
        _trackLayer.DataHasChanged();
    }
}
