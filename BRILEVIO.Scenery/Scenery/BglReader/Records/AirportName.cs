/*
 * Reads an airport name record: a 16-bit id and 32-bit size, then Size - 6 bytes of UTF-8 text
 * with NUL padding removed.
 */
using Serilog;
using System;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records
{
    // <summary>
    // Represents the Airport Name section of a scenery bgl file
    // </summary>
    public class AirportName : BglNode
    {
        public string Name { get; set; } = "";

        public AirportName(BglFile bglFile, BglNode parentNode) : base(bglFile)
        {
            ParentNode = parentNode;
            DisplayLabel = "Name";
        }

        public UInt16 Id { get; set; }
        public int Size { get; set; }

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
            // Size counts the 6-byte header, so Size 20 yields a 14-byte name.
            Name = System.Text.Encoding.UTF8.GetString(fileReader.ReadBytes(Size - 6));
            Name = Name.Replace("\0", "");
            // NodeSize is measured from the bytes actually consumed rather than copied from Size.
            NodeSize = fileReader.BaseStream.Position - FilePosition;
        }
    }
}
