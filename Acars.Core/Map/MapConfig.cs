using Acars.Models.Client.Enums;
using Mapsui;
using Mapsui.Styles;

namespace Acars.Map;

/// <summary>
/// The live map: its set-up, the layers drawn on it and the theme.
/// </summary>
public static class MapConfig
{
    /// <summary>
    /// The spherical mercator world, the area the map pans in.
    /// </summary>
    private static readonly MRect World = new(-20037508.34, -20037508.34, 20037508.34, 20037508.34);

    public static PlayerLayers? PlayerLayers { get; set; }
    public static RemoteMapLayers? RemoteLayers { get; set; }
    public static SceneryLayers? SceneryLayers { get; set; }

    /// <summary>
    /// Where the map is centred when there is no flight plan to show.
    /// </summary>
    public static MPoint? DefaultCenter { get; set; }

    /// <summary>
    /// A new map in spherical mercator, in the current theme, centred on <see cref="DefaultCenter"/> if set.
    /// </summary>
    public static Mapsui.Map ConfigureMap()
    {
        var map = new Mapsui.Map { CRS = "EPSG:3857" };
        map.Navigator.OverridePanBounds = World;
        MapLayerUpdateLightDarkMode(map, MapLayersBase.UserTheme);
        if (DefaultCenter != null)
            map.Navigator.CenterOn(DefaultCenter);
        return map;
    }

    /// <summary>
    /// Draws the map, if there is one yet, in the theme: its background and its layers' styles.
    /// </summary>
    public static void MapLayerUpdateLightDarkMode(Mapsui.Map? map, UserTheme theme)
    {
        MapLayersBase.UserTheme = theme;
        if (map == null)
            return;

        map.BackColor = theme == UserTheme.Dark ? new Color(38, 38, 38) : new Color(236, 240, 243);
        map.RefreshGraphics();
    }
}
