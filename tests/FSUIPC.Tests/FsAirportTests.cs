/*
 * Tests FsAirport on the TEST airport of the MakeRunways fixture. xUnit makes a new instance for
 * each test, so the constructor builds a fresh folder, rebuilds and loads the database, and
 * Dispose removes the folder again. The tests load the airport's components and set reference
 * locations from coordinates, another airport, an ICAO code or a simulator instance. They then
 * check distances, bearings, whether the player is at the airport, and bounds and taxiway
 * intersections.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace FSUIPC.Tests
{
    public class FsAirportTests : IDisposable
    {
        private readonly MakeRunwaysFolder folder = new MakeRunwaysFolder();
        private readonly FsAirport airport;

        /// <summary>
        /// Wait blocks because a constructor cannot await, so each test starts from a database
        /// built just for it.
        /// </summary>
        public FsAirportTests()
        {
            AirportsDatabase db = AirportsDatabaseTests.Open(folder);
            db.RebuildDatabaseAsync().Wait();
            db.Load();
            airport = db.Airports["TEST"];
        }

        public void Dispose() => folder.Dispose();

        /// <summary>
        /// All component flags combined, so each test loads the whole airport.
        /// </summary>
        private const AirportComponents All = AirportComponents.Runways | AirportComponents.ComFrequencies | AirportComponents.Gates | AirportComponents.Helipads | AirportComponents.Taxiways;

        [Fact]
        public void LoadComponentsReadsTheAirportsPartsFromTheDatabase()
        {
            airport.LoadComponents(All);

            // Runway ends are named by their designators, 09L and 27R.
            Assert.Equal(new[] { "09L", "27R" }, airport.Runways.Select(r => r.ToString()));
            FsRunway r09 = airport.Runways[0];
            Assert.Same(airport, r09.Airport);
            Assert.Equal(150, r09.WidthFeet);
            Assert.Equal(90.0, r09.HeadingTrue, 6);
            Assert.Equal(FsSurface.Asphalt, r09.Surface);
            Assert.Equal(FsSurface.Oil_treated, airport.Runways[1].Surface);
            // Only 09L has ILS data; 27R gives null.
            Assert.Equal("110.300", r09.ILSInfo.Frequency);
            Assert.Null(airport.Runways[1].ILSInfo);
            Assert.Equal(FsVASIType.PAPI4, r09.LightsInfo.LeftVASI.Type);
            Assert.Equal(FsLightBrightness.High, r09.LightsInfo.Edge);
            // The threshold of 09L lies 0.001 degree west of its start.
            Assert.Equal(-0.485, r09.ThresholdLocation.Longitude.DecimalDegrees, 6);
            Assert.Equal(-0.484, r09.StartLocation.Longitude.DecimalDegrees, 6);

            // Frequencies format as type, name in brackets and frequency; gates format as name and
            // type.
            Assert.Equal(new[] { "ATIS (Test ATIS): 128.075", "TOWER (Test Tower): 118.500" }, airport.COMFrequencies.Select(c => c.ToString()));
            Assert.Equal(new[] { "GATE 1 (GATE_MEDIUM)", "A2 (RAMP_GA)" }, airport.Gates.Select(g => g.ToString()));
            Assert.Equal(new[] { "BAW" }, airport.Gates[0].Airlines);
            Assert.Equal(179.0, airport.Gates[0].HeadingMagnetic, 6);
            Assert.Equal(new[] { "01", "02" }, airport.Helipads.Select(h => h.ToString()));
            Assert.Equal(new[] { false, true }, airport.Helipads.Select(h => h.Closed));
            Assert.Equal(FsHelipadType.H, airport.Helipads[1].Type);

            FsTaxiway tw = Assert.Single(airport.Taxiways);
            Assert.Equal(2, tw.Segments.Count);
            // Taxiway segments are linked both ways through Next and Previous.
            Assert.Same(tw.Segments[1], tw.Segments[0].Next);
            Assert.Same(tw.Segments[0], tw.Segments[1].Previous);
            Assert.Equal(23.0, tw.Segments[1].EndWidthMetres);

            // loading again adds nothing; RemoveComponents empties
            airport.LoadComponents(All);
            // There are two runways, not four, after the second LoadComponents.
            Assert.Equal(2, airport.Runways.Count);
            airport.RemoveComponents(AirportComponents.Gates | AirportComponents.Runways);
            Assert.Empty(airport.Gates);
            Assert.Empty(airport.Runways);
            // Helipads are kept because RemoveComponents did not name them.
            Assert.Equal(2, airport.Helipads.Count);
        }

        [Fact]
        public void SetReferenceLocationGivesDistanceBearingsAndIsPlayerAt()
        {
            airport.LoadComponents(All);
            // one nautical mile due east of the airport reference point
            FsLatLonPoint east = airport.Location.OffsetByMetres(90, 1852);
            // The 2.0 is the magnetic variation used for magnetic bearings, so 270 true becomes
            // 268.
            airport.SetReferenceLocation(east.Latitude, east.Longitude, 2.0, All);
            Assert.Equal(1.0, airport.DistanceNauticalMiles, 3);
            Assert.Equal(270.0, airport.BearingToTrue, 1);
            Assert.Equal(268.0, airport.BearingToMagnetic, 1);
            Assert.True(airport.IsPlayerAtAirport);
            // Component distances and bearings are measured from the same reference point.
            Assert.Equal(east.DistanceFromInMetres(airport.Gates[0].Location), airport.Gates[0].DistanceMetres, 3);
            Assert.Equal(east.BearingTo(airport.Runways[0].ThresholdLocation), airport.Runways[0].BearingToTrue, 6);
            // without the simulator the player is not known to be on the ground, so on nothing
            Assert.False(airport.Runways.Any(r => r.IsPlayerOnRunway) || airport.Gates.Any(g => g.IsPlayerAtGate));

            // A blank FsAirport, given a Location through reflection, serves as a reference point
            // roughly 900 to 1000 km away.
            FsAirport far = new FsAirport();
            typeof(FsAirport).GetProperty("Location").SetValue(far, new FsLatLonPoint(52.0, 13.0));
            airport.SetReferenceLocation(far, AirportComponents.Runways);
            Assert.False(airport.IsPlayerAtAirport);
            Assert.InRange(airport.DistanceKilometres, 900, 1000);

            // Using the airport's own ICAO puts the reference on its location, at distance 0.
            airport.SetReferenceLocation("TEST", AirportComponents.Runways);
            Assert.Equal(0, airport.DistanceKilometres, 6);
            Assert.True(airport.IsPlayerAtAirport);
            airport.SetReferenceLocation("NOPE", AirportComponents.Runways); // unknown ICAO: nothing changes
            Assert.True(airport.IsPlayerAtAirport);
        }

        [Fact]
        public void SetReferenceLocationReadsThePlayerOverTheGivenClassInstance()
        {
            using (new Simulator())
            {
                FSUIPCConnection.Open(1); // only class instance 1 is open; the scenario puts the player at the airport
                airport.SetReferenceLocation(1, AirportComponents.Runways);
                Assert.Equal(0, airport.DistanceKilometres, 3);
                Assert.True(airport.IsPlayerAtAirport);
            }
        }

        [Fact]
        public void IntersectionsAndBoundsUseTheLoadedComponents()
        {
            airport.LoadComponents(All);
            // Bounds are built from the loaded components, so they take in the runway threshold
            // but not a point 3 km north.
            FsLatLonQuadrilateral bounds = airport.Bounds;
            Assert.True(bounds.ContainsPoint(airport.Runways[0].ThresholdLocation));
            Assert.False(bounds.ContainsPoint(airport.Location.OffsetByMetres(0, 3000)));
            // Intersections are computed on demand; here the taxiway meets no gates.
            airport.CalculateTaxiwayIntersections();
            FsTaxiway tw = airport.Taxiways[0];
            Assert.Empty(tw.GateIntersections);
            // The two points differ by 0.001 degree of latitude, about 111 m. The first lies on
            // the taxiway and the second just north of it.
            Assert.True(tw.ContainsPoint(new FsLatLonPoint(51.4780, -0.4680)));
            Assert.False(tw.ContainsPoint(new FsLatLonPoint(51.4790, -0.4680)));
        }
    }
}
