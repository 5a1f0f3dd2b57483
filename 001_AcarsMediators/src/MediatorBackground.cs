using Acars.Mediators.Interfaces;
using MediatR;
using Microsoft.Extensions.DependencyInjection;

namespace Acars.Mediators;

public class MediatorBackground(
    IBackgroundTaskQueue backgroundTaskQueue,
    IServiceScopeFactory serviceScopeFactory)
    : IMediatorBackground
{
    /// <summary>
    /// Completes once the request is queued, not when it runs. The response is discarded.
    /// </summary>
    public async ValueTask Send<TResponse>(IRequest<TResponse> request, CancellationToken cancellationToken = default)
    {
        await backgroundTaskQueue.QueueBackgroundWorkItemAsync(async _ =>
        {
            // Each item gets its own scope because it runs later, outside the caller's scope.
            using var scope = serviceScopeFactory.CreateScope();
            var mediator = scope.ServiceProvider.GetRequiredService<IMediator>();
            await mediator.Send(request, cancellationToken);
        });
    }

    /// <summary>
    /// The same for a request without a response.
    /// </summary>
    public ValueTask Send(IRequest request, CancellationToken cancellationToken = default) =>
        backgroundTaskQueue.QueueBackgroundWorkItemAsync(async _ =>
        {
            using var scope = serviceScopeFactory.CreateScope();
            await scope.ServiceProvider.GetRequiredService<IMediator>().Send(request, cancellationToken);
        });
}
