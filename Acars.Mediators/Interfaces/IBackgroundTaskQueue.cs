/*
 * Queue contract: callers enqueue async delegates that take a cancellation token, and a consumer
 * dequeues them.
 */
namespace Acars.Mediators.Interfaces;

public interface IBackgroundTaskQueue
{
    ValueTask QueueBackgroundWorkItemAsync(
        Func<CancellationToken, ValueTask> workItem);

    ValueTask<Func<CancellationToken, ValueTask>> DequeueAsync(
        CancellationToken cancellationToken);
}
