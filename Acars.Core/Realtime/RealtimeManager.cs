/*
 * Connects the user to a realtime client and appends each message the client raises to Messages,
 * marked unread. The synchronization context present at construction is kept, and each message is
 * posted to it so the collection only changes on that thread. With no context, the message is
 * added on whatever thread the client raises it on.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Acars.Configuration;
using Acars.Managers.Interfaces;
using Acars.Models.Remote;
using Acars.Realtime.Events;
using Acars.Realtime.Interfaces;
using Serilog;

namespace Acars.Managers;

/// <summary>
/// Subscribes the user to the realtime server and collects the messages received in <see cref="Messages"/>, on the
/// thread that made the manager (the UI thread in the client).
/// </summary>
public class RealtimeManager : IRealtimeManager
{
    private readonly IRealtimeClient _client;
    /// <summary>
    /// Captured once, when the manager is constructed: a manager built on a thread without a
    /// context gets null here.
    /// </summary>
    private readonly SynchronizationContext? _context = SynchronizationContext.Current;

    public RealtimeManager(IRealtimeClient client)
    {
        _client = client;
        _client.MessageReceived += OnMessageReceived;
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    public ObservableCollection<MessageEvent>? Messages { get; } = [];

    public async Task Subscribe(User user, Profile? profile)
    {
        // With no profile or no server address, it returns without connecting.
        if (profile == null || string.IsNullOrEmpty(profile.Url))
            return;

        try
        {
            await _client.Connect(user, profile);
        }
        catch (Exception e) when (e is System.Net.WebSockets.WebSocketException or HttpRequestException)
        {
            // Only socket and HTTP failures are logged and swallowed; any other exception reaches
            // the caller.
            Log.Warning("Realtime: could not subscribe {user}, {message}", user.Ident, e.Message);
        }
    }

    public Task Unsubscribe() => _client.Disconnect();

    private void OnMessageReceived(MessageEvent message)
    {
        message.Unread = true;
        if (_context == null)
            Messages!.Add(message);
        else
            _context.Post(_ => Messages!.Add(message), null);
    }
}
