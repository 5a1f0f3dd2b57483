using System.Text.Json.Serialization;
using Acars.Models.Client;
using Acars.Models.Remote;

namespace Acars.ApiClient.Dto;

/// <summary>
/// The user's bids; <see cref="Flights"/> are the flights bid on.
/// </summary>
public class UserBidsDto : DataContainer<List<UserBid>>
{
    [JsonIgnore]
    public IEnumerable<Flight> Flights => Data?.Select(bid => bid.Flight) ?? [];
}
