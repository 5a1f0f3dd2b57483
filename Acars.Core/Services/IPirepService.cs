using Acars.Models.Client;
using Acars.Models.Remote;

namespace Acars.Services.Interfaces;

/// <summary>
/// The reports kept in the active profile's database and on the airline server.
/// </summary>
public interface IPirepService
{
    /// <summary>
    /// The newest report that is neither cancelled nor completed, or null.
    /// </summary>
    Task<Pirep?> LoadLastPirep();

    /// <summary>
    /// The report as the airline server has it, or null when it has none by that id.
    /// </summary>
    Task<RemotePirep?> GetPirepFromApi(string remoteId);

    /// <summary>
    /// Removes the report and its telemetry from the local database.
    /// </summary>
    Task Delete(Pirep pirep);
}
