using Mediator;

namespace Acars.Mediators.Interfaces;

public interface IMediatorBackground
{
    ValueTask Send<TResponse>(
        IRequest<TResponse> request,
        CancellationToken cancellationToken = default);
}
