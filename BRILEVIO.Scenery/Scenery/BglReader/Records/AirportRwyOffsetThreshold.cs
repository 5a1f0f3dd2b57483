/*
 * Reads one runway offset-threshold sub-record at the reader's current position. Id 5 marks it as
 * primary and id 6 as secondary. It then decodes a surface GUID and a length and width in meters,
 * and finally seeks to the sub-record's end so a parent loop can continue from there.
 */
using System;
using System.IO;
using Serilog;
using UnitsNet;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

public class AirportRwyOffsetThreshold : BglNode
{
    public AirportRwyOffsetThreshold(BglFile bglFile, BglNode parentNode) : base(bglFile)
    {
        ParentNode = parentNode;
        DisplayLabel = "OffsetThreshold";
    }
    public ushort Id { get; set; }
    public int Size { get; set; }
    public bool IsPrimary { get; set; }
    public bool IsSecondary { get; set; }
    public Guid SurfaceGuid { get; private set; }
    public Length Length { get; private set; }
    public Length Width { get; private set; }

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

        // Ids other than 5 or 6 leave both flags at their default of false. The parent runway
        // treats such a node as secondary.
        if (Id == 5)
        {
            IsPrimary = true;
            IsSecondary = false;
        } else if (Id == 6)
        {
            IsPrimary = false;
            IsSecondary = true;
        }

        var recordBuffer = fileReader.ReadBytes(Size - 6);

        var byteGuid = new byte[16];
        // Buffer offset 2 corresponds to file position FilePosition + 8. The GUID uses 16 bytes,
        // followed by two 4-byte floats at offsets 18 and 22.
        Array.Copy(recordBuffer, 2, byteGuid, 0, 16);
        SurfaceGuid = new Guid(byteGuid);

        Length = Length.FromMeters(BitConverter.ToSingle(recordBuffer, 18));
        Width = Length.FromMeters(BitConverter.ToSingle(recordBuffer, 22));

        // The reader is repositioned from the declared size rather than the bytes consumed, so the
        // next read starts at the following sub-record even if this one holds extra data.
        fileReader.BaseStream.Position = FilePosition + NodeSize;
    }
}
