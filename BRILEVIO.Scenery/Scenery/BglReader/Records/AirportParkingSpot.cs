/*
 * Decodes a taxiway parking spot whose fields are packed into bytes and bit fields. Pushback and
 * name share the first byte, type and number share the next two, and then come the airline-code
 * count, radius, heading, four tee offsets, coordinates, marking, suffix and 3D-mesh flags, number
 * placement, and finally 4-byte airline codes. The three enums read here map raw bits to named
 * values, and AirportJetway reuses the name and suffix enums. Read must start at the record's
 * first byte, and it leaves the stream just past the last airline code.
 */
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records
{
    // <summary>
    // Represents the taxi parking spot in Airport section of a scenery bgl file
    // </summary>
    public class AirportParkingSpot : BglNode
    {
        /// <summary>
        /// Values sit in the top two bits of the first byte; BOTH is LEFT | RIGHT (64 | 128).
        /// </summary>
        [Flags]
        public enum TaxiParkingPushbackSpecifier
        {
            NONE,
            LEFT = 64,
            RIGHT = 128,
            BOTH = 192
        }

        /// <summary>
        /// Taken from the low 6 bits of the first byte, so raw values 0–63 are possible; members
        /// run 0–37, and the Description attributes hold readable text.
        /// </summary>
        public enum TaxiParkingNameSpecifier
        {
            [Description("")]
            NONE,
            [Description("Parking")]
            PARKING,
            [Description("North Parking")]
            N_PARKING,
            [Description("Northeast Parking")]
            NE_PARKING,
            [Description("East Parking")]
            E_PARKING,
            [Description("Southeast Parking")]
            SE_PARKING,
            [Description("South Parking")]
            S_PARKING,
            [Description("Southwest Parking")]
            SW_PARKING,
            [Description("West Parking")]
            W_PARKING,
            [Description("Northwest Parking")]
            NW_PARKING,
            [Description("Gate")]
            GATE,
            [Description("Dock")]
            DOCK,
            [Description("Gate A")]
            GATE_A,
            [Description("Gate B")]
            GATE_B,
            [Description("Gate C")]
            GATE_C,
            [Description("Gate D")]
            GATE_D,
            [Description("Gate E")]
            GATE_E,
            [Description("Gate F")]
            GATE_F,
            [Description("Gate G")]
            GATE_G,
            [Description("Gate H")]
            GATE_H,
            [Description("Gate I")]
            GATE_I,
            [Description("Gate J")]
            GATE_J,
            [Description("Gate K")]
            GATE_K,
            [Description("Gate L")]
            GATE_L,
            [Description("Gate M")]
            GATE_M,
            [Description("Gate N")]
            GATE_N,
            [Description("Gate O")]
            GATE_O,
            [Description("Gate P")]
            GATE_P,
            [Description("Gate Q")]
            GATE_Q,
            [Description("Gate R")]
            GATE_R,
            [Description("Gate S")]
            GATE_S,
            [Description("Gate T")]
            GATE_T,
            [Description("Gate U")]
            GATE_U,
            [Description("Gate V")]
            GATE_V,
            [Description("Gate W")]
            GATE_W,
            [Description("Gate X")]
            GATE_X,
            [Description("Gate Y")]
            GATE_Y,
            [Description("Gate Z")]
            GATE_Z,
        }

        /// <summary>
        /// Taken from the low 4 bits of the second byte; the 16 members cover 0–15 exactly.
        /// </summary>
        public enum TaxiParkingTypeSpecifier
        {
            NONE,
            RAMP_GA,
            RAMP_GA_SMALL,
            RAMP_GA_MEDIUM,
            RAMP_GA_LARGE,
            RAMP_CARGO,
            RAMP_MIL_CARGO,
            RAMP_MIL_COMBAT,
            GATE_SMALL,
            GATE_MEDIUM,
            GATE_HEAVY,
            DOCK_GA,
            FUEL,
            VEHICLE,
            RAMP_GA_EXTRA,
            GATE_EXTRA
        }
        
        /// <summary>
        /// The values 12–37 match the numeric values of GATE_A..GATE_Z in TaxiParkingNameSpecifier,
        /// so both enums number gate letters the same way.
        /// </summary>
        public enum TaxiParkingSuffixSpecifier
        {
            [Description("")]
            NONE = 0,
            [Description("Gate A")]
            GATE_A = 12,
            [Description("Gate B")]
            GATE_B = 13,
            [Description("Gate C")]
            GATE_C = 14,
            [Description("Gate D")]
            GATE_D = 15,
            [Description("Gate E")]
            GATE_E = 16,
            [Description("Gate F")]
            GATE_F = 17,
            [Description("Gate G")]
            GATE_G = 18,
            [Description("Gate H")]
            GATE_H = 19,
            [Description("Gate I")]
            GATE_I = 20,
            [Description("Gate J")]
            GATE_J = 21,
            [Description("Gate K")]
            GATE_K = 22,
            [Description("Gate L")]
            GATE_L = 23,
            [Description("Gate M")]
            GATE_M = 24,
            [Description("Gate N")]
            GATE_N = 25,
            [Description("Gate O")]
            GATE_O = 26,
            [Description("Gate P")]
            GATE_P = 27,
            [Description("Gate Q")]
            GATE_Q = 28,
            [Description("Gate R")]
            GATE_R = 29,
            [Description("Gate S")]
            GATE_S = 30,
            [Description("Gate T")]
            GATE_T = 31,
            [Description("Gate U")]
            GATE_U = 32,
            [Description("Gate V")]
            GATE_V = 33,
            [Description("Gate W")]
            GATE_W = 34,
            [Description("Gate X")]
            GATE_X = 35,
            [Description("Gate Y")]
            GATE_Y = 36,
            [Description("Gate Z")]
            GATE_Z = 37,
        }

        public AirportParkingSpot(BglFile bglFile, BglNode parentNode) : base(bglFile)
        {
            ParentNode = parentNode;
            DisplayLabel = "Taxiway Parking";
            AirlineCodes = new List<string>();
            // Four slots, filled in order by Read.
            TeeOffset = new float[4];
        }

        public float Radius { get; set; }
        public float Heading { get; set; }
        public double Longitude { get; private set; }
        public double Latitude { get; private set; }
        public float NumberBiasX { get; set; }
        public float NumberBiasZ { get; set; }
        public float NumberHeading { get; set; }
        public int Number { get; set; }
        public TaxiParkingTypeSpecifier ParkingType { get; set; }
        public TaxiParkingNameSpecifier ParkingName { get; set; }
        public bool NumberMarking { get; set; }
        public TaxiParkingSuffixSpecifier Suffix { get; set; }
        public int NbAirlineCodes { get; set; }
        public List<string> AirlineCodes { get; set; }
        public float[] TeeOffset { get; set; }
        public TaxiParkingPushbackSpecifier Pushback { get; set; }
        public bool Has3DMesh { get; private set; }

        public override void Read()
        {
            var fileReader = _bglFile.FileReader;
            if (fileReader == null)
            {
                Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
                return;
            }

            FilePosition = fileReader.BaseStream.Position;

            // Example: byte 0xCA (1100 1010) gives pushback 0xC0 = BOTH and name 0x0A = 10 = GATE.
            var nameAndPushback = fileReader.ReadByte();
            Pushback = (TaxiParkingPushbackSpecifier)(nameAndPushback & 0xC0);
            ParkingName = (TaxiParkingNameSpecifier)(nameAndPushback & 0x3F);
            // The number is 12 bits wide: the high nibble of this byte is the low 4 bits and the
            // next byte is the high 8. Example: bytes 0x35, 0x02 give type 5 (RAMP_CARGO) and
            // Number 3 + 2 * 16 = 35.
            var numberAndType = fileReader.ReadByte();
            ParkingType = (TaxiParkingTypeSpecifier)(numberAndType & 0x0F);
            Number = (numberAndType & 0xF0) >> 4;
            Number += fileReader.ReadByte() * 16;
            NbAirlineCodes = fileReader.ReadByte();
            Radius = fileReader.ReadSingle();
            Heading = fileReader.ReadSingle();
            TeeOffset[0] = fileReader.ReadSingle();
            TeeOffset[1] = fileReader.ReadSingle();
            TeeOffset[2] = fileReader.ReadSingle();
            TeeOffset[3] = fileReader.ReadSingle();
            // Longitude and latitude are packed 32-bit values converted by Utility.
            Longitude = Utility.LongitudeFromDword(fileReader.ReadUInt32());
            Latitude = Utility.LatitudeFromDword(fileReader.ReadUInt32());
            // Only the low nibble counts; any nonzero value there turns the marking on.
            NumberMarking = (fileReader.ReadByte() & 0x0F) > 0;
            Suffix = (TaxiParkingSuffixSpecifier)fileReader.ReadByte();
            Has3DMesh = fileReader.ReadByte() > 0;
            // These 5 bytes are read only to keep the following floats aligned.
            fileReader.ReadBytes(5); //skip garbage
            NumberBiasX = fileReader.ReadSingle();
            NumberBiasZ = fileReader.ReadSingle();
            NumberHeading = fileReader.ReadSingle();

            // Each code occupies 4 UTF-8 bytes with NUL padding stripped, so a 2-letter code comes
            // back as 2 characters; a count of 0 reads nothing.
            if (NbAirlineCodes > 0)
                for (var i = 0; i < NbAirlineCodes; i++)
                {
                    AirlineCodes.Add(System.Text.Encoding.UTF8.GetString(fileReader.ReadBytes(4)).Replace("\0", ""));
                }

            // The fixed part is 56 bytes, so NodeSize is 56 + 4 * NbAirlineCodes, for example 64
            // with two codes.
            NodeSize = fileReader.BaseStream.Position - FilePosition; 

            // Enum values format as member names (a number if undefined), e.g. "Taxiway Parking
            // GATE_MEDIUM (GATE_12_NONE)"; the invariant culture keeps the number format stable.
            DisplayLabel = string.Format(CultureInfo.InvariantCulture, "Taxiway Parking {0} ({1}_{2}_{3})",
                                         ParkingType, ParkingName, Number, Suffix);
        }
    }
}
