using Acars.Models.Client;

namespace Acars.Models.Remote;

/// <summary>
/// A flight the user has bid on at the airline server.
/// </summary>
public class UserBid
{
    public Flight Flight { get; set; } = new();
}
