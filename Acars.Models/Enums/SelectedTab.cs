namespace Acars.Models.Enums;

/// <summary>
/// The client's pages and navigation targets; a navigation item's tag is the member's name.
/// </summary>
public enum SelectedTab
{
    Unknown,
    Dashboard,
    AcarsForm,
    FlightSearch,
    Briefing,
    LiveFlight,
    Messages,
    Summary,
    ActionButton,
    User,
    Settings,
    Bids,
    Flight,
    FlightList,
    Map,
    Leaderboard,
    Aircraft,
    FlightFileInformation,
    Loader,
    Login
}

public static class SelectedTabExtensions
{
    public static string ToStringFast(this SelectedTab tab) => tab.ToString();

    /// <summary>
    /// The tab of the name given; the metadata flag is accepted for the callers' form, the names have no other
    /// spelling.
    /// </summary>
    public static SelectedTab Parse(string name, bool ignoreCase = false, bool allowMatchingMetadataAttribute = false) =>
        Enum.Parse<SelectedTab>(name, ignoreCase);
}
