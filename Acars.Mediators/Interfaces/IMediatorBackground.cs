/*
 * Mirrors MediatR Send but returns a bare ValueTask, so requests that declare a response give the
 * caller none.
 */
using MediatR;

namespace Acars.Mediators.Interfaces;

public interface IMediatorBackground
{
    ValueTask Send<TResponse>(
        IRequest<TResponse> request,
        CancellationToken cancellationToken = default);

    ValueTask Send(IRequest request, CancellationToken cancellationToken = default);
}
