using Acars.Models.SimObjects;

namespace Acars.Services.Interfaces;

public interface IAirportService
{
    /// <summary>
    /// The airport as the airline server knows it, or null when it knows no airport by that ICAO code.
    /// </summary>
    Task<Airport?> GetAirportFromApi(string icao);
}
