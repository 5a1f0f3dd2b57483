namespace Acars.Domain.Rules.Interfaces;

/// <summary>
/// The airline's flight rules; the client registers the service, nothing asks it yet.
/// </summary>
public interface IRulesService;
