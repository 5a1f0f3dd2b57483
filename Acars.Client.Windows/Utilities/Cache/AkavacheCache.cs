namespace BRILEVIO.Utilities.Cache;

/// <summary>
/// The API data cache the container registers (Program.ConfigureContainers); no code asks it for anything yet, so it
/// has no members.
/// </summary>
public interface ICacheProvider;

public class AkavacheCache : ICacheProvider;
