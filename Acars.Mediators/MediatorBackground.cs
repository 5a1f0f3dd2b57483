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
    /// Completes once the request is queued, not when it runs. The response is discarded. The request runs
    /// with the queue's stopping token, not the caller's.
    /// </summary>
    public async ValueTask Send<TResponse>(IRequest<TResponse> request, CancellationToken cancellationToken = default)
    {
        await backgroundTaskQueue.QueueBackgroundWorkItemAsync(async stoppingToken =>
        {
            // Each item gets its own scope because it runs later, outside the caller's scope.
            using var scope = serviceScopeFactory.CreateScope();
            var mediator = scope.ServiceProvider.GetRequiredService<IMediator>();
            await mediator.Send(request, stoppingToken);
        });
    }

    /// <summary>
    /// The same for a request without a response.
    /// </summary>
    public ValueTask Send(IRequest request, CancellationToken cancellationToken = default) =>
        backgroundTaskQueue.QueueBackgroundWorkItemAsync(async stoppingToken =>
        {
            using var scope = serviceScopeFactory.CreateScope();
            await scope.ServiceProvider.GetRequiredService<IMediator>().Send(request, stoppingToken);
        });
}
