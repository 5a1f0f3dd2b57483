namespace BRILEVIO.Scenery.Scenery;

/// <summary>
/// The kinds of apt.dat rows the X-Plane reader parses.
/// </summary>
public enum XPlaneRow
{
    LandAirport,
    Seaport,
    Helipad,
    AirportMetadata,
    Runway,
    WaterRunway,
    StartupLocation,
    Transition
}
