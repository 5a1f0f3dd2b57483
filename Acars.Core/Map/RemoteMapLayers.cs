using Acars.Models.Remote;
using BRILEVIO.Utilities.GeoUtils;
using Mapsui;
using Mapsui.Layers;
using Mapsui.Styles;

namespace Acars.Map;

/// <summary>
/// The other pilots' flights: a dot with the pilot's ident at each flight's last position.
/// </summary>
public class RemoteMapLayers : MapLayersBase
{
    private readonly WritableLayer _flightsLayer;

    public RemoteMapLayers(Mapsui.Map map, Navigator navigator) : base(map, navigator)
    {
        _flightsLayer = AddLayer("RemoteFlightsLayer", feature => new StyleCollection
        {
            Styles =
            {
                new SymbolStyle
                {
                    SymbolType = SymbolType.Ellipse, SymbolScale = 0.4,
                    Fill = new Brush(IsDark ? Color.Orange : Color.DarkOrange), Outline = new Pen(TextColor, 1)
                },
                Label(feature)
            }
        });
    }

    /// <summary>
    /// Shows these flights in place of those shown before.
    /// </summary>
    public void UpdateRemoteFlights(List<RemoteFlight> flights)
    {
        _flightsLayer.Clear();
        _flightsLayer.AddRange(flights.Select(flight =>
            new PointFeature(ToMPoint(new LatLonPoint(flight.Position.Latitude, flight.Position.Longitude)))
            {
                ["id"] = flight.RemoteId,
                ["label"] = flight.User.Ident
            }));
        _flightsLayer.DataHasChanged();
    }

    public void ClearAll()
    {
        _flightsLayer.Clear();
        _flightsLayer.DataHasChanged();
    }
}
