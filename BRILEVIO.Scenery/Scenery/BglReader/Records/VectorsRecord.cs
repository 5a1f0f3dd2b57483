/*
 * Parses one vectors subsection of a BGL file that sits under a SectionQmid parent. Read checks
 * the version (6 or 7), then reads a header of seven 32-bit fields. It then reads one
 * VectorAttributes block, followed by VectorShape nodes until the subsection end taken from the
 * parent's SubSectionSize. Each shape gets the shared attributes and the header's Qmid, and the
 * stream is finally set to the subsection end.
 */
using System.Globalization;
using System.IO;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;
using Serilog;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

public class VectorsRecord : BglNode
{
    public VectorsRecord(BglFile bglFile) : base(bglFile)
    {
        DisplayLabel = "Vectors";
    }

    public int VectorVersion { get; set; }
    public Qmid Qmid { get; set; }
    public bool AddToCells { get; private set; }
    public uint NbEntities { get; private set; }
    public int AttributesBufferSize { get; private set; }
    public int NbAttributesOffsetsInSubSection { get; set; }
    public int NbPointsInSubSection { get; private set; }
    public int NbPointsInSubSectionWithDifferentAltitudes { get; private set; }

    public override void Read()
    {
        BinaryReader reader = _bglFile.FileReader;

        if (_bglFile.FileReader is null)
        {
            Serilog.Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
            return;
        }

        // Only a SectionQmid parent supplies the subsection size; with any other parent nothing is
        // read.
        if (ParentNode is not SectionQmid sectionQmid) return;

        FilePosition = reader.BaseStream.Position;
        // Absolute end offset of this subsection: a start of 1000 and a size of 400 give 1400.
        long bytesToReadInSubSection = FilePosition + sectionQmid.SubSectionSize;

        VectorVersion = reader.ReadInt32();
        if (VectorVersion != 6 && VectorVersion != 7)
        {
            throw new FileLoadException("Invalid Vector version");
        }

        Qmid = Qmid.CalcQmidFromDwords(reader.ReadUInt32());
        AddToCells = reader.ReadUInt32() != 0;
        NbEntities = reader.ReadUInt32();
        AttributesBufferSize = reader.ReadInt32();
        NbAttributesOffsetsInSubSection = reader.ReadInt32();
        NbPointsInSubSection = reader.ReadInt32();
        NbPointsInSubSectionWithDifferentAltitudes = reader.ReadInt32();

        VectorAttributes vectorAttributes = new(_bglFile, this);
        vectorAttributes.Read();
        ChildNodes.Add(vectorAttributes);

        int vectorShapeCounter = 0;
        while (reader.BaseStream.Position < bytesToReadInSubSection)
        {
            VectorShape vectorShape = new(_bglFile, this)
            {
                ParentVectorAttributes = vectorAttributes,
                Qmid = Qmid
            };
            vectorShape.Read();
            // Prefixes a running index to the shape's own label, so the first shape's label starts
            // with "TerrainShape #0".
            vectorShape.DisplayLabel = string.Format(CultureInfo.InvariantCulture, "TerrainShape #{0}", vectorShapeCounter) + vectorShape.DisplayLabel;
            ChildNodes.Add(vectorShape);

            vectorShapeCounter++;
        }
        // Moves to the subsection end even if the last shape read stopped before it or ran past
        // it.
        reader.BaseStream.Position = bytesToReadInSubSection;
    }
};
