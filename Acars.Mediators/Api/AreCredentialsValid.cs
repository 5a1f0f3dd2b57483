/*
 * MediatR request with a base URL and API key, answered with a bool.
 */
using MediatR;

namespace Acars.Mediators.Api;

public record AreCredentialsValid(string url, string apiKey) : IRequest<bool>;
