/*
 * Parses one library-object record from a BGL binary stream into position, orientation, flags,
 * complexity, GUIDs and scale. Read expects the stream to sit just after the record's two-byte id,
 * and it uses the Size field to jump to the record's end whatever was read. It then peeks at the
 * next ushort to decide whether an AttachedObject follows, and reads it or marks the record as
 * having no children.
 */
using System.Globalization;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

public class LibraryObjectRecord : Record
{
    public LibraryObjectRecord(ISubSection parent, ushort id) : base(parent)
    {
        Id = id;
        Name = "Library Object";
    }

    public ushort Id { get; set; }
    public int Size { get; set; }

    public double Longitude { get; private set; }
    public double Latitude { get; private set; }
    public double Altitude { get; private set; }
    public LibraryObjectFlags Flags { get; private set; }
    public double Pitch { get; private set; }
    public double Bank { get; private set; }
    public double Heading { get; private set; }
    public ImageComplexityEnum ImageComplexity { get; private set; }
    public string Unknown { get; private set; } = "";
    public Guid InstanceId { get; private set; }
    public Guid NameGuid { get; private set; }
    public double Scale { get; private set; }

    public AttachedObject? AttachedObj { get; private set; }

    public override void Read(BinaryReader fileReader)
    {
        // The id was already consumed by the caller, so stepping back two bytes puts the offset at
        // the record start, which Size counts from.
        RecordFileOffset = fileReader.BaseStream.Position - 2;

        Size = fileReader.ReadInt16();

        // For example, a record at offset 100 with Size 60 ends at 160.
        var endOfRecord = RecordFileOffset + Size;

        Longitude = Utility.LongitudeFromDword(fileReader.ReadUInt32());
        Latitude = Utility.LatitudeFromDword(fileReader.ReadUInt32());

        // The raw integer is divided by 1000, so 12500 becomes 12.5.
        Altitude = fileReader.ReadInt32() / 1000.0;

        Flags = (LibraryObjectFlags)fileReader.ReadInt16();

        // Each angle maps the 16-bit range onto a full circle, so 16384 * 360 / 65536 gives 90
        // degrees.
        Pitch = fileReader.ReadUInt16() * 360.0 / 65536;
        Bank = fileReader.ReadUInt16() * 360.0 / 65536;
        Heading = fileReader.ReadUInt16() * 360.0 / 65536;

        ImageComplexity = (ImageComplexityEnum)fileReader.ReadUInt16();

        // These two bytes are kept only as hex text, so bytes 1 and 171 give "01 AB".
        var unknownBytes = fileReader.ReadBytes(2);
        Unknown
            = string.Format(CultureInfo.InvariantCulture, "{0:X2} {1:X2}", unknownBytes[0], unknownBytes[1]);

        InstanceId = new Guid(fileReader.ReadBytes(16));

        // Only records with Id 0x000b carry this second GUID, and a lookup match extends Name,
        // otherwise it stays "Library Object".
        if (this.Id == 0x000b)
        {
            NameGuid = new Guid(fileReader.ReadBytes(16));
            if (FsxNativeObjects.ObjectsDict.TryGetValue(NameGuid, out var objName))
            {
                Name += " - " + objName;
            }
        }

        Scale = fileReader.ReadSingle();

        // Seeking here skips any bytes the fixed fields did not cover.
        fileReader.BaseStream.Position = endOfRecord;

        // The length check keeps the peek inside the stream, and short-circuiting means no read
        // happens when it fails.
        if (fileReader.BaseStream.Position < fileReader.BaseStream.Length - 2 && fileReader.ReadUInt16() == 0x1002)
        {
            AttachedObj = new AttachedObject();
        }

        // The peek advanced the stream, so this rewind lets AttachedObject.Read start at the bytes
        // just checked.
        fileReader.BaseStream.Position = endOfRecord;

        if (AttachedObj != null)
        {
            AttachedObj.Read(fileReader);
        }
        else
        {
            CannotHaveChildren = true;
        }
    }

    [Flags]
    public enum LibraryObjectFlags
    {
        IsAboveAGL = 0x0001,
        NoAutogenSuppression = 0x0002,
        NoCrash = 0x0004,
        NoFog = 0x0008,
        NoZWrite = 0x0010,
        NoZTest = 0x0020
    }

    public enum ImageComplexityEnum
    {
        VerySparse = 0,
        Sparse = 1,
        Normal = 2,
        Dense = 3,
        VeryDense = 4
    }
}
