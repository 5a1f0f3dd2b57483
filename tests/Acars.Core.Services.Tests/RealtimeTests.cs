/*
 * Tests RealtimeManager subscribing a user on the airline server and receiving a message that a
 * client with another API key posts. Both waits poll with bounded retries: first posting until the
 * server accepts the message, then reading until the manager's Messages list fills.
 */
using System.Net.Http.Json;
using Acars.Managers;
using Acars.Models.Remote;
using Acars.Realtime;

namespace Acars.Core.Services.Tests;

[Collection("servers")]
public class RealtimeTests(Servers servers)
{
    [Fact]
    public async Task A_message_sent_to_the_subscribed_user_arrives_unread()
    {
        var manager = new RealtimeManager(new RealtimeClient());
        await manager.Subscribe(new User { Ident = "EXA0001" }, servers.Profile());

        using var other = new HttpClient { BaseAddress = new Uri(servers.AirlineUrl) };
        other.DefaultRequestHeaders.Add("x-api-key", "other-api-key");
        // The stand-in knows the subscriber once it has accepted the socket, a moment after the client connected.
        HttpResponseMessage? sent = null;
        // The delay grows by 50 ms each round, so the 20 tries wait up to 9.5 seconds in total.
        for (var i = 0; i < 20 && sent?.IsSuccessStatusCode != true; i++)
        {
            await Task.Delay(i * 50);
            sent = await other.PostAsJsonAsync("/api/acars/messages", new { to = "EXA0001", message = "Gate changed to A12" });
        }
        Assert.True(sent!.IsSuccessStatusCode);

        // Up to 50 polls of 100 ms give the message five seconds to arrive.
        for (var i = 0; i < 50 && manager.Messages!.Count == 0; i++)
            await Task.Delay(100);
        var message = Assert.Single(manager.Messages!);
        Assert.Equal(("EXA0002", "Gate changed to A12", true), (message.From, message.Message, message.Unread));

        await manager.Unsubscribe();
    }

    [Fact]
    public async Task A_refused_subscription_leaves_the_manager_unsubscribed()
    {
        var client = new RealtimeClient();
        var manager = new RealtimeManager(client);

        // A wrong key leaves the client disconnected and Messages empty but not null.
        await manager.Subscribe(new User { Ident = "EXA0001" }, servers.Profile("wrong-key"));

        Assert.False(client.IsConnected);
        Assert.Empty(manager.Messages!);
    }
}
