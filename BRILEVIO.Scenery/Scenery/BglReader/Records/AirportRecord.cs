/*
 * Parses an airport record. The fixed header holds counts, position, magnetic variation, ICAO and
 * region identifiers, packed fuel flags, traffic scalar and status flags. Sub-records are read up
 * to the end set by the header's size. Each sub-record id is peeked and dispatched to a matching
 * BglNode subclass, whose Read consumes it before it is added to ChildNodes, while unknown ids are
 * skipped by their own size. Exceptions while reading sub-records are logged, and the stream is
 * always moved to the record end afterwards. getFuelData turns four fuel bytes into HasJetFuel,
 * HasAvGas and readable Fuel entries.
 */
using Serilog;
using System;
using System.Collections.Generic;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records
{
    // <summary>
    // Represents the Airport sectionof a scenery bgl file
    // </summary>
    public class AirportRecord : BglNode
    {
        public string Icao { get; private set; } = "";
        public string RegionIdent { get; private set; } = "";
        public string AirportName { get; set; } = "";

        public AirportRecord(BglFile bglFile) : base(bglFile)
        {
            // Fuel is filled by getFuelData during Read; entries accumulate if Read runs more than
            // once.
            Fuel = new List<string>();
        }

        #region Properties
        public UInt16 Id { get; set; }
        public int Size { get; set; }
        public int NbRunways { get; set; }
        public int NbComs { get; set; }
        public int NbStarts { get; set; }
        public int NbApproaches { get; set; }
        public int NbAprons { get; set; }
        public int NbHelipads { get; set; }
        public double Longitude { get; private set; }
        public double Latitude { get; private set; }
        public double Altitude { get; private set; }
        public double TowerLongitude { get; set; }
        public double TowerLatitude { get; set; }
        public double TowerAltitude { get; set; }
        public float TrafficScalar { get; private set; }
        public float MagneticVariation { get; private set; }
        public bool HasJetFuel { get; private set; }
        public bool HasAvGas { get; private set; }
        public bool Closed { get; set; }
        public bool StarAirport { get; set; }
        public bool IsOnTIN { get; set; }
        public bool OnlyAddIfReplace { get; set; }
        public List<string> Fuel { get; set; }

        public AirportJetway? Jetways { get; set; }
        public AirportTaxiWayParkings? Gates { get; set; }
        #endregion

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
            Size = fileReader.ReadInt32();
            // Size includes the 6-byte header just read, so this is the absolute end of the
            // airport record, sub-records included.
            var nextAirportPosition = fileReader.BaseStream.Position + Size - 6;

            NbRunways = fileReader.ReadByte();
            NbComs = fileReader.ReadByte();
            NbStarts = fileReader.ReadByte();
            NbApproaches = fileReader.ReadByte();
            NbAprons = fileReader.ReadByte();
            NbHelipads = fileReader.ReadByte();
            Longitude = Utility.LongitudeFromDword(fileReader.ReadUInt32());
            Latitude = Utility.LatitudeFromDword(fileReader.ReadUInt32());
            // The stored integer is divided by 1000, so 152400 becomes 152.4.
            Altitude = fileReader.ReadInt32() / 1000.0;
            fileReader.ReadBytes(12);

            MagneticVariation = fileReader.ReadSingle();
            // Folds values above 180 into the negative range, so 350 becomes -10.
            if(MagneticVariation > 180)
                MagneticVariation -= 360;

            Icao = Utility.DwordToICAO(fileReader.ReadUInt32(), true);
            DisplayLabel = Icao;

            RegionIdent = Utility.DwordToICAO(fileReader.ReadUInt32(), true);

            getFuelData(fileReader.ReadBytes(4));

            fileReader.ReadByte();

            // Scales 0–255 to 0–1: 255 gives 1.0 and 128 about 0.502.
            TrafficScalar = fileReader.ReadByte() / 255.0f;

            // Bit 0 is star airport, bit 1 is TIN and bit 2 is closed; for example 0x05 sets
            // Closed and StarAirport.
            var flags = fileReader.ReadByte();
            Closed = (flags & 0x4) == 4;
            StarAirport = (flags & 0x1) == 1;
            IsOnTIN = (flags & 0x2) == 2;

            fileReader.ReadBytes(2);

            //0 = normal, 1 = Only-Add-If-Replace
            OnlyAddIfReplace = (fileReader.ReadByte() & 0x1) == 1;

            fileReader.ReadBytes(10);

            // NodeSize covers only the 68-byte fixed header, not the sub-records.
            NodeSize = fileReader.BaseStream.Position - FilePosition;

            int nbRunways = 0;
            int nbJetways = 0;
            int nbTaxi = 0;

            try
            {
                while (fileReader.BaseStream.Position < nextAirportPosition)
                {
                    // Peek the id, then rewind 2 bytes so each child's Read starts at its own
                    // header.
                    var subRecordId = fileReader.ReadUInt16();
                    fileReader.BaseStream.Position -= 2;

                    BglNode? subNode = null;
                    switch (subRecordId)
                    {
                        case 0x11:
                            {
                                subNode = new AirportRwyStart(_bglFile, this);
                                subNode.SectionId = subRecordId;
                                subNode.Read();
                                nbRunways++;
                                break;
                            }

                        case 0x19:
                            {
                                subNode = new Records.AirportName(_bglFile, this);
                                subNode.SectionId = subRecordId;
                                subNode.Read();
                                break;
                            }

                        case 0x33:
                            {
                                subNode = new AirportDelete(_bglFile, this);
                                subNode.SectionId = subRecordId;
                                subNode.Read();
                                break;
                            }

                        case 0x66:
                            {
                                subNode = new AirportTower(_bglFile, this);
                                subNode.SectionId = subRecordId;
                                subNode.Read();
                                break;
                            }

                        case 0xCE:
                            {
                                subNode = new AirportRunway(_bglFile, this);
                                subNode.SectionId = subRecordId;
                                subNode.Read();
                                break;
                            }

                        case 0xDE:
                            {
                                subNode = new AirportJetway(_bglFile, this);
                                subNode.SectionId = subRecordId;
                                subNode.Read();
                                nbJetways++;
                                break;
                            }
                        case 0xE7:
                            {
                                subNode = new AirportTaxiWayParkings(_bglFile, this);
                                subNode.SectionId = subRecordId;
                                subNode.Read();
                                nbTaxi++;
                                break;
                            }

                        // Unknown sub-records are skipped by their own size (Size 20 skips 14
                        // bytes after the header). The node built here is never added to
                        // ChildNodes because subNode stays null.
                        default:
                            {
                                var unknownNode = new BglNode(_bglFile)
                                {
                                    ParentNode = this,
                                    FilePosition = fileReader.BaseStream.Position,
                                    SectionId = subRecordId,
                                };
                                var recId = fileReader.ReadUInt16();
                                unknownNode.DisplayLabel = $"Airport_SubNode_{recId:X2}";
                                unknownNode.NodeSize = fileReader.ReadInt32();
                                fileReader.BaseStream.Position += unknownNode.NodeSize - 6;
                                break;
                            }
                    }

                    if (subNode != null)
                        ChildNodes.Add(subNode);
                }
            }
            catch (Exception e)
            {
                // A failing sub-record stops the loop; the records read so far stay in ChildNodes.
                Log.Warning(e, "Error reading the records of airport {icao} in bgl file: {file}", Icao, _bglFile.FilePath);
            }
            finally
            {
                // Runs on success and failure alike, so the caller always resumes at the next
                // record.
                fileReader.BaseStream.Position = nextAirportPosition;
            }
        }

        /// <summary>
        /// Availability is a 2-bit code at either bits 0–1 (1–3) or bits 2–3 (4, 8, 12); both
        /// positions mean the same, and any other value gives an empty string.
        /// </summary>
        private static string GetFuelAvailability(byte flag)
        {
            switch (flag)
            {
                case 0:
                    return "No";
                case 1:
                case 4:
                    return "Unknown";
                case 2:
                case 8:
                    return "Prior Request";
                case 3:
                case 12:
                    return "Yes";
                default:
                    return "";
            }
        }

        /// <summary>
        /// flags[3] bit 7 marks jet fuel data and bit 6 avgas data, and each fuel type has a 2-bit
        /// field. Fields in bits 6–7 or 4–5 are shifted right by 4 before lookup, so 0xC0 &gt;&gt;
        /// 4 = 12 and 0x30 &gt;&gt; 4 = 3 both give "Yes". Example: {0x00, 0x00, 0x03, 0x80} gives
        /// HasJetFuel with "JETA1 : Yes" and then returns because bit 6 is clear.
        /// </summary>
        private void getFuelData(byte[] flags)
        {
            if (flags[0] == 48 && flags[1] == 192 
                                 && flags[2] == 0 && flags[3] == 192)
            {
                HasJetFuel = false;
                HasAvGas = false;
                Fuel.Add("Unkwown : Yes");
                return;
            }

            if((flags[3] & 0x80) == 0x80)           //has fuel jet type
            {
                // With bit 7 set, flags[3] <= 0x80 means exactly 0x80, so no jet field is set at
                // all.
                if (flags[1] == 0 &&
                    flags[2] == 0 &&
                    flags[3] <= 0x80)
                {
                    Fuel.Add("No Jet Fuel");
                    HasJetFuel = false;
                }
                else
                {
                    HasJetFuel = true;
                    // JET5 uses the whole low nibble, so only 1–4, 8 and 12 give a non-empty
                    // availability.
                    if ((flags[3] & 0xF) > 0)
                        Fuel.Add("JET5 : " + GetFuelAvailability((byte)(flags[3] & 0xF)));

                    if ((flags[2] & 0xC0) >= 0x40)
                        Fuel.Add("JET4 : " + GetFuelAvailability((byte)((flags[2] & 0xC0) >> 4)));

                    if ((flags[2] & 0x30) > 0)
                        Fuel.Add("JETB : " + GetFuelAvailability((byte)((flags[2] & 0x30) >> 4)));

                    if ((flags[2] & 0xC) >= 0x4)
                        Fuel.Add("JETAP : " + GetFuelAvailability((byte)(flags[2] & 0xC)));

                    if ((flags[2] & 0x3) > 0)
                        Fuel.Add("JETA1 : " + GetFuelAvailability((byte)(flags[2] & 0x3)));

                    if ((flags[1] & 0xC0) >= 0x40)
                        Fuel.Add("JETA : " + GetFuelAvailability((byte)((flags[1] & 0xC0) >> 4)));

                    if ((flags[1] & 0x30) > 0)
                        Fuel.Add("JET : " + GetFuelAvailability((byte)((flags[1] & 0x30) >> 4)));
                }
            }

            // Without bit 6 no avgas entries are produced, and HasAvGas keeps its previous value.
            if ((flags[3] & 0x40) != 0x40) // has fuel avgas type
                return;

            // Bytes 0 and 1 hold every avgas field, so both being zero means none is offered.
            if (flags[0] == 0 && flags[1] == 0)
            {
                Fuel.Add("No Avgas");
                HasAvGas = false;
                return;
            }

            HasAvGas = true;
            if ((flags[1] & 0xC) >= 0x4)
                Fuel.Add("MOGAS : " + GetFuelAvailability((byte)(flags[1] & 0xC)));

            if ((flags[1] & 0x3) > 0)
                Fuel.Add("Octane 145 : " + GetFuelAvailability((byte)(flags[1] & 0x3)));

            if ((flags[0] & 0xC0) >= 0x40)
                Fuel.Add("Octane 130 : " + GetFuelAvailability((byte)((flags[0] & 0xC0) >> 4)));

            if ((flags[0] & 0x30) > 0)
                Fuel.Add("Octane 100 : " + GetFuelAvailability((byte)((flags[0] & 0x30) >> 4)));

            if ((flags[0] & 0xC) >= 0x4)
                Fuel.Add("Octane 87 : " + GetFuelAvailability((byte)(flags[0] & 0xC)));

            if ((flags[0] & 0x3) > 0)
                Fuel.Add("Octane 73 : " + GetFuelAvailability((byte)(flags[0] & 0x3)));
        }
    }
}
