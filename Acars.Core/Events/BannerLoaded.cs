namespace Acars.Events;

/// <summary>
/// Published when the airline's images have been saved into the active profile's assets folder.
/// </summary>
public class BannerLoaded;
