using Acars.Models.SimClient.Enums;
using Acars.Models.SimObjects;
using BRILEVIO.Scenery.Sources;

namespace Acars.Database.Interfaces;

public interface IAirportRepository
{
    /// <summary>
    /// The simulator whose airport database is used.
    /// </summary>
    SimType SimType { get; set; }

    void SetExcludedAirports(IEnumerable<string> icaos);

    Task ScanAndSave(ISceneryReader reader);

    Task<Airport?> GetAirport(string icao);
}
