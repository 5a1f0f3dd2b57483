using System.ComponentModel;
using Acars.Models.Client;

namespace Acars.Managers.Interfaces;

/// <summary>
/// Starts, resumes, cancels and files flights; <see cref="Session"/> is the flight in progress.
/// </summary>
public interface ISessionManager : INotifyPropertyChanged
{
    Session? Session { get; }

    /// <summary>
    /// Starts the flight of the report; with <paramref name="validPirep"/> the report is the session's own, already
    /// known to the airline server.
    /// </summary>
    Task StartPirep(Pirep pirep, bool validPirep);

    /// <summary>
    /// Carries on with a report that was being flown when the client stopped.
    /// </summary>
    Task ResumePirep(Pirep pirep);

    Task FileReport(Session session);

    Task CancelSession(Session session);
}
