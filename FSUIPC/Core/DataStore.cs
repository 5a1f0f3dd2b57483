/*
 * Stores lists of ICAO-keyed records as protobuf tables and reads them back either whole or one
 * ICAO at a time. Writing goes through OpenWriteStream, which first drops any cached read stream
 * and index for the table. WriteRecord then appends length-prefixed records and tracks runs of
 * equal ICAO, and Close writes those runs as the index file. ReadAll scans a table from start to
 * end. ReadSelection loads the index once, keeps the data file open, and seeks straight to each
 * run of the requested ICAO.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ProtoBuf;

namespace FSUIPC
{
    /// <summary>
    /// The airports database files: each table is &lt;name&gt;.db (length-prefixed protobuf records, grouped by ICAO)
    /// with &lt;name&gt;_index.db (where each ICAO's records start and how many there are); Config.db holds the DBConfig.
    /// </summary>
    internal class DataStore
    {
        /// <summary>
        /// Guards readStreams and indexes, which ReadSelection fills lazily and
        /// CloseOpenFileStreams and OpenWriteStream empty. ReadAll, ReadConfig and WriteConfig open
        /// their own streams and do not take it.
        /// </summary>
        private readonly object lockObject = new object();
        private readonly Dictionary<string, FileStream> readStreams = new Dictionary<string, FileStream>();
        /// <summary>
        /// Maps each table to an ICAO-to-entries map (case-insensitive). One ICAO has several
        /// entries when its records were not written contiguously.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, List<DataStoreIndexEntry>>> indexes = new Dictionary<string, Dictionary<string, List<DataStoreIndexEntry>>>();
        private string folder;

        public string DataStoreFolder
        {
            get { return folder; }
            // Only a real change closes the cached streams and indexes, since they belong to files
            // in the old folder.
            set { if (value != folder) { CloseOpenFileStreams(); folder = value; } }
        }

        /// <summary>
        /// The folder is prepended as is, so it must end with a path separator: folder "data/" and
        /// table "X" give "data/X.db".
        /// </summary>
        internal string PathOf(string db) => folder + db + ".db";
        internal string IndexPathOf(string db) => folder + db + "_index.db";

        /// <summary>Releases the cached read streams and indexes (before a rebuild or a change of folder)</summary>
        public void CloseOpenFileStreams()
        {
            lock (lockObject)
            {
                foreach (FileStream fs in readStreams.Values)
                    fs.Dispose();
                readStreams.Clear();
                indexes.Clear();
            }
        }

        public DataStoreWriteStream OpenWriteStream(string db)
        {
            lock (lockObject)
            {
                // File.OpenRead shares the file for reading only, so a cached read handle would
                // make File.Create fail. The index is dropped too, so the next ReadSelection
                // reloads the rewritten one.
                if (readStreams.TryGetValue(db, out FileStream open))
                {
                    open.Dispose();
                    readStreams.Remove(db);
                }
                indexes.Remove(db);
            }
            return new DataStoreWriteStream(PathOf(db), IndexPathOf(db));
        }

        public void WriteList<T>(string db, List<T> items) where T : IDataStoreObject
        {
            DataStoreWriteStream stream = OpenWriteStream(db);
            foreach (T item in items)
                stream.WriteRecord(item);
            stream.Close();
        }

        public void ReadAll<T>(string db, List<T> into) where T : IDataStoreObject
        {
            using (FileStream fs = File.OpenRead(PathOf(db)))
            {
                T record;
                // Reads records one after another until the end of the file or until the
                // deserializer returns null. They must have the Base128 prefix and field number 1
                // that WriteRecord uses.
                while (fs.Position < fs.Length && (record = Serializer.DeserializeWithLengthPrefix<T>(fs, PrefixStyle.Base128, 1)) != null)
                    into.Add(record);
            }
        }

        /// <summary>Adds the records of one ICAO to the list, using the index</summary>
        public void ReadSelection<T>(string db, List<T> into, string icao) where T : IDataStoreObject
        {
            lock (lockObject)
            {
                // The index file is loaded once per table and kept until CloseOpenFileStreams or
                // OpenWriteStream drops it. This happens even when icao is null.
                if (!indexes.TryGetValue(db, out var index))
                {
                    index = new Dictionary<string, List<DataStoreIndexEntry>>(StringComparer.OrdinalIgnoreCase);
                    using (FileStream fs = File.OpenRead(IndexPathOf(db)))
                        foreach (DataStoreIndexEntry e in Serializer.Deserialize<List<DataStoreIndexEntry>>(fs))
                        {
                            if (!index.TryGetValue(e.ICAO, out var entries))
                                index.Add(e.ICAO, entries = new List<DataStoreIndexEntry>());
                            entries.Add(e);
                        }
                    indexes[db] = index;
                }
                // A null or unknown ICAO adds nothing to the list.
                if (icao == null || !index.TryGetValue(icao, out var found))
                    return;
                // The data stream stays cached in readStreams for later calls. Each entry seeks to
                // its Position and reads Count consecutive records.
                if (!readStreams.TryGetValue(db, out FileStream data))
                    readStreams[db] = data = File.OpenRead(PathOf(db));
                foreach (DataStoreIndexEntry e in found)
                {
                    data.Position = e.Position;
                    for (int i = 0; i < e.Count; i++)
                        into.Add(Serializer.DeserializeWithLengthPrefix<T>(data, PrefixStyle.Base128, 1));
                }
            }
        }

        public DBConfig ReadConfig()
        {
            using (FileStream fs = File.OpenRead(PathOf(AirportsDatabase.ConfigDBFileName)))
                return Serializer.Deserialize<DBConfig>(fs);
        }

        public void WriteConfig(DBConfig config)
        {
            using (FileStream fs = File.Create(PathOf(AirportsDatabase.ConfigDBFileName)))
                Serializer.Serialize(fs, config);
        }
    }

    /// <summary>Writes the records of one table; Close writes its index</summary>
    internal class DataStoreWriteStream
    {
        private readonly FileStream stream;
        private readonly string indexPath;
        private readonly List<DataStoreIndexEntry> index = new List<DataStoreIndexEntry>();

        internal DataStoreWriteStream(string path, string indexPath)
        {
            stream = File.Create(path);
            this.indexPath = indexPath;
        }

        public void WriteRecord<T>(T record) where T : IDataStoreObject
        {
            // An index entry covers a run of consecutive records with the same ICAO, in any case.
            // Writing A, A, B, A gives entries (A, 2), (B, 1), (A, 1), each holding the stream
            // position taken before its first record is serialized.
            DataStoreIndexEntry last = index.Count > 0 ? index[index.Count - 1] : null;
            if (last == null || !string.Equals(last.ICAO, record.ICAO, StringComparison.OrdinalIgnoreCase))
                index.Add(last = new DataStoreIndexEntry { ICAO = record.ICAO, Position = stream.Position });
            Serializer.SerializeWithLengthPrefix(stream, record, PrefixStyle.Base128, 1);
            last.Count++;
        }

        public void Close()
        {
            // The index is written only here, after the data file is closed, so without Close the
            // index of the new records is never written.
            stream.Dispose();
            using (FileStream fs = File.Create(indexPath))
                Serializer.Serialize(fs, index);
        }
    }

    [ProtoContract]
    internal class DataStoreIndexEntry
    {
        /// <summary>
        /// Position is the byte offset in the .db file where a run's first record starts, and Count
        /// is the number of records in that run.
        /// </summary>
        [ProtoMember(1)] public string ICAO { get; set; }
        [ProtoMember(2)] public long Position { get; set; }
        [ProtoMember(3)] public int Count { get; set; }
    }
}
