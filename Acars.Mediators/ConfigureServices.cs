/*
 * Registers the mediator handlers, the scoped background sender, and one singleton queue of
 * capacity 100 shared by the senders and the hosted service that drains it.
 */
using Acars.Mediators.Hosted;
using Acars.Mediators.Interfaces;
using Microsoft.Extensions.DependencyInjection;

namespace Acars.Mediators;

public static class ConfigureServices
{
    public static void AddMediators(this IServiceCollection services)
    {
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblyContaining<MediatorBackground>());
        services.AddScoped<IMediatorBackground, MediatorBackground>();

        services.AddSingleton<IBackgroundTaskQueue>(_ => new BackgroundTaskQueue(100));
        services.AddHostedService<QueuedHostedService>();
    }
}
