/*
 * Runs a hosted background loop that takes work items from the shared queue one at a time and
 * awaits each one before taking the next.
 */
using Acars.Mediators.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Acars.Mediators.Hosted;

using Microsoft.Extensions.Logging;

public class QueuedHostedService(
    IBackgroundTaskQueue taskQueue,
    ILogger<QueuedHostedService> logger,
    IServiceScopeFactory serviceScopeFactory)
    : BackgroundService
{
    private readonly IServiceScopeFactory _serviceScopeFactory = serviceScopeFactory;

    public IBackgroundTaskQueue TaskQueue { get; } = taskQueue;

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            try
            {
                var workItem = await TaskQueue.DequeueAsync(stoppingToken);
                // Each item gets the stopping token. An exception from an item is logged and the
                // loop continues. On shutdown the cancelled dequeue throws, that exception is
                // logged too, and the loop then ends.
                await workItem(stoppingToken);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "Error occurred executing Work item.");
            }
        }
    }

    public override async Task StopAsync(CancellationToken stoppingToken)
    {
        logger.LogInformation("Queued Hosted Service is stopping.");
        await base.StopAsync(stoppingToken);
    }
}
