/*
 * Checks that AirportRepository.ScanAndSave stores what an ISceneryReader yields, minus the
 * excluded ICAO codes, and that reads are scoped to the repository's SimType. Each test airport
 * gets one 4000 by 60 m runway at the airport's own location.
 */
using Acars.Database.Repositories;
using Acars.Models.SimClient.Enums;
using Acars.Models.SimObjects;
using BRILEVIO.Scenery.Sources;
using UnitsNet;

namespace Acars.Mediators.Tests;

[Collection("client")]
public class AirportRepositoryTests
{
    [Fact]
    public async Task ScanAndSave_stores_the_scanned_airports_but_the_excluded_ones_per_simulator()
    {
        var repository = new AirportRepository { SimType = SimType.XPlane };
        // The exclusion is given in lower case yet blocks "EDDM", and "eddf" finds "EDDF", so ICAO
        // matching ignores case.
        repository.SetExcludedAirports(["eddm"]);

        await repository.ScanAndSave(new Scenery(Airport("EDDF", 50.03, 8.57), Airport("EDDM", 48.35, 11.78)));

        var airport = await repository.GetAirport("eddf");
        Assert.Equal((50.03, 8.57), (airport!.Location.Latitude, airport.Location.Longitude));
        Assert.Equal(4000, airport.Runways.Single().Length.Meters, 6);
        Assert.Equal(4, airport.Runways.Single().Bounds.Count);
        Assert.Null(await repository.GetAirport("EDDM"));

        // Switching SimType on the same repository reads another simulator's data, where EDDF was
        // never stored.
        repository.SimType = SimType.Prepar3d;
        Assert.Null(await repository.GetAirport("EDDF"));
    }

    private static Airport Airport(string icao, double lat, double lon)
    {
        var airport = new Airport { ICAO = icao };
        airport.SetLocation(lat, lon);
        var runway = new Runway { ICAO = icao, Length = Length.FromMeters(4000), Width = Length.FromMeters(60) };
        runway.SetLocation(lat, lon);
        airport.Runways.Add(runway);
        return airport;
    }

    private sealed class Scenery(params Airport[] airports) : ISceneryReader
    {
        protected override IEnumerable<Airport> ReadScenery() => airports;
    }
}
