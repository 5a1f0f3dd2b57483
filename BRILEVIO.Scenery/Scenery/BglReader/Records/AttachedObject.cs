/*
 * Parses three consecutive sub-records from a caller-supplied reader. Each starts with a 2-byte id
 * and a 2-byte signed size that includes those 4 header bytes. The first and third are kept as raw
 * payloads, while the second is decoded into attachment placement, orientation, bias, instance
 * GUID, probability, airport type, two raw bytes rendered as hex, and an ASCII name. A record
 * whose size is 4 or less contributes no payload, and its fields keep their defaults.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

public class AttachedObject
{
    public ushort FirstRecordId { get; private set; }
    public short FirstRecordSize { get; private set; }

    public ushort SecondRecordId { get; private set; }
    public short SecondRecordSize { get; private set; }
    public ushort AttachPointOffset { get; private set; }
    public double Pitch { get; private set; }
    public double Bank { get; private set; }
    public double Heading { get; private set; }
    public double BiasX { get; private set; }
    public double BiasY { get; private set; }
    public double BiasZ { get; private set; }
    public Guid InstanceId { get; private set; }
    public ushort Probability { get; private set; }
    public ushort Randomness { get; private set; }

    public enum AirportTypeEnum
    {
        Unknown = 0,
        Civilian_Airport = 1,
        Civilian_Heliport = 2,
        Civilian_SeaBase = 3,
        Military_Airport = 4,
        Military_Heliport = 5,
        Military_SeaBase = 6
    }

    public AirportTypeEnum AirportType { get; private set; }
    public string Unknown1 { get; private set; } = "";
    public string Unknown2 { get; private set; } = "";
    public string AttachmentPointName { get; private set; } = "";

    public ushort ThirdRecordId { get; private set; }
    public short ThirdRecordSize { get; private set; }

    public byte[]? FirstRecord { get; private set; }
    public byte[]? ThirdRecord { get; private set; }

    /// <summary>
    /// Records where Read started, as an absolute stream position.
    /// </summary>
    private long _filePosition;

    /// <summary>
    /// Nothing seeks afterwards: the stream ends just after the third record's payload, provided
    /// every size matches the bytes actually read.
    /// </summary>
    public void Read(BinaryReader fileReader)
    {
        _filePosition = fileReader.BaseStream.Position;

        FirstRecordId = fileReader.ReadUInt16();
        FirstRecordSize = fileReader.ReadInt16();

        // A size of 4 or less means a header with no payload, and FirstRecord stays null.
        if (FirstRecordSize - 4 > 0)
        {
            FirstRecord = fileReader.ReadBytes(FirstRecordSize - 4);
        }

        SecondRecordId = fileReader.ReadUInt16();
        SecondRecordSize = fileReader.ReadInt16();

        if (SecondRecordSize - 4 > 0)
        {
            AttachPointOffset = fileReader.ReadUInt16();
            // Each angle is a 16-bit fraction of a full turn, so 16384 gives 90.0 and 32768 gives
            // 180.0.
            Pitch = fileReader.ReadUInt16() * 360.0 / 65536.0;
            Bank = fileReader.ReadUInt16() * 360.0 / 65536.0;
            Heading = fileReader.ReadUInt16() * 360.0 / 65536.0;
            BiasX = fileReader.ReadSingle();
            BiasY = fileReader.ReadSingle();
            BiasZ = fileReader.ReadSingle();
            InstanceId = new Guid(fileReader.ReadBytes(16));
            Probability = fileReader.ReadUInt16();
            Randomness = fileReader.ReadUInt16();

            var iTypeValue = fileReader.ReadByte();
            // Only bytes 0xF5 to 0xFA map to named types. Every other value becomes Unknown.
            switch (iTypeValue)
            {
                case 0xF5:
                    AirportType = AirportTypeEnum.Civilian_Airport;
                    break;
                case 0xF6:
                    AirportType = AirportTypeEnum.Civilian_Heliport;
                    break;
                case 0xF7:
                    AirportType = AirportTypeEnum.Civilian_SeaBase;
                    break;
                case 0xF8:
                    AirportType = AirportTypeEnum.Military_Airport;
                    break;
                case 0xF9:
                    AirportType = AirportTypeEnum.Military_Heliport;
                    break;
                case 0xFA:
                    AirportType = AirportTypeEnum.Military_SeaBase;
                    break;
                default:
                    AirportType = AirportTypeEnum.Unknown;
                    break;
            }

            var unknown = fileReader.ReadByte();
            Unknown1 = unknown.ToString("X2", CultureInfo.InvariantCulture);

            var unknownBytes = fileReader.ReadBytes(2);
            Unknown2 = string.Format(CultureInfo.InvariantCulture, "{0:X2} {1:X2}", unknownBytes[0], unknownBytes[1]);

            // The fixed fields plus the 4-byte header take 48 bytes, so the remaining
            // SecondRecordSize - 48 bytes are the name. Embedded null characters are stripped from
            // the decoded text.
            AttachmentPointName = Encoding.ASCII.GetString(fileReader.ReadBytes(SecondRecordSize - 48)).Replace("\0", "");
        }

        ThirdRecordId = fileReader.ReadUInt16();
        ThirdRecordSize = fileReader.ReadInt16();

        // As with the first record, a size of 4 or less leaves ThirdRecord null.
        if (ThirdRecordSize - 4 <= 0)
        {
            return;
        }

        ThirdRecord = fileReader.ReadBytes(ThirdRecordSize - 4);
    }
}
