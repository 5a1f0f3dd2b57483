/*
 * Writes a one-airport set of MakeRunways output files into a new temporary folder and deletes
 * that folder on Dispose. Tests can point a reader at Path, or at DatabasePath inside it, without
 * touching any other data. The constructor writes every file up front, and each instance's folder
 * name carries a fresh GUID, so concurrent instances never share a folder.
 */
using System;
using System.IO;

namespace FSUIPC.Tests
{
    /// <summary>A small MakeRunways output folder (one airport, TEST) in a temporary directory</summary>
    internal sealed class MakeRunwaysFolder : IDisposable
    {
        /// <summary>
        /// "N" formats the GUID as 32 hex digits without dashes; the initializer runs once per
        /// instance, so Path is fixed for the object's life.
        /// </summary>
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mkrwy-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Only the path is formed here; nothing in this class creates the db folder.
        /// </summary>
        public string DatabasePath => System.IO.Path.Combine(Path, "db");

        public MakeRunwaysFolder()
        {
            Directory.CreateDirectory(Path);
            // The XML declares ISO-8859-1 while File.WriteAllText writes UTF-8, but every
            // character here is ASCII, so both encodings read the same bytes.
            write("Runways.xml", @"<?xml version=""1.0"" encoding=""ISO-8859-1""?>
<data>
<ICAO id=""TEST"">
<ICAOName>Test Field</ICAOName>
<Country>Testland</Country>
<State>Test State</State>
<City>Testville</City>
<File>C:\Scenery\test.bgl</File>
<SceneryName>Test Scenery</SceneryName>
<Longitude>-0.461941</Longitude>
<Latitude>51.477500</Latitude>
<Altitude>83</Altitude>
<MagVar>1.000</MagVar>
<Runway id=""09L"">
<Len>12000</Len>
<Hdg>89.000</Hdg>
<Def>Asphalt</Def>
<Lat>51.477500</Lat>
<Lon>-0.485000</Lon>
<FSStartLat>51.477510</FSStartLat>
<FSStartLon>-0.484000</FSStartLon>
<ILSFreq>110.300</ILSFreq>
<ILSHdg>89.000</ILSHdg>
<ILSid>ITST</ILSid>
<LeftVASI>PAPI4</LeftVASI>
<LeftVASIbiasX>-60.0</LeftVASIbiasX>
<RightVASI>NONE</RightVASI>
<RightVASIbiasX>0.0</RightVASIbiasX>
<EdgeLights>HIGH</EdgeLights>
<PatternAltitude>457</PatternAltitude>
</Runway>
<Runway id=""27R"">
<Len>12000</Len>
<Hdg>269.000</Hdg>
<Def>Oil-treated</Def>
<Lat>51.477500</Lat>
<Lon>-0.433000</Lon>
<FSStartLat>51.477490</FSStartLat>
<FSStartLon>-0.434000</FSStartLon>
</Runway>
</ICAO>
</data>
");
            // The two runway rows repeat the XML runways' threshold positions, altitude 83,
            // headings 89 and 269, and length 12000.
            write("R5.csv", "TEST,0091,51.4775,-0.4850,83,89.0,12000,0,150,0\nTEST,0272,51.4775,-0.4330,83,269.0,12000,0,150,0\n");
            write("F5.csv", "TEST,1,128.075,\"Test ATIS\"\nTEST,6,118.500,\"Test Tower\"\nTEST,0,121.000,\"ignored\"\n");
            write("G5.csv", "TEST,GATE,1,51.4790,-0.4600,25.0,180.0,9,BAW,\nTEST,A,2,51.4791,-0.4590,20.0,180.0,1,,\n");
            write("Helipads.csv", "TEST,51.4760,-0.4700,83,90.0,60.0,60.0,0,1\nTEST,51.4761,-0.4690,83,90.0,60.0,60.0,1,33\n");
            write("T5.csv", "TEST,A,0,51.4780,-0.4700,1,23.0,51.4780,-0.4650,1,23.0,51.4785,-0.4600,1,0\n");
        }

        private void write(string name, string text) => File.WriteAllText(System.IO.Path.Combine(Path, name), text);

        public void Dispose()
        {
            // DirectoryNotFoundException derives from IOException, so a folder that has already
            // gone, or a file still in use, is passed over instead of failing the test.
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
