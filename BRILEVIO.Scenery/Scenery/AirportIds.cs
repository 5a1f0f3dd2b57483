namespace BRILEVIO.Scenery.Scenery;

/// <summary>
/// The codes of an X-Plane airport: the id of its row 1 and the ICAO and FAA codes of its 1302 metadata.
/// </summary>
public class AirportIds
{
    public string Id { get; set; } = "";
    public string Icao { get; set; } = "";
    public string FaaCode { get; set; } = "";
}
