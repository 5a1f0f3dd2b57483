/*
 * Reads one runway start-position record. It consists of a 6-byte header, a runway number, a
 * designator byte, packed longitude and latitude, altitude in thousandths, and a float heading.
 * The display label is built from the number and designator. No seek follows, because reading Size
 * - 6 bytes already leaves the stream at the record's end.
 */
using System;
using System.Globalization;
using System.IO;
using Serilog;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

public class AirportRwyStart : BglNode
{
    public AirportRwyStart(BglFile bglFile, BglNode parentNode) : base(bglFile)
    {
        ParentNode = parentNode;
        DisplayLabel = "Runway Start";
    }

    public ushort Id { get; set; }
    public int Size { get; set; }
    public int RunwayNumber { get; set; }
    public StartTypeEnum StartType { get; set; }
    public double Longitude { get; private set; }
    public double Latitude { get; private set; }
    public double Altitude { get; private set; }
    public double Heading { get; private set; }

    [Flags]
    public enum StartTypeEnum
    {
        None = 0,
        Left = 1,
        Right = 2,
        Runway = 16,
        Water = 32
    }

    public override void Read()
    {
        BinaryReader fileReader = _bglFile.FileReader;

        if (fileReader == null)
        {
            Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
            return;
        }

        FilePosition = fileReader.BaseStream.Position;

        Id = fileReader.ReadUInt16();
        NodeSize = Size = fileReader.ReadInt32();

        byte[] recordBuffer = fileReader.ReadBytes(Size - 6);

        RunwayNumber = recordBuffer[0];
        // The label is zero-padded and culture-independent: runway 9 becomes "09".
        DisplayLabel = RunwayNumber.ToString("D2", CultureInfo.InvariantCulture);

        StartType = (StartTypeEnum)recordBuffer[1];

        // Having both the Left and Right bits means center. For example 0x13 gives "09C", 0x11
        // gives "09L" and 0x12 gives "09R". The Runway and Water bits never change the label.
        if ((recordBuffer[1] & 3) == 3)
        {
            DisplayLabel += "C";
        }
        else
        {
            if ((StartType & StartTypeEnum.Left) == StartTypeEnum.Left)
            {
                DisplayLabel += "L";
            }

            if ((StartType & StartTypeEnum.Right) == StartTypeEnum.Right)
            {
                DisplayLabel += "R";
            }
        }

        Longitude = Utility.LongitudeFromDword(BitConverter.ToUInt32(recordBuffer, 2));
        Latitude = Utility.LatitudeFromDword(BitConverter.ToUInt32(recordBuffer, 6));
        // The signed integer is divided by 1000, so 152400 becomes 152.4. The heading float comes
        // straight from buffer offset 14.
        Altitude = BitConverter.ToInt32(recordBuffer, 10) / 1000.0;
        Heading = BitConverter.ToSingle(recordBuffer, 14);
    }
}
