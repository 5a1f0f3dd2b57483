/*
 * Reads an airport tower record: a 6-byte header, a 2-byte sub-size, an override byte, a level
 * byte, and three doubles for latitude, longitude and altitude. It then seeks to the record's end
 * as given by the header size.
 */
using System.IO;
using Serilog;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

public class AirportTower : BglNode
{

    public AirportTower(BglFile bglFile, BglNode parentNode) : base(bglFile)
    {
        ParentNode = parentNode;
        DisplayLabel = "Tower";
    }
    public ushort Id { get; set; }
    public int Size { get; set; }
    public int SubSize { get; set; }
    public int OverrideLevel { get; set; }
    public bool IsDefaultTower { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public double Altitude { get; set; }
    public OverrideSizeEnum OverrideSize { get; set; }

    public enum OverrideSizeEnum
    {
        None = 0x01,
        Small = 0x03,
        Medium = 0x05,
        Large = 0x07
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
        var nextNode = FilePosition + NodeSize;

        SubSize = fileReader.ReadUInt16();

        var towerOverride = fileReader.ReadByte();
        // Bit 0 of the override byte marks the default tower.
        IsDefaultTower = (towerOverride & 0x01) == 0x01;

        // Bit 0 is forced on so the value matches one of the odd enum values. For example 0x04
        // becomes 0x05 (Medium), 0x02 becomes 0x03 (Small), and 0x00 becomes 0x01 (None).
        OverrideSize = (OverrideSizeEnum)(towerOverride | 0x01);

        OverrideLevel = fileReader.ReadByte();
        Latitude = fileReader.ReadDouble();
        Longitude = fileReader.ReadDouble();
        Altitude = fileReader.ReadDouble();

        // The reader seeks to the end given by the declared size, so any bytes after the three
        // doubles are skipped.
        fileReader.BaseStream.Position = nextNode;
    }
}
