/*
 * Parses one jetway record from the bgl stream. The 6-byte header is a 16-bit id and a 32-bit
 * size, and the size fixes where the record ends. The parking number, name code and suffix code
 * that follow build DisplayLabel, and 6 more bytes are skipped. Nested scenery object records are
 * then read as children until that end is reached or SceneryObjectRecord.GetRecord yields null.
 * Finally the stream is moved to the computed end so the caller resumes at the next record.
 */
using Serilog;
using System;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records
{
    public class AirportJetway : BglNode
    {
        public string SimObjectContainerTitle { get; set; } = "";
        public string SimObjectContainerPath { get; set; } = "";
        /// <summary>
        /// Stream position at which child parsing stopped because GetRecord returned null; it is
        /// written only in Read.
        /// </summary>
        private long _lastNullPosition;

        public AirportJetway(BglFile bglFile, BglNode parentNode) : base(bglFile)
        {
            ParentNode = parentNode;
            DisplayLabel = "Jetway";
            _lastNullPosition = 0;
        }

        public ushort Id { get; set; }

        public int Size { get; set; }
        public int ParkingNumber { get; set; }  // 16-bit value

        public AirportParkingSpot.TaxiParkingNameSpecifier ParkingName { get; set; }

        public AirportParkingSpot.TaxiParkingSuffixSpecifier Suffix { get; set; }

        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public double Altitude { get; set; }
        public bool AltitudeIsAgl { get; set; }
        public float Pitch { get; set; }
        public float Bank { get; set; }
        public float Heading { get; set; }
        public SceneryObjectRecord.ImageComplexitySpecifier ImageComplexity { get; set; }

        public Guid Guid { get; set; }

        public Guid InstanceId { get; set; }

        public float Scale { get; set; }

        public override void Read()
        {
            var fileReader = _bglFile.FileReader;
            if (fileReader == null)
            {
                Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
                return;
            }

            FilePosition = fileReader.BaseStream.Position;

            Id = fileReader.ReadUInt16();
            NodeSize = Size = fileReader.ReadInt32();
            // Size includes the 6 header bytes already consumed (2 for the id, 4 for the size).
            // Example: a header at 1000 with Size 100 leaves the position at 1006, so the end is
            // 1006 + 100 - 6 = 1100.
            var nextRecordPosition = fileReader.BaseStream.Position + Size - 6;

            ParkingNumber = fileReader.ReadUInt16();
            ParkingName = (AirportParkingSpot.TaxiParkingNameSpecifier)fileReader.ReadUInt16();
            Suffix = (AirportParkingSpot.TaxiParkingSuffixSpecifier)fileReader.ReadUInt16();

            // When the name is NONE the constructor's "Jetway" stays, so parking number 5 with no
            // suffix gives "Jetway 5". Otherwise the name text replaces it and the number and
            // suffix follow, each after a space.
            if (ParkingName != AirportParkingSpot.TaxiParkingNameSpecifier.NONE)
                DisplayLabel = ParkingName.ToStringFast() ?? "";
            if (ParkingNumber > 0)
            {
                if(!string.IsNullOrEmpty(DisplayLabel)) DisplayLabel += " ";
                DisplayLabel += $"{ParkingNumber}";
            }
            if (Suffix != AirportParkingSpot.TaxiParkingSuffixSpecifier.NONE)
                DisplayLabel += " " + Suffix.ToStringFast();

            fileReader.ReadBytes(6);

            // Children are read back to back; each GetRecord call starts at the current stream
            // position.
            while (fileReader.BaseStream.Position < nextRecordPosition)
            {
                var bglNode = SceneryObjectRecord.GetRecord(_bglFile, this);

                // A null record ends child parsing; any bytes left before the end are passed over
                // by the seek below.
                if (bglNode == null)
                {
                    _lastNullPosition = fileReader.BaseStream.Position;
                    break;
                }
                bglNode.Read();

                ChildNodes.Add(bglNode);
            }

            // Seeking always happens, so however many bytes the children consumed, the stream ends
            // exactly at the record boundary.
            fileReader.BaseStream.Position = nextRecordPosition;
        }
    }
}
