using Acars.Configuration;
using Acars.Models.Remote;
using Acars.Realtime.Events;

namespace Acars.Realtime.Interfaces;

/// <summary>
/// The connection to the airline's realtime server, which pushes the messages sent to the user.
/// </summary>
public interface IRealtimeClient
{
    event Action<MessageEvent>? MessageReceived;

    bool IsConnected { get; }

    /// <summary>
    /// Connects to the realtime server of the profile's airline as the user.
    /// </summary>
    Task Connect(User user, Profile profile);

    Task Disconnect();
}
