/*
 * Loads airports from the scenery source each subclass supplies, optionally builds bounds for each
 * airport and its runways, gates and helipads in parallel, then logs the count and elapsed time.
 */
using System.Diagnostics;
using Acars.Models.SimObjects;
using Serilog;
using BRILEVIO.Utilities.Extensions;

namespace BRILEVIO.Scenery.Sources;

public abstract class ISceneryReader
{
    protected abstract IEnumerable<Airport> ReadScenery();

    public IEnumerable<Airport> GetAllAirports(bool createBounds = true)
    {
        Stopwatch stopwatch = new();
        stopwatch.Start();
        // ToList reads the sequence once, so the parallel pass and the logged count use the same
        // airport objects.
        var airports = ReadScenery().ToList();
        // Parallel.ForEach returns only after every airport is done, so the stopwatch includes
        // bound creation.
        if (createBounds)
            Parallel.ForEach(airports, GenerateBorders);
        stopwatch.Stop();
        
        Log.Verbose("Found {Count} airports in {Time}", airports.Count, stopwatch.Elapsed.HumanReadableTime(true));
        return airports;
    }

    public static void GenerateBorders(Airport airport)
    {
        foreach (var runway in airport.Runways)
            runway.CreateBounds();

        foreach (var gate in airport.Gates)
            gate.CreateBounds();

        foreach (var helipad in airport.Helipads)
            helipad.CreateBounds();
        
        airport.CreateBounds();
    }
}
