namespace Acars.Models.SimObjects;

/// <summary>
/// The lights of a runway.
/// </summary>
public class RunwayLightsInfo
{
    public int StrobeCount { get; set; }
    public bool HasTouchdownLights { get; set; }
}
