/*
 * Caches airport data from MakeRunways output files in a local DataStore and loads the airport
 * list back into memory. CheckStatus finds the source folder, reading it from an FSUIPC offset
 * when it is unset. It then checks that all source and database files exist, and marks the
 * database up to date when the stored source timestamp matches that of Runways.xml to the second.
 * RebuildDatabaseAsync runs five import steps one after another, each streaming source files into
 * database files, and then writes the timestamp through addConfig. Load reads only the airports
 * table into the Airports collection, which a rebuild also uses as scratch space and then empties.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using FSUIPC;
using System.Security.Cryptography;
using System.Text;
using System.Globalization;
using System.Threading.Tasks;

namespace FSUIPC
{
    public class AirportsDatabase
    {
        #region Field Declarations
        /// <summary>
        /// The FSUIPC class instance this database works with; CheckStatus uses it to test the
        /// connection and to process the info group.
        /// </summary>
        private byte classInstance;
        /// <summary>
        /// Offset group names. The constructor appends the instance number so that several
        /// instances keep separate groups. The info group holds only exePath and is processed in
        /// CheckStatus; the player position group is registered here but is not processed anywhere
        /// in this class.
        /// </summary>
        private readonly string dbInfoGroup = "~AirportsDatabaseInfo~";
        internal readonly string dbPlayerPosGroup = "~AirportsDatabasePlayerPos~";
        
        /// <summary>
        /// The source folder. Once CheckStatus has seen it, it always ends with a backslash, and
        /// every source path is built by plain concatenation with it.
        /// </summary>
        private string makerunwaysFolder;
        /// <summary>
        /// Derived from the source folder path in CheckStatus and used unless userDatabaseFolder is
        /// set.
        /// </summary>
        private string defaultDatabaseFolder;
        private string userDatabaseFolder;

        /// <summary>
        /// Status flags, recomputed from scratch by every CheckStatus call.
        /// </summary>
        private bool makeRunwaysFilesExist;
        private bool databaseFilesExist;
        private bool databaseIsUpToDate;

        /// <summary>
        /// Must equal the length of rebuildProcessNames. rebuild_ProgressChanged prints it as the
        /// step total and indexes the names with each step's taskIndex, 0 to 4.
        /// </summary>
        private readonly int rebuildProcessesCount = 5;
        private readonly string[] rebuildProcessNames = new string[] { "Airports/Runways", "Comm Frequencies", "Helipads", "Gates", "Taxiways" };
        /// <summary>
        /// The caller's progress sink for the current rebuild; when it is null, step reports are
        /// dropped.
        /// </summary>
        private IProgress<string> rebuildProgress;
        /// <summary>
        /// Percentage step between progress reports while a source file is read: a report fires on
        /// the first line and then each time another 10% has been passed.
        /// </summary>
        private double rebuildProgressInc = 10;

        /// <summary>
        /// MakeRunways source files, all expected in MakeRunwaysFolder; all six must exist for
        /// MakeRunwaysFilesExist to be true.
        /// </summary>
        private readonly string runwaysFile = "Runways.xml";
        private readonly string commsFile = "F5.csv";
        private readonly string extraRunwaysFile = "R5.csv";
        private readonly string gatesFile = "G5.csv";
        private readonly string helipadsFile = "Helipads.csv";
        private readonly string taxiwaysFile = "T5.csv";

        /// <summary>
        /// In-memory airport list. Load fills it. During a rebuild it collects airports before they
        /// are written, and it is cleared afterwards.
        /// </summary>
        private FsAirportCollection airports;
        /// <summary>
        /// Reads and writes the database files; CheckStatus sets its folder.
        /// </summary>
        internal DataStore dataStore = new DataStore();

        /// <summary>
        /// Base names of the database files. Each table has a .db file and an _index.db file;
        /// Config has only a .db file.
        /// </summary>
        internal static readonly string AirportsDBFileName = "Airports";
        internal static readonly string RunwaysDBFileName = "Runways";
        internal static readonly string CommsDBFileName = "Comms";
        internal static readonly string GatesDBFileName = "Gates";
        internal static readonly string HelipadsDBFileName = "Helipads";
        internal static readonly string TaxiwaysDBFileName = "Taxiways";
        internal static readonly string ConfigDBFileName = "Config";

        /// <summary>
        /// FSUIPC offsets. CheckStatus reads exePath to find the source folder when none is set.
        /// </summary>
        internal Offset<string> exePath;
        internal Offset<FsLatitude> playerLat;
        internal Offset<FsLongitude> playerLon;
        internal Offset<short> playerMagVar;
        internal Offset<ushort> playerOnGround;
        internal Offset<uint> playerHeadingTrue;
        #endregion Field Declarations

        #region Constructor
        /// <summary>
        /// Contructor creates an instance of the AirportsDatabase class
        /// </summary>
        internal AirportsDatabase(byte ClassInstance)
        {
            classInstance = ClassInstance;
            airports = new FsAirportCollection();
            dbInfoGroup += ClassInstance.ToString();
            dbPlayerPosGroup += ClassInstance.ToString();

            // CheckStatus uses this 0x100-byte string as the source folder path when
            // MakeRunwaysFolder is blank.
            exePath = new Offset<string>(dbInfoGroup, 0x3E00, 0x100);
            playerLat = new Offset<FsLatitude>(dbPlayerPosGroup, 0x560, 8);
            playerLon = new Offset<FsLongitude>(dbPlayerPosGroup, 0x568, 8);
            playerMagVar = new Offset<short>(dbPlayerPosGroup, 0x2A0);
            playerOnGround = new Offset<ushort>(dbPlayerPosGroup, 0x366);
            playerHeadingTrue = new Offset<uint>(dbPlayerPosGroup, 0x580);

            // CheckStatus runs at construction. With no folder set and no open connection, every
            // flag stays false.
            CheckStatus();
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// True if the MakeRunways files can be found
        /// </summary>
        public bool MakeRunwaysFilesExist { get { return makeRunwaysFilesExist; } }
        /// <summary>
        /// True if the database files that will be read into the cache can be found
        /// </summary>
        public bool DatabaseFilesExist { get { return databaseFilesExist; } }
        /// <summary>
        /// True if the database is rebuilt from the current MakeRunways files
        /// </summary>
        public bool DatabaseUpToDate { get { return databaseIsUpToDate; } }
        /// <summary>
        /// True if the database has been cached
        /// </summary>
        public bool IsLoaded { get { return airports.Count > 0; } }
        /// <summary>
        /// Path to the MakeRunways files
        /// </summary>
        public string MakeRunwaysFolder 
        { 
            get { return makerunwaysFolder; }
            // Setting the folder rechecks status at once, and that recheck appends the trailing
            // backslash.
            set { makerunwaysFolder = value; CheckStatus(); }
        }
        /// <summary>
        /// Path to the database files
        /// </summary>
        public string DatabaseFolder 
        { 
            get 
            {
                // A user-set folder takes precedence. Otherwise the hash-derived default is used,
                // which stays null until CheckStatus has had a source folder.
                if (!string.IsNullOrWhiteSpace(userDatabaseFolder))
                    return userDatabaseFolder;

                return defaultDatabaseFolder;            
            }
            set 
            { 
                userDatabaseFolder = value;
                // The backslash is needed because file names are concatenated directly onto the
                // folder.
                if (!userDatabaseFolder.EndsWith("\\"))
                    userDatabaseFolder += "\\";

                // The recheck also points dataStore at the new folder, provided a source folder is
                // known.
                CheckStatus();
            }
        }
        /// <summary>
        /// Collection of airports
        /// </summary>
        public FsAirportCollection Airports { get { return airports; } }

        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Check the status of the database files and MakeRunways output files
        /// </summary>
        public void CheckStatus()
        {
            // All flags are reset first, so a missing folder leaves them all false.
            makeRunwaysFilesExist = false;
            databaseFilesExist = false;
            databaseIsUpToDate = false;
            
            //if the makerunways path is empty try to get it from FSUIPC
            if (string.IsNullOrWhiteSpace(makerunwaysFolder) && FSUIPCConnection.IsConnectionOpenForClass(classInstance))
            {
                // Processing the info group fetches exePath. This happens only when the folder is
                // blank and this instance's connection is open.
                FSUIPCConnection.Process(classInstance, dbInfoGroup);
                makerunwaysFolder = exePath.Value;
            }

            if (makerunwaysFolder != null)
            { 
                // Normalising here makes the hash below the same with or without a trailing
                // backslash: C:\MR and C:\MR\ map to one database folder.
                if(!makerunwaysFolder.EndsWith("\\"))
                    makerunwaysFolder += "\\";

                // Every source file must exist; &= keeps the flag false once any file is missing.
                makeRunwaysFilesExist = File.Exists(makerunwaysFolder + runwaysFile);
                makeRunwaysFilesExist &= File.Exists(makerunwaysFolder + commsFile);
                makeRunwaysFilesExist &= File.Exists(makerunwaysFolder + extraRunwaysFile);
                makeRunwaysFilesExist &= File.Exists(makerunwaysFolder + gatesFile);
                makeRunwaysFilesExist &= File.Exists(makerunwaysFolder + taxiwaysFile);
                makeRunwaysFilesExist &= File.Exists(makerunwaysFolder + helipadsFile);

                //generate a unique but repeatable folder name based on the path
                //so the database files can be linked to the makerunways folder
                byte[] hash = HashAlgorithm.Create("MD5").ComputeHash(Encoding.Unicode.GetBytes(makerunwaysFolder));
                // The 16-byte MD5 digest of the UTF-16 path is written out as 32 uppercase hex
                // digits.
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < hash.Length; i++)
                    sb.Append(hash[i].ToString("X2"));
                
                // The folder sits under the user's local application data. Any change to the
                // source path other than the trailing backslash, including a change of letter
                // case, gives a different folder.
                defaultDatabaseFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\FSUIPCClientDLL\" + sb.ToString() + @"\";
                // DatabaseFolder is used rather than defaultDatabaseFolder, so a user override
                // also decides where dataStore reads and writes.
                dataStore.DataStoreFolder = DatabaseFolder;

                // Thirteen files are required: a .db and an _index.db file for each of the six
                // tables, plus Config.db.
                databaseFilesExist = File.Exists(DatabaseFolder + AirportsDBFileName + ".db");
                databaseFilesExist &= File.Exists(DatabaseFolder + AirportsDBFileName + "_index.db");
                databaseFilesExist &= File.Exists(DatabaseFolder + GatesDBFileName + ".db");
                databaseFilesExist &= File.Exists(DatabaseFolder + GatesDBFileName + "_index.db");
                databaseFilesExist &= File.Exists(DatabaseFolder + RunwaysDBFileName + ".db");
                databaseFilesExist &= File.Exists(DatabaseFolder + RunwaysDBFileName + "_index.db");
                databaseFilesExist &= File.Exists(DatabaseFolder + HelipadsDBFileName + ".db");
                databaseFilesExist &= File.Exists(DatabaseFolder + HelipadsDBFileName + "_index.db");
                databaseFilesExist &= File.Exists(DatabaseFolder + TaxiwaysDBFileName + ".db");
                databaseFilesExist &= File.Exists(DatabaseFolder + TaxiwaysDBFileName + "_index.db");
                databaseFilesExist &= File.Exists(DatabaseFolder + CommsDBFileName + ".db");
                databaseFilesExist &= File.Exists(DatabaseFolder + CommsDBFileName + "_index.db");
                databaseFilesExist &= File.Exists(DatabaseFolder + ConfigDBFileName + ".db");
            }

            //check if our copied database files are up to date (compare source version time stamps to our copies)
            if (databaseFilesExist && makeRunwaysFilesExist)
            {
                // Reads the config that addConfig wrote at the end of the last rebuild.
                DBConfig db = dataStore.ReadConfig();
                // MakeRunwaysFolder ends with a backslash by this point, so concatenation gives a
                // proper path.
                DateTime sourceTimeStamp = File.GetLastWriteTime(MakeRunwaysFolder + runwaysFile);
                // Date, hour, minute and second are compared, so differences below one second are
                // ignored. Rewriting Runways.xml after a rebuild therefore makes DatabaseUpToDate
                // false.
                databaseIsUpToDate = (sourceTimeStamp.Date.Equals(db.SourceTimeStamp.Date) && 
                    sourceTimeStamp.Hour == db.SourceTimeStamp.Hour && 
                    sourceTimeStamp.Minute == db.SourceTimeStamp.Minute &&
                    sourceTimeStamp.Second == db.SourceTimeStamp.Second);
            }
        }

        /// <summary>
        /// Load the Airports database into memory
        /// </summary>
        public void Load()
        {
            // Load needs both file sets but not an up-to-date database, so it will load a cache
            // built from older source files.
            CheckStatus();

            if (MakeRunwaysFilesExist)
            {
                if (this.DatabaseFilesExist)
                {
                    // The cache is cleared before reading so that a second Load does not duplicate
                    // entries. Only the airports table is read here.
                    airports.Clear();

                    List<FsAirport> airportsList = new List<FsAirport>();
                    dataStore.ReadAll<FsAirport>(AirportsDBFileName, airportsList);

                    airports.AddRange(airportsList);
                }
                else
                    throw new FSUIPCException(FSUIPCError.FSUIPC_NO_DATABASE, "The internal database files cannot be found. Please Rebuild the internal database");
            }
            else
                throw new FSUIPCException(FSUIPCError.FSUIPC_MAKERUNWAYS_FILES_MISSING, "The MakeRunways output files could not be found. Please check/set the MakeRunways path");
        }

        /// <summary>
        /// Empties the cached airports collection
        /// </summary>
        public void Clear()
        {
            airports.Clear();
        }
        
        /// <summary>
        /// Rebuild the internal database using the current MakeRunways output files
        /// </summary>
        public async Task RebuildDatabaseAsync()
        {
            // Rebuilds without progress reporting; rebuild_ProgressChanged ignores reports when
            // rebuildProgress is null.
            await RebuildDatabaseAsync(null);
        }

        /// <summary>
        /// Rebuild the internal database using the current MakeRunways output files
        /// </summary>
        public async Task RebuildDatabaseAsync(IProgress<string> ProgressReport)
        {
            // Relies on the flag from the last CheckStatus and does not recheck the files.
            if (makeRunwaysFilesExist)
            {
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(DatabaseFolder);

                // Clearing matters because importRunwaysAndAirports appends every parsed airport
                // to this same collection.
                airports.Clear();
                // Open database streams are closed before the files are rewritten.
                dataStore.CloseOpenFileStreams();
                rebuildProgress = ProgressReport;

                // One Progress object per step. Progress<T> raises ProgressChanged on the
                // synchronization context that was current when it was created, so with a UI
                // context the handler runs on the UI thread while the import runs on the thread
                // pool.
                Progress<Tuple<int, string>> progFreqs = new Progress<Tuple<int, string>>();
                Progress<Tuple<int, string>> progRunways = new Progress<Tuple<int, string>>();
                Progress<Tuple<int, string>> progHeli = new Progress<Tuple<int, string>>();
                Progress<Tuple<int, string>> progGates = new Progress<Tuple<int, string>>();
                Progress<Tuple<int, string>> progTaxi = new Progress<Tuple<int, string>>();

                progFreqs.ProgressChanged += rebuild_ProgressChanged;
                progRunways.ProgressChanged += rebuild_ProgressChanged;
                progHeli.ProgressChanged += rebuild_ProgressChanged;
                progGates.ProgressChanged += rebuild_ProgressChanged;
                progTaxi.ProgressChanged += rebuild_ProgressChanged;

                Stopwatch sw = new Stopwatch();

                sw.Start();

                // Each step runs as a thread-pool task but is awaited before the next one starts,
                // so the steps never overlap. An exception from any step propagates out of this
                // method, and the later steps, addConfig included, do not run.
                await Task.Run(() =>
                {
                    importRunwaysAndAirports(0, progRunways);
                });

                await Task.Run(() =>
                {
                    importFrequencies(1, progFreqs);
                });

                await Task.Run(() =>
                {
                    importHelipads(2, progHeli);
                });

                await Task.Run(() =>
                {
                    importGates(3, progGates);
                });

                await Task.Run(() =>
                {
                    importTaxiways(4, progTaxi);
                });

                // The timestamp is written only after every import has finished, so a rebuild that
                // fails partway does not store the new source timestamp.
                await Task.Run(() =>
                {
                    addConfig();
                });

                sw.Stop();

                // Minutes and Seconds are components, not totals: 95 seconds shows as "1m 35s".
                string elapsed = sw.Elapsed.Minutes.ToString() + "m " + sw.Elapsed.Seconds.ToString() + "s";
                // Reported directly to the caller, so it carries no "[nn/05]" step prefix.
                ProgressReport?.Report("Database Rebuild Complete (" + elapsed + ")");

                //Recheck the database status after rebuilding
                this.CheckStatus();
            }
            else
                throw new FSUIPCException(FSUIPCError.FSUIPC_MAKERUNWAYS_FILES_MISSING, "The MakeRunways output files could not be found. Please check/set the MakeRunways path");

        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Formats a step report for the caller. Item1 is the step index and selects the step name;
        /// Item2 is the step's message. For example, (2, "Reading Helipads.csv...") becomes
        /// "[03/05] Helipads: Reading Helipads.csv...".
        /// </summary>
        private void rebuild_ProgressChanged(object sender, Tuple<int, string> e)
        {
            if (rebuildProgress == null)
                return;

            string progressString = "[" + (e.Item1 + 1).ToString("00") + "/" + rebuildProcessesCount.ToString("00") + "] " + rebuildProcessNames[e.Item1] + ": " + e.Item2;
            rebuildProgress.Report(progressString);
        }

        /// <summary>
        /// Import the comms frequency data
        /// </summary>
        private void importFrequencies(int taskIndex, IProgress<Tuple<int, string>> progress)
        {
            // Threshold for the next progress report; it starts at 0 so the first line always
            // reports.
            double progTriggerPercent = 0;

            progress.Report(new Tuple<int, string>(taskIndex, "Reading " + commsFile + "..."));

            FsAirportComFrequencyCollection cs = new FsAirportComFrequencyCollection();

            //read the text line by line to keep all of this in a single pass, otherwise number crunching time is excessive
            var fi = new FileInfo(MakeRunwaysFolder + commsFile);
            // Progress is measured as characters read over the file size in bytes. Line breaks are
            // not counted, so the last report can fall short of 100%.
            long totalBytes = fi.Length;
            long bytesProcessed = 0;

            // Records are handed to the write stream line by line instead of being gathered into a
            // list first.
            DataStoreWriteStream airportCommsWriteStreamer = dataStore.OpenWriteStream(AirportsDatabase.CommsDBFileName);

            using (var stream = fi.OpenRead())
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    bytesProcessed += line.Length;

                    // Lines are split on plain commas. Field 0 is the ICAO, field 1 the numeric
                    // type, field 2 the frequency kept as text, and field 3 the name with quote
                    // characters trimmed from both ends.
                    string[] vals = line.Trim().Split(',');

                    string icao = vals[0];
                    int comType = int.Parse(vals[1]);
                    string frequencyMHz = vals[2];
                    string name = vals[3].Trim('"');

                    //skip unknown comm types as we are converting to an enum
                    if (comType > 0)
                    {
                        FsAirportComFrequency fs = new FsAirportComFrequency();
                        fs.ICAO = icao;
                        fs.Name = name;
                        fs.ComType = (FsAirportComType) comType;
                        fs.Frequency = frequencyMHz;

                        airportCommsWriteStreamer.WriteRecord<FsAirportComFrequency>(fs);
                    }

                    // Example: with progTriggerPercent at 30, the first line that brings percent
                    // to 30 or more reports it, say "31%", and the next report waits for 40. At
                    // most one report is made per line, and each report raises the threshold by
                    // one step.
                    double percent = ((double)bytesProcessed / (double)totalBytes) * 100;
                    if (percent >= progTriggerPercent)
                    {
                        progress.Report(new Tuple<int, string>(taskIndex, "Processing (" + Math.Round(percent).ToString("00") + "%)..."));
                        progTriggerPercent += rebuildProgressInc;
                    }
                }
            }

            progress.Report(new Tuple<int, string>(taskIndex, "Writing Index..."));
            airportCommsWriteStreamer.Close();
            // Forces a collection so that memory from this step is reclaimed before the next step
            // starts.
            GC.Collect();
        }

        /// <summary>
        /// Import Runway and Airport data
        /// </summary>
        private void importRunwaysAndAirports(int taskIndex, IProgress<Tuple<int, string>> progress)
        {
            //first get the runway widths from the R5.csv file
            double progTriggerPercent = 0;

            progress.Report(new Tuple<int, string>(taskIndex, "Reading " + extraRunwaysFile + "..."));

            // Runway widths keyed by ICAO, then "_", then three characters of the runway field. At
            // the end of each airport, the second pass builds the same key from each runway's
            // number and designator to look its width up.
            Dictionary<string, double> csvWidths = new Dictionary<string, double>();


            var fi = new FileInfo(MakeRunwaysFolder + extraRunwaysFile);
            long totalBytes = fi.Length;
            long bytesProcessed = 0;

            using (var stream = fi.OpenRead())
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    bytesProcessed += line.Length;
                    string[] vals = line.Trim().Split(',');

                    // The key uses characters 1–3 of field 1, which must match the two-digit
                    // number plus designator digit built at </ICAO>, for example "ABCD_091" for
                    // 09L. A later line with the same key overwrites the earlier width.
                    string id = vals[0] + "_" + vals[1].Substring(1, 3);
                    // Field 8 holds the width, which is later stored in WidthFeet.
                    double width = double.Parse(vals[8], CultureInfo.InvariantCulture);

                    csvWidths[id] = width;

                    double percent = ((double)bytesProcessed / (double)totalBytes) * 100;
                    if (percent >= progTriggerPercent)
                    {
                        progress.Report(new Tuple<int, string>(taskIndex, "Processing (" + Math.Round(percent).ToString("00") + "%)..."));
                        progTriggerPercent += rebuildProgressInc;
                    }
                }
            }

            //now import the runways and airports info from Runways.xml
            progTriggerPercent = 0;
            // Parser state for Runways.xml: isICAO is true between an <ICAO> line and </ICAO>, and
            // isRunway between <Runway> and </Runway>. Coordinates, ILS, lights and pattern values
            // are gathered in these locals and copied into the objects only when the closing tag
            // is reached.
            bool isICAO = false;
            bool isRunway = false;
            FsAirport currAirport = null;
            FsRunway currRunway = null;
            List<FsRunway> runwaysList = new List<FsRunway>();

            FsLatitude currAirportLatitude = new FsLatitude();
            FsLongitude currAirportLongitude = new FsLongitude();
            FsLongitude currStartLongitude = new FsLongitude();
            FsLatitude currStartLatitude = new FsLatitude();
            FsLatitude currStartThresholdLatitude = new FsLatitude();
            FsLongitude currStartThresholdLongitude = new FsLongitude();
            FsILSInfo currILSInfo = new FsILSInfo();
            FsRunwayLightsInfo currLights = new FsRunwayLightsInfo();
            FsRunwayPatternInfo currPattern = new FsRunwayPatternInfo();

            progress.Report(new Tuple<int, string>(taskIndex, "Reading " + runwaysFile + "..."));
            
            // The second pass resets the progress counters for Runways.xml.
            fi = new FileInfo(MakeRunwaysFolder + runwaysFile);
            totalBytes = fi.Length;
            bytesProcessed = 0;

            using (var stream = fi.OpenRead())
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    bytesProcessed += line.Length;
                    // The XML is read as text one line at a time, not with an XML parser. Each
                    // trimmed non-empty line is expected to begin with a tag, and the tag is the
                    // text between "<" and the first ">". For "<Len>8000</Len>" the tag is "Len"
                    // and the value "8000".
                    string currLine = line.Trim();

                    if (currLine.Length > 0)
                    {
                        int breakTag = currLine.IndexOf('>', 0);
                        string tag = currLine.Substring(1, breakTag - 1);

                        string currID = "";

                        //get the <ICAO> or <Runway> attribute value
                        //use positional values from substrings as it is much faster than Regex
                        if (tag.StartsWith("ICAO", StringComparison.Ordinal))
                        {
                            // For <ICAO id="ABCD"> the id is the text between the first two double
                            // quotes.
                            int id = currLine.IndexOf('"', 0);
                            if (id > 0)
                            {
                                int endId = currLine.IndexOf('"', id + 1);
                                if (endId > id)
                                    currID = currLine.Substring(id + 1, endId - id - 1);
                            }
                        }
                        else if (tag.StartsWith("Runway", StringComparison.Ordinal))
                        {
                            // Fixed position: in <Runway id="27"> the id starts at index 12. Three
                            // characters are taken and a trailing quote is dropped, so 27" becomes
                            // 27, while 09L stays whole.
                            currID = currLine.Substring(12, 3).TrimEnd('"');
                        }
                        
                        // The value is the text between the first ">" and the next "<". Lines that
                        // only open a tag, such as <ICAO id="ABCD">, get an empty value.
                        int closingBrace = currLine.IndexOf('<', breakTag + 1);
                        string tagValue = "";
                        if (closingBrace > 0)
                        {
                            tagValue = currLine.Substring(breakTag + 1, closingBrace - breakTag - 1);
                        }

                        //fill in our objects as we go through the file
                        //only records <ICAO and <Runway are required - all other fields are skipped
                        if (isICAO)
                        {
                            // On </ICAO> the airport's location is set from the gathered
                            // coordinates and each runway's width is looked up in csvWidths.
                            if (currLine == "</ICAO>")
                            {
                                isICAO = false;
                                currAirport.Location = new FsLatLonPoint(currAirportLatitude, currAirportLongitude);
                                for (int i = 0; i < currAirport.Runways.Count; i++)
                                {
                                    FsRunway r = currAirport.Runways[i];
                                    // The key suffix is the two-digit number plus one digit for
                                    // the designator: none 0, left 1, right 2, centre 3, water 4.
                                    // Runway 27R at ABCD gives "ABCD_272".
                                    string nm = r.ID.Number.ToString("00");
                                    switch (r.ID.Designator)
                                    {
                                        case FSRunwayDesignator.none:
                                            nm += "0";
                                            break;
                                        case FSRunwayDesignator.left:
                                            nm += "1";
                                            break;
                                        case FSRunwayDesignator.right:
                                            nm += "2";
                                            break;
                                        case FSRunwayDesignator.centre:
                                            nm += "3";
                                            break;
                                        case FSRunwayDesignator.water:
                                            nm += "4";
                                            break;
                                    }
                                    string csvID = currAirport.ICAO + "_" + nm;

                                    // Runways without a matching width line keep their WidthFeet
                                    // unchanged.
                                    if (csvWidths.ContainsKey(csvID))
                                        r.WidthFeet = csvWidths[csvID];
                                }
                            }
                            else if (currLine.StartsWith("<Runway", StringComparison.Ordinal))
                            {
                                // A runway is created on its opening tag and added at once to both
                                // the flat runwaysList and the airport's Runways. The lines that
                                // follow fill in its properties.
                                isRunway = true;
                                currRunway = new FsRunway();
                                currRunway.ICAO = currAirport.ICAO;
                                currRunway.Airport = currAirport;
                                FsRunwayID currRunwayID = new FsRunwayID();
                                // A trailing L, R, C or W sets the designator and is removed
                                // before the number is parsed, so "09L" gives left and 9. An id
                                // that ends in a digit keeps FsRunwayID's default designator.
                                switch (currID.Last())
                                {
                                    case 'L':
                                        currRunwayID.Designator = FSRunwayDesignator.left;
                                        currID = currID.Substring(0, currID.Length - 1);
                                        break;
                                    case 'R':
                                        currRunwayID.Designator = FSRunwayDesignator.right;
                                        currID = currID.Substring(0, currID.Length - 1);
                                        break;
                                    case 'C':
                                        currRunwayID.Designator = FSRunwayDesignator.centre;
                                        currID = currID.Substring(0, currID.Length - 1);
                                        break;
                                    case 'W':
                                        currRunwayID.Designator = FSRunwayDesignator.water;
                                        currID = currID.Substring(0, currID.Length - 1);
                                        break;
                                }
                                currRunwayID.Number = byte.Parse(currID);
                                currRunway.ID = currRunwayID;
                                runwaysList.Add(currRunway);
                                currAirport.Runways.Add(currRunway);

                                // The ILS, lights and pattern holders are renewed for each runway
                                // so that values from the previous runway do not carry over.
                                currILSInfo = new FsILSInfo();
                                currLights = new FsRunwayLightsInfo();
                                currPattern = new FsRunwayPatternInfo();
                            }
                            else if (isRunway)
                            {
                                if (currLine == "</Runway>")
                                {
                                    isRunway = false;
                                    currRunway.LightsInfo = currLights;
                                    // ILS data is attached only when a frequency was read.
                                    if(!string.IsNullOrWhiteSpace(currILSInfo.Frequency))
                                        currRunway.ILSInfo = currILSInfo;
                                    // The start position comes from FSStartLat/FSStartLon and the
                                    // threshold position from Lat/Lon.
                                    currRunway.StartLocation = new FsLatLonPoint(currStartLatitude, currStartLongitude);
                                    currRunway.ThresholdLocation = new FsLatLonPoint(currStartThresholdLatitude, currStartThresholdLongitude);
                                    currRunway.PatternInfo = currPattern;
                                }
                                else
                                {
                                    switch (tag)
                                    {
                                        case "Len":
                                            currRunway.LengthFeet = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "Hdg":
                                            currRunway.HeadingMagnetic = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "Def":
                                            string surface = tagValue;
                                            // Enum names cannot contain "-", so "Oil-treated" is
                                            // mapped to the Oil_treated member before parsing. Any
                                            // name that does not parse gives Unknown.
                                            if (surface == "Oil-treated")
                                                surface = "Oil_treated";
                                            if (Enum.TryParse<FsSurface>(surface, out FsSurface defResult))
                                                currRunway.Surface = defResult;
                                            else
                                                currRunway.Surface = FsSurface.Unknown;
                                            break;

                                        case "ILSFreq":
                                            if (tagValue.Length > 0)
                                                currILSInfo.Frequency = tagValue;
                                            break;
                                        case "ILSHdg":
                                            if (tagValue.Length > 0)
                                                currILSInfo.Heading = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "ILSid":
                                            currILSInfo.ID = tagValue;
                                            break;
                                        case "ILSslope":
                                            if (tagValue.Length > 0)
                                                currILSInfo.Slope = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "ILSname":
                                            currILSInfo.Name = tagValue;
                                            break;
                                        case "Lat":
                                            currStartThresholdLatitude = new FsLatitude(double.Parse(tagValue, CultureInfo.InvariantCulture));
                                            break;
                                        case "Lon":
                                            currStartThresholdLongitude = new FsLongitude(double.Parse(tagValue, CultureInfo.InvariantCulture));
                                            break;
                                        case "FSStartLat":
                                            currStartLatitude = new FsLatitude(double.Parse(tagValue, CultureInfo.InvariantCulture));
                                            break;
                                        case "FSStartLon":
                                            currStartLongitude = new FsLongitude(double.Parse(tagValue, CultureInfo.InvariantCulture));
                                            break;
                                        case "ClosedLanding":
                                            // These flags are true only for the exact text TRUE.
                                            currRunway.ClosedForLanding = tagValue == "TRUE";
                                            break;
                                        case "ClosedTakeoff":
                                            currRunway.ClosedForTakeoff = tagValue == "TRUE";
                                            break;
                                        case "ApproachLights":
                                            // Approach light names that do not parse become NONE.
                                            if (Enum.TryParse<FsApproachLights>(tagValue, out FsApproachLights apResult))
                                                currLights.Approach = apResult;
                                            else
                                                currLights.Approach = FsApproachLights.NONE;
                                            break;
                                        case "EdgeLights":
                                            currLights.Edge = getLightBrightnes(tagValue);
                                            break;
                                        case "CenterLights":
                                            currLights.Centre = getLightBrightnes(tagValue);
                                            break;
                                        case "CenterRed":
                                            currLights.CentreRed = tagValue == "TRUE";
                                            break;
                                        case "EndLights":
                                            currLights.HasEndLights = tagValue == "TRUE";
                                            break;
                                        case "REIL":
                                            currLights.HasREIL = tagValue == "TRUE";
                                            break;
                                        case "Touchdown":
                                            currLights.HasTouchdownLights = tagValue == "TRUE";
                                            break;
                                        case "Strobes":
                                            currLights.StrobeCount = int.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "LeftVASI":
                                            // A VASI object is created only when the value is not
                                            // NONE. "APAP/PANELS" is renamed because "/" cannot
                                            // appear in an enum name, and any unparsed type
                                            // becomes Unknown.
                                            if (tagValue != "NONE")
                                            {
                                                currLights.LeftVASI = new FsVASILightInfo();
                                                string vasiResult = tagValue;
                                                if (vasiResult == "APAP/PANELS")
                                                    vasiResult = "APAP_PANELS";
                                                if (Enum.TryParse<FsVASIType>(vasiResult, out FsVASIType resultType))
                                                    currLights.LeftVASI.Type = resultType;
                                                else
                                                    currLights.LeftVASI.Type = FsVASIType.Unknown;
                                            }
                                            break;
                                        case "RightVASI":
                                            if (tagValue != "NONE")
                                            {
                                                currLights.RightVASI = new FsVASILightInfo();
                                                string vasiResult = tagValue;
                                                if (vasiResult == "APAP/PANELS")
                                                    vasiResult = "APAP_PANELS";
                                                if (Enum.TryParse<FsVASIType>(vasiResult, out FsVASIType resultType))
                                                    currLights.RightVASI.Type = resultType;
                                                else
                                                    currLights.RightVASI.Type = FsVASIType.Unknown;
                                            }
                                            break;
                                        case "ThresholdOffset":
                                            currRunway.ThresholdOffsetFeet = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "PatternTakeOff":
                                            // Any value other than exactly "Left" gives Right.
                                            currPattern.DirectionTakeoff = tagValue == "Left" ? FsPatternDirection.Left : FsPatternDirection.Right;
                                            break;
                                        case "PatternLanding":
                                            currPattern.DirectionLanding = tagValue == "Left" ? FsPatternDirection.Left : FsPatternDirection.Right;
                                            break;
                                        case "PatternAltitude":
                                            currPattern.AltitudeMetres = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "LeftVASIbiasX":
                                            // The ?. assignment applies the value only when a
                                            // LeftVASI object exists, so these tags take effect
                                            // only if a non-NONE LeftVASI line came earlier for
                                            // the same runway; the RightVASI tags below follow the
                                            // same rule.
                                            currLights.LeftVASI?.BiasX = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "LeftVASIbiasZ":
                                            currLights.LeftVASI?.BiasZ = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "LeftVASIspacing":
                                            currLights.LeftVASI?.Spacing = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "LeftVASIpitch":
                                            currLights.LeftVASI?.Pitch = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "RightVASIbiasX":
                                            currLights.RightVASI?.BiasX = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "RightVASIbiasZ":
                                            currLights.RightVASI?.BiasZ = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "RightVASIspacing":
                                            currLights.RightVASI?.Spacing = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        case "RightVASIpitch":
                                            currLights.RightVASI?.Pitch = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            else
                                switch (tag)
                                {
                                    // Lines inside an airport but outside a runway set airport
                                    // fields. Latitude and Longitude are held until </ICAO>.
                                    case "ICAOName":
                                        currAirport.Name = tagValue;
                                        break;
                                    case "Country":
                                        currAirport.Country = tagValue;
                                        break;
                                    case "State":
                                        currAirport.State = tagValue;
                                        break;
                                    case "City":
                                        currAirport.City = tagValue;
                                        break;
                                    case "File":
                                        currAirport.SceneryFilePath = tagValue;
                                        break;
                                    case "SceneryName":
                                        currAirport.SceneryName = tagValue;
                                        break;
                                    case "Longitude":
                                        currAirportLongitude = new FsLongitude(double.Parse(tagValue, CultureInfo.InvariantCulture));
                                        break;
                                    case "Latitude":
                                        currAirportLatitude = new FsLatitude(double.Parse(tagValue, CultureInfo.InvariantCulture));
                                        break;
                                    case "Altitude":
                                        currAirport.AltitudeFeet = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                        break;
                                    case "MagVar":
                                        currAirport.MagVar = double.Parse(tagValue, CultureInfo.InvariantCulture);
                                        break;
                                    default:
                                        break;
                                }
                        }
                        else if (currLine.StartsWith("<ICAO", StringComparison.Ordinal))
                        {
                            // An airport is created on its opening tag and added to the airports
                            // collection immediately, with the quoted id as its ICAO.
                            isICAO = true;
                            currAirport = new FsAirport();
                            currAirport.ICAO = currID;
                            airports.Add(currAirport);
                        }
                    }

                    // Uses the same 10% progress scheme as importFrequencies, counting every line,
                    // including the skipped ones.
                    double percent = ((double)bytesProcessed / (double)totalBytes) * 100;
                    if (percent >= progTriggerPercent)
                    {
                        progress.Report(new Tuple<int, string>(taskIndex, "Processing (" + Math.Round(percent).ToString("00") + "%)..."));
                        progTriggerPercent += rebuildProgressInc;
                    }
                }
            }

            progress.Report(new Tuple<int, string>(taskIndex, "Writing Airports to Database..."));
            // Airports and runways are each written as one whole list. The airports collection is
            // cleared afterwards, so IsLoaded stays false after a rebuild until Load is called.
            dataStore.WriteList<FsAirport>(AirportsDBFileName, airports);
            airports.Clear();
            GC.Collect();

            progress.Report(new Tuple<int, string>(taskIndex, "Writing Runways to Database..."));
            dataStore.WriteList<FsRunway>(RunwaysDBFileName, runwaysList);
            runwaysList.Clear();
            GC.Collect();
        }

        /// <summary>
        /// Import Helipad data
        /// </summary>
        private void importHelipads(int taskIndex, IProgress<Tuple<int, string>> progress)
        {
            double progTriggerPercent = 0;

            progress.Report(new Tuple<int, string>(taskIndex, "Reading " + helipadsFile + "..."));

            FsHelipadsCollection hcol = new FsHelipadsCollection();

            //text file is already sorted by ICAO code 
            //can generate a unique ID per ICAO as we go through importing the records
            //read the text line by line to keep all of this in a single pass, otherwise number crunching time is excessive

            int idx = 0;
            // Compared with the first line's ICAO; unless that code is XXXX, the counter is reset
            // on the first line.
            string lastICAO = "XXXX";

            var fi = new FileInfo(MakeRunwaysFolder + helipadsFile);
            long totalBytes = fi.Length;
            long bytesProcessed = 0;

            DataStoreWriteStream helipadsWriteStreamer = dataStore.OpenWriteStream(AirportsDatabase.HelipadsDBFileName);

            using (var stream = fi.OpenRead())
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    bytesProcessed += line.Length;

                    string[] vals = line.Trim().Split(',');

                    FsHelipad fs = new FsHelipad();

                    string icao = vals[0];
                    fs.ICAO = icao;

                    // IDs count up within each ICAO, so rows ABCD, ABCD, EFGH get "01", "02",
                    // "01". This relies on the file being grouped by ICAO: a code that appears
                    // again later restarts at "01".
                    if (icao != lastICAO)
                    {
                        lastICAO = icao;
                        idx = 0;
                    }

                    idx++;
                    fs.ID = idx.ToString("00");

                    // Fields 1–7 are latitude, longitude, altitude in feet, true heading, length
                    // and width in feet, and a surface code cast straight to FsSurface.
                    FsLatitude lat = new FsLatitude(double.Parse(vals[1], CultureInfo.InvariantCulture));
                    FsLongitude lon = new FsLongitude(double.Parse(vals[2], CultureInfo.InvariantCulture));
                    fs.Location = new FsLatLonPoint(lat, lon);
                    fs.AltitudeFeet = double.Parse(vals[3], CultureInfo.InvariantCulture);
                    fs.HeadingTrue = double.Parse(vals[4], CultureInfo.InvariantCulture);
                    fs.LengthFeet = double.Parse(vals[5], CultureInfo.InvariantCulture);
                    fs.WidthFeet = double.Parse(vals[6], CultureInfo.InvariantCulture);
                    fs.Surface = (FSUIPC.FsSurface)int.Parse(vals[7], CultureInfo.InvariantCulture);

                    // Field 8 packs flags: the low four bits give the helipad type and bit 0x20
                    // marks the helipad closed. For 0x21 the type is 1 and Closed is true.
                    int typeFlags = int.Parse(vals[8], CultureInfo.InvariantCulture);
                    fs.Type = (FSUIPC.FsHelipadType)(typeFlags & 0x0F);
                    fs.Closed = (typeFlags & 0x20) == 0x20;

                    helipadsWriteStreamer.WriteRecord<FsHelipad>(fs);

                    double percent = ((double)bytesProcessed / (double)totalBytes) * 100;
                    if (percent >= progTriggerPercent)
                    {
                        progress.Report(new Tuple<int, string>(taskIndex, "Processing (" + Math.Round(percent).ToString("00") + "%)..."));
                        progTriggerPercent += rebuildProgressInc;
                    }
                }
            }

            progress.Report(new Tuple<int, string>(taskIndex, "Writing Index..."));
            helipadsWriteStreamer.Close();
        }

        /// <summary>
        /// Import Gates data
        /// </summary>
        private void importGates(int taskIndex, IProgress<Tuple<int, string>> progress)
        {
            double progTriggerPercent = 0;

            progress.Report(new Tuple<int, string>(taskIndex, "Reading " + gatesFile + "..."));

            FsGatesCollection gcol = new FsGatesCollection();
            double minRadius = double.MaxValue;

            var fi = new FileInfo(MakeRunwaysFolder + gatesFile);
            long totalBytes = fi.Length;
            long bytesProcessed = 0;

            DataStoreWriteStream gatesWriteStreamer = dataStore.OpenWriteStream(AirportsDatabase.GatesDBFileName);

            using (var stream = fi.OpenRead())
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    bytesProcessed += line.Length;

                    // Lines are split without trimming, so trailing commas leave empty fields,
                    // which the airline loop skips.
                    string[] vals = line.Split(',');

                    FsGate fs = new FsGate();

                    string icao = vals[0];
                    fs.ICAO = icao;
                    // The ID joins name and number, with a space only when the name is longer than
                    // one character: "A" and "12" give "A12", "GATE" and "5" give "GATE 5", and an
                    // empty name gives just "12".
                    fs.ID = (vals[1].Length > 0 ? vals[1] + (vals[1].Length > 1 ? " " : "") : "") + vals[2];
                    fs.Name = vals[1];
                    fs.Number = vals[2];

                    // Fields 3–7 are latitude, longitude, radius in metres, true heading, and a
                    // gate type code cast to FsGateType.
                    FsLatitude lat = new FsLatitude(double.Parse(vals[3], CultureInfo.InvariantCulture));
                    FsLongitude lon = new FsLongitude(double.Parse(vals[4], CultureInfo.InvariantCulture));
                    fs.Location = new FsLatLonPoint(lat, lon);

                    fs.RadiusMetres = double.Parse(vals[5], CultureInfo.InvariantCulture);
                    if (fs.RadiusMetres < minRadius) minRadius = fs.RadiusMetres;
                    fs.HeadingTrue = double.Parse(vals[6], CultureInfo.InvariantCulture);
                    fs.Type = (FsGateType)int.Parse(vals[7], CultureInfo.InvariantCulture);

                    fs.Airlines = new List<string>();
                    // Every field from index 8 onward is an airline code; blank ones are skipped.
                    for (int i = 8; i < vals.Length; i++)
                    {
                        if (!string.IsNullOrWhiteSpace(vals[i]))
                        {
                            fs.Airlines.Add(vals[i]);
                        }
                    }

                    gatesWriteStreamer.WriteRecord<FsGate>(fs);

                    double percent = ((double)bytesProcessed / (double)totalBytes) * 100;
                    if (percent >= progTriggerPercent)
                    {
                        progress.Report(new Tuple<int, string>(taskIndex, "Processing (" + Math.Round(percent).ToString("00") + "%)..."));
                        progTriggerPercent += rebuildProgressInc;
                    }
                }
            }

            progress.Report(new Tuple<int, string>(taskIndex, "Writing Index..."));
            gatesWriteStreamer.Close();
        }

        /// <summary>
        /// Import Taxiway data
        /// </summary>
        private void importTaxiways(int taskIndex, IProgress<Tuple<int, string>> progress)
        {
            double progTriggerPercent = 0;

            progress.Report(new Tuple<int, string>(taskIndex, "Reading " + taxiwaysFile + "..."));

            FsTaxiwayCollection taxiways = new FsTaxiwayCollection();

            var fi = new FileInfo(MakeRunwaysFolder + taxiwaysFile);
            long totalBytes = fi.Length;
            long bytesProcessed = 0;

            DataStoreWriteStream taxiwaysWriteStreamer = dataStore.OpenWriteStream(AirportsDatabase.TaxiwaysDBFileName);

            using (var stream = fi.OpenRead())
            using (var reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    bytesProcessed += line.Length;

                    // Field 0 is the ICAO, field 1 the name and field 2 is not read here. From
                    // field 3 comes a run of points of four values each: latitude, longitude, type
                    // and width.
                    string[] vals = line.Trim().Split(',');

                    FsTaxiway fs = new FsTaxiway();

                    string icao = vals[0];
                    fs.Name = vals[1];
                    fs.ICAO = icao;

                    // idx moves four fields per segment, so each segment's end point is the next
                    // segment's start point.
                    int idx = 3;
                    bool isLast = false;
                    List<FsTaxiwaySegment> segments = new List<FsTaxiwaySegment>();
                    fs.MinimumWidthMetres = double.MaxValue;
                    fs.MaximumWidthMetres = double.MinValue;

                    // Trace for points P1, P2 and P3 in fields 3–14. Segment 1 reads start P1
                    // (fields 3, 4), type 5, width 6, end P2 (7, 8) and end width from field 10.
                    // Segment 2 reads start P2, type 9, width 10, end P3 (11, 12) and end width
                    // from field 14. A zero end width marks the last segment and is replaced by
                    // that segment's start width. Every line must contain such a zero; otherwise
                    // idx runs past the fields and parsing throws.
                    while (isLast == false)
                    {
                        FsTaxiwaySegment seg = new FsTaxiwaySegment();
                        FsLatitude lat = new FsLatitude(double.Parse(vals[idx], CultureInfo.InvariantCulture));
                        FsLongitude lon = new FsLongitude(double.Parse(vals[idx + 1], CultureInfo.InvariantCulture));
                        seg.StartPoint = new FsLatLonPoint(lat, lon);
                        seg.Type = (FsTaxiwaySegmentType)int.Parse(vals[idx + 2], CultureInfo.InvariantCulture);
                        seg.StartWidthMetres = double.Parse(vals[idx + 3], CultureInfo.InvariantCulture);
                        // Minimum and maximum widths come from start widths only. Both start at
                        // the opposite extreme so that the first segment sets them.
                        if (seg.StartWidthMetres > fs.MaximumWidthMetres) fs.MaximumWidthMetres = seg.StartWidthMetres;
                        if (seg.StartWidthMetres < fs.MinimumWidthMetres) fs.MinimumWidthMetres = seg.StartWidthMetres;

                        lat = new FsLatitude(double.Parse(vals[idx + 4], CultureInfo.InvariantCulture));
                        lon = new FsLongitude(double.Parse(vals[idx + 5], CultureInfo.InvariantCulture));
                        seg.EndPoint = new FsLatLonPoint(lat, lon);
                        seg.EndWidthMetres = double.Parse(vals[idx + 7], CultureInfo.InvariantCulture);
                        if (seg.EndWidthMetres == 0)
                        {
                            seg.EndWidthMetres = seg.StartWidthMetres;
                            isLast = true;
                        }

                        segments.Add(seg);
                        idx += 4;
                    }

                    fs.Segments = segments;
                    // The taxiway's ends are the first segment's start point and the last
                    // segment's end point.
                    fs.StartPoint = segments[0].StartPoint;
                    fs.EndPoint = segments[segments.Count - 1].EndPoint;

                    taxiwaysWriteStreamer.WriteRecord<FsTaxiway>(fs);

                    double percent = ((double)bytesProcessed / (double)totalBytes) * 100;
                    if (percent >= progTriggerPercent)
                    {
                        progress.Report(new Tuple<int, string>(taskIndex, "Processing (" + Math.Round(percent).ToString("00") + "%)..."));
                        progTriggerPercent += rebuildProgressInc;
                    }
                }
            }

            progress.Report(new Tuple<int, string>(taskIndex, "Writing Index..."));
            taxiwaysWriteStreamer.Close();

            taxiways.Clear();
            GC.Collect();
        }

        /// <summary>
        /// Add the database information file
        /// </summary>
        private void addConfig()
        {
            // Stores the last write time of Runways.xml, which CheckStatus compares against. It
            // runs after every import, so it marks a finished rebuild.
            DBConfig db = new DBConfig();
            db.SourceTimeStamp = File.GetLastWriteTime(MakeRunwaysFolder + runwaysFile);
            dataStore.WriteConfig(db);
        }
        
        /// <summary>
        /// Maps the exact uppercase texts HIGH, MEDIUM and LOW to brightness levels; anything else,
        /// including lowercase or empty text, gives None.
        /// </summary>
        private FsLightBrightness getLightBrightnes(string innerText)
        {
            switch (innerText)
            {
                case "HIGH":
                    return FsLightBrightness.High;
                case "MEDIUM":
                    return FsLightBrightness.Medium;
                case "LOW":
                    return FsLightBrightness.Low;
                default:
                    return FsLightBrightness.None;
            }
        }
        #endregion Private Methods
    }
}
