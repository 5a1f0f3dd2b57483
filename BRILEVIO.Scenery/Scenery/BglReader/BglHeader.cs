/*
 * Reads the fixed BGL header at the reader's current position and rejects the file when either
 * signature is wrong. It also sets NbSections, which Open uses as the count of section records to
 * read.
 */
using System.IO;
using System.Collections.Generic;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Scenery.BglReader;

public class BglHeader(BglFile bglFile) : BglNode(bglFile)
{
    private uint[] _boundaryBoxes = [];
    public List<Qmid> QmidList { get; private set; } = [];

    private ulong _dateTime;

    public uint Signature { get; private set; }
    public uint Signature2 { get; private set; }
    public int NbSections { get; private set; }
    public int HeaderSize { get; private set; }

    public override void Read()
    {
        BinaryReader reader = _bglFile.FileReader;

        DisplayLabel = @"Header";
        FilePosition = reader.BaseStream.Position;

        Signature = reader.ReadUInt32();
        // A wrong first signature throws before anything else is read, which makes Open stop.
        if (Signature != 0x19920201)
        {
            throw new System.IO.FileLoadException("Not a BGL file.");
        }

        HeaderSize = reader.ReadInt32();

        _dateTime = reader.ReadUInt64();

        Signature2 = reader.ReadUInt32();
        if (Signature2 != 0x08051803)
        {
            throw new System.IO.FileLoadException("Invalid FS file version.");
        }
        NbSections = reader.ReadInt32();

        // Eight boundary dwords follow, and zero entries are skipped, so QmidList holds only the
        // nonzero ones, each converted with 0 as the second dword.
        _boundaryBoxes = new uint[8];
        for (var i = 0; i < _boundaryBoxes.Length; i++)
        {
            _boundaryBoxes[i] = reader.ReadUInt32();
            if (_boundaryBoxes[i] != 0)
            {
                QmidList.Add(Qmid.CalcQmidFromDwords(_boundaryBoxes[i], 0));
            }
        }

        // The header takes 4+4+8+4+4+8×4 = 56 bytes, which leaves the stream at the first section
        // record.
        NodeSize = reader.BaseStream.Position - FilePosition;
    }
}
