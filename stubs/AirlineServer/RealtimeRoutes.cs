// Stand-in for the airline's realtime server (not the real server): users subscribe with a WebSocket on
// /api/acars/realtime (their API key names them), and POST /api/acars/messages {"to": ident, "message": text} sends a
// message from the caller to each socket of that user as {"from", "message", "created_at"}.
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace AirlineServer;

public static class RealtimeRoutes
{
    private static readonly ConcurrentDictionary<WebSocket, string> Subscribers = new();

    public static void Map(WebApplication app)
    {
        app.UseWebSockets();

        app.Map("/api/acars/realtime", async context =>
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }

            var ident = (string)((JsonObject)context.Items["user"]!)["ident"]!;
            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            Subscribers[socket] = ident;
            Console.WriteLine($"realtime: {ident} subscribed");
            var buffer = new byte[1024];
            try
            {
                while (socket.State == WebSocketState.Open)
                {
                    var result = await socket.ReceiveAsync(buffer, context.RequestAborted);
                    if (result.MessageType == WebSocketMessageType.Close)
                        await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                }
            }
            catch (Exception e) when (e is WebSocketException or OperationCanceledException)
            {
            }
            finally
            {
                Subscribers.TryRemove(socket, out _);
                Console.WriteLine($"realtime: {ident} left");
            }
        });

        app.MapPost("/api/acars/messages", async (HttpContext context, JsonObject body) =>
        {
            var to = (string?)body["to"];
            var frame = JsonSerializer.SerializeToUtf8Bytes(new JsonObject
            {
                ["from"] = ((JsonObject)context.Items["user"]!)["ident"]!.DeepClone(),
                ["message"] = body["message"]?.DeepClone(),
                ["created_at"] = DateTime.UtcNow
            });
            var sent = 0;
            foreach (var (socket, ident) in Subscribers)
            {
                if (!string.Equals(ident, to, StringComparison.OrdinalIgnoreCase)) continue;
                await socket.SendAsync(frame, WebSocketMessageType.Text, true, context.RequestAborted);
                sent++;
            }
            return sent == 0 ? Results.NotFound() : Results.Json(new JsonObject { ["sent"] = sent });
        });
    }
}
