/*
 * Keeps one WebSocket to the airline's realtime route and turns each whole text message into a
 * MessageEvent. Connect first drops any earlier socket, then builds the address, connects and
 * starts a receive loop that runs in the background, unawaited. Disconnect closes the socket and
 * cancels that loop's token; the loop then ends without logging a lost connection.
 */
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using Acars.Configuration;
using Acars.Models.Remote;
using Acars.Realtime.Events;
using Acars.Realtime.Interfaces;
using Serilog;

namespace Acars.Realtime;

/// <summary>
/// A WebSocket to the realtime route of the profile's airline server (<c>/api/acars/realtime</c>, authenticated
/// with the profile's API key); each text frame it receives is a message as JSON.
/// </summary>
public class RealtimeClient : IRealtimeClient
{
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private ClientWebSocket? _socket;
    private CancellationTokenSource? _cancel;

    public event Action<MessageEvent>? MessageReceived;

    public bool IsConnected => _socket?.State == WebSocketState.Open;

    public async Task Connect(User user, Profile profile)
    {
        await Disconnect();
        // The URL is trimmed and given exactly one trailing slash, so the relative path is
        // appended to it; a profile URL ending in "/va" gives ".../va/api/acars/realtime", where
        // without the slash "va" would be replaced.
        var uri = new UriBuilder(new Uri(new Uri(profile.Url.TrimEnd('/') + "/"), "api/acars/realtime"))
        {
            Query = "user=" + Uri.EscapeDataString(user.Ident)
        };
        // An https address becomes wss and any other scheme becomes ws.
        uri.Scheme = uri.Scheme == Uri.UriSchemeHttps ? "wss" : "ws";

        _socket = new ClientWebSocket();
        _socket.Options.SetRequestHeader("x-api-key", profile.ApiKey);
        _cancel = new CancellationTokenSource();
        await _socket.ConnectAsync(uri.Uri, _cancel.Token);
        Log.Information("Realtime: connected to {url} as {user}", uri.Uri, user.Ident);
        _ = Receive(_socket, _cancel.Token);
    }

    public async Task Disconnect()
    {
        // The field is cleared before anything is awaited, so a second call returns at once and a
        // new Connect never sees the closing socket.
        var socket = _socket;
        _socket = null;
        if (socket == null)
            return;

        try
        {
            if (socket.State == WebSocketState.Open)
                await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "unsubscribe", CancellationToken.None);
        }
        catch (WebSocketException e)
        {
            Log.Warning("Realtime: close failed, {message}", e.Message);
        }
        finally
        {
            _cancel?.Cancel();
            socket.Dispose();
        }
    }

    private async Task Receive(ClientWebSocket socket, CancellationToken token)
    {
        var buffer = new byte[4096];
        using var message = new MemoryStream();
        try
        {
            while (!token.IsCancellationRequested)
            {
                var result = await socket.ReceiveAsync(buffer, token);
                if (result.MessageType == WebSocketMessageType.Close)
                    break;

                // Frames collect in the stream until the last one; a 10,000-byte message arrives
                // as reads of 4096, 4096 and 1808 bytes.
                message.Write(buffer, 0, result.Count);
                if (!result.EndOfMessage)
                    continue;

                var json = Encoding.UTF8.GetString(message.ToArray());
                message.SetLength(0);
                // A JSON body of null yields null, and no event is raised for it.
                var received = JsonSerializer.Deserialize<MessageEvent>(json, JsonOptions);
                if (received != null)
                    MessageReceived?.Invoke(received);
            }
        }
        catch (Exception e) when (e is OperationCanceledException or WebSocketException or JsonException)
        {
            if (!token.IsCancellationRequested)
                Log.Warning("Realtime: connection lost, {message}", e.Message);
        }
    }
}
