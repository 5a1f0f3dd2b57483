namespace Acars.Models.SimClient.Enums;

/// <summary>
/// The switches of the aircraft that the flight's rules look at.
/// </summary>
public enum AircraftFeature
{
    BeaconLights,
    NavigationLights,
    StrobeLights,
    LandingLights,
    TaxiLights,
    LogoLights,
    WingLights
}

public static class AircraftFeatureExtensions
{
    public static AircraftFeature[] GetValues() => Enum.GetValues<AircraftFeature>();

    public static string ToStringFast(this AircraftFeature value) => value.ToString();
}
