// Stand-in for the MessagePipe package (not served): in-process publish/subscribe of messages by type, with only the
// members the client calls. One broker per message type delivers each message to every live subscription.
using Microsoft.Extensions.DependencyInjection;

namespace MessagePipe;

public interface IPublisher<in T>
{
    void Publish(T message);
}

public interface ISubscriber<out T>
{
    IDisposable Subscribe(Action<T> handler);
}

public interface IAsyncPublisher<in T>
{
    ValueTask PublishAsync(T message, CancellationToken cancellationToken = default);
}

public interface IAsyncSubscriber<out T>
{
    IDisposable Subscribe(Func<T, CancellationToken, ValueTask> handler);
}

public enum AsyncPublishStrategy
{
    Parallel,
    Sequential
}

public enum InstanceLifetime
{
    Singleton,
    Scoped,
    Transient
}

public class MessagePipeOptions
{
    public AsyncPublishStrategy DefaultAsyncPublishStrategy { get; set; } = AsyncPublishStrategy.Parallel;
    public InstanceLifetime InstanceLifetime { get; set; } = InstanceLifetime.Singleton;
}

/// <summary>
/// The subscriptions of one message type. Synchronous subscribers are called in order; asynchronous ones all at once
/// (Parallel) or one after the other (Sequential), and PublishAsync completes when they all have.
/// </summary>
public sealed class MessageBroker<T>(MessagePipeOptions options)
    : IPublisher<T>, ISubscriber<T>, IAsyncPublisher<T>, IAsyncSubscriber<T>
{
    private readonly List<Func<T, CancellationToken, ValueTask>> _handlers = [];

    public IDisposable Subscribe(Action<T> handler) => Subscribe((message, _) =>
    {
        handler(message);
        return ValueTask.CompletedTask;
    });

    public IDisposable Subscribe(Func<T, CancellationToken, ValueTask> handler)
    {
        lock (_handlers) _handlers.Add(handler);
        return new Subscription(() => { lock (_handlers) _handlers.Remove(handler); });
    }

    public void Publish(T message)
    {
        foreach (var handler in Handlers())
            handler(message, CancellationToken.None).AsTask().GetAwaiter().GetResult();
    }

    public async ValueTask PublishAsync(T message, CancellationToken cancellationToken = default)
    {
        if (options.DefaultAsyncPublishStrategy == AsyncPublishStrategy.Parallel)
        {
            await Task.WhenAll(Handlers().Select(h => h(message, cancellationToken).AsTask()));
            return;
        }

        foreach (var handler in Handlers())
            await handler(message, cancellationToken);
    }

    private List<Func<T, CancellationToken, ValueTask>> Handlers()
    {
        lock (_handlers) return [.._handlers];
    }

    private sealed class Subscription(Action dispose) : IDisposable
    {
        private Action? _dispose = dispose;

        public void Dispose() => Interlocked.Exchange(ref _dispose, null)?.Invoke();
    }
}

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// Registers a broker per message type behind the publisher and subscriber interfaces.
    /// </summary>
    public static IServiceCollection AddMessagePipe(this IServiceCollection services, Action<MessagePipeOptions>? configure = null)
    {
        var options = new MessagePipeOptions();
        configure?.Invoke(options);
        services.AddSingleton(options);
        var lifetime = options.InstanceLifetime switch
        {
            InstanceLifetime.Scoped => ServiceLifetime.Scoped,
            InstanceLifetime.Transient => ServiceLifetime.Transient,
            _ => ServiceLifetime.Singleton
        };
        services.Add(new ServiceDescriptor(typeof(MessageBroker<>), typeof(MessageBroker<>), lifetime));
        foreach (var type in new[] { typeof(IPublisher<>), typeof(ISubscriber<>), typeof(IAsyncPublisher<>), typeof(IAsyncSubscriber<>) })
            services.Add(new ServiceDescriptor(type, typeof(BrokerOf<>), lifetime));
        return services;
    }

    // Hands out the one broker of the message type behind each of its four interfaces.
    private sealed class BrokerOf<T>(MessageBroker<T> broker)
        : IPublisher<T>, ISubscriber<T>, IAsyncPublisher<T>, IAsyncSubscriber<T>
    {
        public void Publish(T message) => broker.Publish(message);
        public IDisposable Subscribe(Action<T> handler) => broker.Subscribe(handler);
        public ValueTask PublishAsync(T message, CancellationToken cancellationToken = default) =>
            broker.PublishAsync(message, cancellationToken);
        public IDisposable Subscribe(Func<T, CancellationToken, ValueTask> handler) => broker.Subscribe(handler);
    }
}

/// <summary>
/// The service provider of the application's message brokers, kept for code that is not built by the container.
/// </summary>
public static class GlobalMessagePipe
{
    public static IServiceProvider? Provider { get; private set; }

    public static void SetProvider(IServiceProvider provider) => Provider = provider;
}
