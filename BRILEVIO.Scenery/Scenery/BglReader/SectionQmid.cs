using System.IO;
using BRILEVIO.Scenery.Scenery.BglReader.Records;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Scenery.BglReader;

/// <summary>
/// A sub-section entry of a section: its QMID, the number of records, and where its data lies.
/// The entry is 16 bytes, or 20 with a second QMID dword when bit 0x10000 of the section's size seed is set.
/// </summary>
public class SectionQmid(BglFile bglFile) : BglNode(bglFile)
{
    public Qmid Qmid { get; private set; } = new();
    public int NbRecords { get; private set; }
    public long SubSectionDataOffset { get; private set; }
    public uint SubSectionSize { get; private set; }

    public override void Read()
    {
        var reader = _bglFile.FileReader;
        var section = (BglSection)ParentNode;
        FilePosition = reader.BaseStream.Position;

        var dwordA = reader.ReadUInt32();
        var dwordB = (section.SubSectionSizeSeed & 0x10000) != 0 ? reader.ReadUInt32() : 0;
        Qmid = Qmid.CalcQmidFromDwords(dwordA, dwordB);
        NbRecords = reader.ReadInt32();
        SubSectionDataOffset = reader.ReadUInt32();
        SubSectionSize = reader.ReadUInt32();

        DisplayLabel = $"QMID {Qmid.Level}/{Qmid.U}/{Qmid.V}";
        NodeSize = reader.BaseStream.Position - FilePosition;
    }

    /// <summary>
    /// Reads the top-level records of the sub-section by the section's type into <see cref="BglNode.ChildNodes"/>.
    /// </summary>
    public void ReadRecords(BinaryReader reader)
    {
        ChildNodes = [];
        reader.BaseStream.Position = SubSectionDataOffset;
        var type = ((BglSection)ParentNode).BglType;

        for (var i = 0; i < NbRecords && reader.BaseStream.Position < SubSectionDataOffset + SubSectionSize; i++)
        {
            BglNode? record = type switch
            {
                BglSection.SectionType.Airport => new AirportRecord(_bglFile),
                BglSection.SectionType.AirportSummary or BglSection.SectionType.AirportSummary_P3D => new AirportSummary(_bglFile),
                BglSection.SectionType.TerrainVectorDb => new VectorsRecord(_bglFile),
                _ => null
            };

            if (record == null)
            {
                return;
            }

            record.ParentNode = this;
            record.Read();
            ChildNodes.Add(record);
        }
    }
}
