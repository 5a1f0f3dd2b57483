namespace Acars.Configuration;

/// <summary>
/// The application state the suspension host keeps between runs; the client keeps none of its own yet.
/// </summary>
public class AppState;
