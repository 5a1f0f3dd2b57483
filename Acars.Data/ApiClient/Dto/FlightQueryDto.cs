using Refit;

namespace Acars.ApiClient.Dto;

/// <summary>
/// A flight search, or a search among the user's bids when <see cref="GetBids"/> is set.
/// </summary>
public class FlightQueryDto
{
    [AliasAs("bids")]
    public bool GetBids { get; set; }

    [AliasAs("dep_icao")]
    public string? DepartureIcao { get; set; }

    [AliasAs("arr_icao")]
    public string? ArrivalIcao { get; set; }

    [AliasAs("page")]
    public int Page { get; set; } = 1;
}
