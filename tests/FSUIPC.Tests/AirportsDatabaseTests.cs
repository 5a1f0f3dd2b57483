/*
 * Tests AirportsDatabase, which turns the MakeRunways files of a folder into indexed database
 * files and loads airports from them. Open points the class-0 database at a MakeRunwaysFolder
 * fixture and its database subfolder; FsAirportTests reuses it. Load fails until
 * RebuildDatabaseAsync has written the files. After that, airports are looked up by ICAO, and a
 * newer Runways.xml marks the database out of date. Missing source files are reported as
 * FSUIPCException codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FSUIPC.Tests
{
    public class AirportsDatabaseTests
    {
        /// <summary>
        /// Collects progress text. Report locks because the per-table reports are posted and may
        /// arrive while the list is being read.
        /// </summary>
        private sealed class ProgressLog : IProgress<string>
        {
            public readonly List<string> Messages = new List<string>();
            public void Report(string value) { lock (Messages) Messages.Add(value); }
        }

        internal static AirportsDatabase Open(MakeRunwaysFolder folder)
        {
            AirportsDatabase db = FSUIPCConnection.AirportsDatabaseForClass(0);
            db.DatabaseFolder = folder.DatabasePath;
            db.MakeRunwaysFolder = folder.Path;
            return db;
        }

        [Fact]
        public async Task RebuildWritesTheDatabaseWithProgressAndLoadReadsTheAirportsBack()
        {
            using (var folder = new MakeRunwaysFolder())
            {
                AirportsDatabase db = Open(folder);
                Assert.True(db.MakeRunwaysFilesExist);
                Assert.False(db.DatabaseFilesExist);
                // Before any rebuild, Load reports FSUIPC_NO_DATABASE rather than giving an empty
                // database.
                Assert.Equal(FSUIPCError.FSUIPC_NO_DATABASE, Assert.Throws<FSUIPCException>(() => db.Load()).FSUIPCErrorCode);

                var progress = new ProgressLog();
                await db.RebuildDatabaseAsync(progress);
                await Task.Delay(200); // the per-table reports are posted

                Assert.True(db.DatabaseFilesExist);
                Assert.True(db.DatabaseUpToDate);
                // Progress is numbered by step out of five, and a final timing line begins
                // "Database Rebuild Complete".
                Assert.Contains(progress.Messages, m => m.StartsWith("[01/05] Airports/Runways: Processing ("));
                Assert.Contains("[05/05] Taxiways: Writing Index...", progress.Messages);
                Assert.StartsWith("Database Rebuild Complete (0m ", progress.Messages.Single(m => m.StartsWith("Database")));
                // One index file is expected per table, six in all.
                foreach (string table in new[] { "Airports", "Runways", "Comms", "Gates", "Helipads", "Taxiways" })
                    Assert.True(File.Exists(Path.Combine(folder.DatabasePath, table + "_index.db")), table);

                db.Load();
                Assert.True(db.IsLoaded);
                // The ICAO is matched regardless of case, so "test" finds TEST.
                FsAirport a = db.Airports["test"];
                Assert.Equal("TEST: Test Field", a.ToString());
                Assert.Equal(51.4775, a.Location.Latitude.DecimalDegrees, 6);
                Assert.Equal(-0.461941, a.Location.Longitude.DecimalDegrees, 6);
                Assert.Equal(83, a.AltitudeFeet);
                // An unknown ICAO gives null rather than an exception.
                Assert.Null(db.Airports["NONE"]);

                // a newer Runways.xml makes the database out of date
                File.SetLastWriteTime(Path.Combine(folder.Path, "Runways.xml"), DateTime.Now.AddMinutes(5));
                // CheckStatus compares again, so the later write time of Runways.xml now counts.
                db.CheckStatus();
                Assert.False(db.DatabaseUpToDate);
            }
        }

        [Fact]
        public async Task MissingMakeRunwaysFileGivesFSUIPCException()
        {
            using (var folder = new MakeRunwaysFolder())
            {
                File.Delete(Path.Combine(folder.Path, "R5.csv"));
                AirportsDatabase db = Open(folder);
                Assert.False(db.MakeRunwaysFilesExist);
                var ex = Assert.Throws<FSUIPCException>(() => db.Load());
                Assert.Equal(FSUIPCError.FSUIPC_MAKERUNWAYS_FILES_MISSING, ex.FSUIPCErrorCode);
                // The rebuild reports the same error through the returned task.
                ex = await Assert.ThrowsAsync<FSUIPCException>(() => db.RebuildDatabaseAsync());
                Assert.Equal(FSUIPCError.FSUIPC_MAKERUNWAYS_FILES_MISSING, ex.FSUIPCErrorCode);
            }
        }

        [Fact]
        public async Task VasiDetailsAfterNoneAndDuplicateRunwayWidthsAreImported()
        {
            using (var folder = new MakeRunwaysFolder())
            {
                // Adds a second runway row for TEST with width 160, which is read back below as
                // the second runway's width.
                File.AppendAllText(Path.Combine(folder.Path, "R5.csv"), "TEST,0272,51.4775,-0.4330,83,269.0,12000,0,160,0\n");
                AirportsDatabase db = Open(folder);
                await db.RebuildDatabaseAsync();
                db.Load();
                FsAirport a = db.Airports["TEST"];
                a.LoadComponents(AirportComponents.Runways);
                // The first runway has a left VASI with BiasX -60 but no right one.
                Assert.Null(a.Runways[0].LightsInfo.RightVASI);
                Assert.Equal(-60.0, a.Runways[0].LightsInfo.LeftVASI.BiasX);
                Assert.Equal(160, a.Runways[1].WidthFeet);
            }
        }
    }
}
