using Acars.Models.SimObjects;

namespace Acars.Database.Entities;

/// <summary>
/// An airport scanned from a simulator's scenery, stored by its ICAO code.
/// </summary>
public class SceneryAirport
{
    public string Icao { get; set; } = "";
    public Airport Airport { get; set; } = new();
}
