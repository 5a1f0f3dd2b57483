/*
 * Decodes one runway record from a BGL file into typed fields and then walks the sub-records that
 * follow it inside the record. Read first takes the 6-byte header (a 2-byte id and a 4-byte total
 * size). It then loads the rest of the record into a buffer and decodes fixed offsets from it,
 * using the private set* helpers for the packed bit fields. Offset-threshold sub-records (ids 5
 * and 6) become AirportRwyOffsetThreshold children and are also exposed as PrimaryThreshold or
 * SecondaryThreshold. Any other sub-record is kept as a generic BglNode that holds only its label
 * and size.
 */
using System;
using System.ComponentModel;
using Serilog;
using UnitsNet;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

public class AirportRunway : BglNode
{
    public string PrimaryName { get; private set; } = "";
    public string SecondaryName { get; private set; } = "";
    public string PrimaryILSIdent { get; private set; } = "";
    public string SecondaryILSIdent { get; private set; } = "";

    /// <summary>
    /// Coloration is allocated here with exactly four bytes because Read copies into this array
    /// rather than replacing it.
    /// </summary>
    public AirportRunway(BglFile bglFile, BglNode parentNode) : base(bglFile)
    {
        ParentNode = parentNode;
        DisplayLabel = "Runway";
        Coloration = new byte[4];
    }

    public ushort Id { get; set; }
    public int Size { get; set; }
    public double Longitude { get; private set; }
    public double Latitude { get; private set; }
    public double Altitude { get; private set; }
    public float Heading { get; private set; }

    public Guid SurfaceGuid { get; private set; }
    public float Length { get; private set; }
    public float Width { get; private set; }
    public int PrimaryNumber { get; private set; }
    public int SecondaryNumber { get; private set; }
    public RunwayDesignator PrimaryDesignator { get; private set; }
    public RunwayDesignator SecondaryDesignator { get; private set; }
    public double PatternAltitude { get; private set; }
    public RunwayPatternFlags PatternFlags { get; private set; }
    public bool Transparent { get; private set; }
    public float FallOff { get; private set; }
    public float? RunwayDeformationAlt { get; set; }
    public int NbDeformations { get; private set; }
    public RunwayLightsIntensity LightsEdge { get; private set; }
    public RunwayLightsIntensity LightsCenter { get; private set; }
    public bool LightCenterRed { get; set; }
    public byte[] Coloration { get; private set; }
    public RunwayMarkings Markings { get; set; }
    public bool GroundMerging { get; set; }
    public bool ExcludeVegetationAround { get; set; }
    public AirportRwyOffsetThreshold? PrimaryThreshold { get; set; }
    public AirportRwyOffsetThreshold? SecondaryThreshold { get; set; }

    public enum RunwayDesignator
    {
        [Description("")]
        None = 0,

        [Description("Left")]
        Left = 1,

        [Description("Right")]
        Right = 2,

        [Description("Center")]
        Center = 3,

        [Description("Water")]
        Water = 4,

        [Description("A")]
        A = 5,

        [Description("B")]
        B = 6
    }

    [Flags]
    public enum RunwayLightsIntensity
    {
        [Description("")]
        None = 0,

        [Description("Low")]
        Low = 1,

        [Description("Medium")]
        Medium = 2,

        [Description("High")]
        High = 4
    }

    [Flags]
    public enum RunwayMarkings
    {
        None = 0,
        Edges = 1 << 0,
        Threshold = 1 << 1,
        FixedDistance = 1 << 2,
        Touchdown = 1 << 3,
        Dashes = 1 << 4,
        Ident = 1 << 5,
        Precision = 1 << 6,
        EdgePavement = 1 << 7,
        SingleEnd = 1 << 8,
        PrimaryClosed = 1 << 9,
        SecondaryClosed = 1 << 10,
        PrimaryStol = 1 << 11,
        SecondaryStol = 1 << 12,
        AlternateThreshold = 1 << 13,
        AlternateFixedDistance = 1 << 14,
        AlternateTouchdown = 1 << 15,
        AlternatePrecision = 1 << 21,
        LeadingZeroIdent = 1 << 22,
        NoThresholdEndArrows = 1 << 23
    }

    [Flags]
    public enum RunwayPatternFlags
    {
        PrimaryTakeOff = 1 << 0,
        PrimaryLanding = 1 << 1,
        PrimaryPatternLeft = 1 << 2,
        PrimaryPatternRight = 1 << 3,
        SecondaryTakeOff = 1 << 4,
        SecondaryLanding = 1 << 5,
        SecondaryPatternLeft = 1 << 6,
        SecondaryPatternRight = 1 << 7
    }

    /// <summary>
    /// Requires the shared reader to sit on the record's first byte. On return the stream sits at
    /// the end of the last sub-record read, which is the record's end when the sizes agree. A null
    /// reader only logs a warning, and every field keeps its default.
    /// </summary>
    public override void Read()
    {
        var fileReader = _bglFile.FileReader;

        if (fileReader == null)
        {
            Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
            return;
        }

        // Size counts the whole record, including the 6 header bytes. nextNode is therefore the
        // absolute position where the record ends, and buffer offset N corresponds to file
        // position FilePosition + 6 + N.
        FilePosition = fileReader.BaseStream.Position;
        Id = fileReader.ReadUInt16();
        NodeSize = Size = fileReader.ReadInt32();
        var nextNode = FilePosition + NodeSize;

        var recordBuffer = fileReader.ReadBytes(Size - 6);
        // Only the top bit of byte 0 is used: for example 0x81 sets Transparent and 0x01 does not.
        Transparent = (recordBuffer[0] & 0x80) == 0x80;

        NbDeformations = recordBuffer[1];

        PrimaryNumber = recordBuffer[2];
        PrimaryDesignator = (RunwayDesignator)recordBuffer[3];
        SecondaryNumber = recordBuffer[4];
        SecondaryDesignator = (RunwayDesignator)recordBuffer[5];

        // None, Water and any unlisted value leave the suffix empty, so a water runway prints with
        // its number alone.
        var primaryDesignator = "";

        switch (PrimaryDesignator)
        {
            case RunwayDesignator.Left:
                primaryDesignator = "L";
                break;
            case RunwayDesignator.Right:
                primaryDesignator = "R";
                break;
            case RunwayDesignator.Center:
                primaryDesignator = "C";
                break;
            case RunwayDesignator.A:
                primaryDesignator = "A";
                break;
            case RunwayDesignator.B:
                primaryDesignator = "B";
                break;
        }

        string secondaryDesignator = "";

        switch (SecondaryDesignator)
        {
            case RunwayDesignator.Left:
                secondaryDesignator = "L";
                break;
            case RunwayDesignator.Right:
                secondaryDesignator = "R";
                break;
            case RunwayDesignator.Center:
                secondaryDesignator = "C";
                break;
            case RunwayDesignator.A:
                secondaryDesignator = "A";
                break;
            case RunwayDesignator.B:
                secondaryDesignator = "B";
                break;
        }

        // Numbers are zero-padded to two digits. For example 9/Left and 27/Right give "Runway 09L
        // - 27R", with PrimaryName "09L" and SecondaryName "27R".
        DisplayLabel = $"Runway {PrimaryNumber:D2}{primaryDesignator} - {SecondaryNumber:D2}{secondaryDesignator}";
        PrimaryName = $"{PrimaryNumber:D2}{primaryDesignator}";
        SecondaryName = $"{SecondaryNumber:D2}{secondaryDesignator}";


        // Two packed little-endian dwords at buffer offsets 6 and 10 are turned into text by
        // Utility.DwordToICAO with its flag set to false.
        PrimaryILSIdent = Utility.DwordToICAO(BitConverter.ToUInt32(recordBuffer, 6), false);
        SecondaryILSIdent = Utility.DwordToICAO(BitConverter.ToUInt32(recordBuffer, 10), false);

        Longitude = Utility.LongitudeFromDword(BitConverter.ToUInt32(recordBuffer, 14));
        Latitude = Utility.LatitudeFromDword(BitConverter.ToUInt32(recordBuffer, 18));
        // The altitude is stored as a signed integer in thousandths, so 152400 becomes 152.4.
        Altitude = BitConverter.ToInt32(recordBuffer, 22) / 1000.0;

        Length = BitConverter.ToSingle(recordBuffer, 26);
        Width = BitConverter.ToSingle(recordBuffer, 30);
        Heading = BitConverter.ToSingle(recordBuffer, 34);

        PatternAltitude = BitConverter.ToSingle(recordBuffer, 38);

        // Byte 44 feeds both setMarkings (its top three bits) and setLights (its low five bits),
        // and byte 45 feeds setPattern and the two flags below. The masks do not overlap, so the
        // order of these calls does not matter.
        setMarkings(recordBuffer);
        setLights(recordBuffer[44]);
        setPattern(recordBuffer[45]);
        // Both flags are inverted: each is true when its bit in byte 45 is clear. For example 0x40
        // gives GroundMerging false and ExcludeVegetationAround true.
        GroundMerging = (recordBuffer[45] & 0x40) != 0x40;
        ExcludeVegetationAround = (recordBuffer[45] & 0x80) != 0x80;
        FallOff = BitConverter.ToSingle(recordBuffer, 66);

        var byteGuid = new byte[16];
        Array.Copy(recordBuffer, 70, byteGuid, 0, 16);
        SurfaceGuid = new Guid(byteGuid);

        // Coloration occupies buffer offsets 86 to 89. The fixed part therefore ends at buffer
        // offset 90, which is file position FilePosition + 96, where the sub-records begin.
        Array.Copy(recordBuffer, 86, Coloration, 0, 4);

        // Setting the file reading position at the beginning of record's child object
        fileReader.BaseStream.Position = FilePosition + 96;

        // The loop stops as soon as the position reaches the record end computed from the header.
        // Each branch must therefore consume exactly one whole sub-record to keep the stream
        // aligned.
        while (fileReader.BaseStream.Position < nextNode)
        {
            // The id is peeked and the stream is rewound by 2, so that the child's own Read can
            // parse the full sub-record header itself.
            var objId = fileReader.ReadUInt16();
            fileReader.BaseStream.Position -= 2;

            switch (objId)
            {
                case 5:
                // The child sets IsPrimary from its own id, 5 being primary. A second sub-record
                // with the same id replaces the earlier property value, but both stay in
                // ChildNodes.
                case 6: // Airport runway offset threshold
                    var offSetThreshold = new AirportRwyOffsetThreshold(_bglFile, this);
                    offSetThreshold.Read();

                    if (offSetThreshold.IsPrimary)
                    {
                        PrimaryThreshold = offSetThreshold;
                    }
                    else
                    {
                        SecondaryThreshold = offSetThreshold;
                    }
                    ChildNodes.Add(offSetThreshold);
                    break;

                default: // Unknown node
                    // FilePosition is captured before the header is read, so the generic node
                    // points at the sub-record's first byte.
                    var addNode = new BglNode(_bglFile)
                    {
                        ParentNode = this,
                        FilePosition = fileReader.BaseStream.Position
                    };

                    var unknownNodeId = fileReader.ReadUInt16();
                    addNode.DisplayLabel = $"Runway_SubNode_{unknownNodeId:X2}";
                    addNode.NodeSize = fileReader.ReadInt32();
                    // The remaining NodeSize - 6 bytes are read and discarded only to advance the
                    // stream to the next sub-record.
                    fileReader.ReadBytes((int)addNode.NodeSize - 6);
                    ChildNodes.Add(addNode);
                    break;
            }
        }
    }

    /// <summary>
    /// Bits 0-1 give the edge intensity and bits 2-3 the center intensity, where 1, 2 and 3 mean
    /// Low, Medium and High. For example 0x1E gives Medium edge lights, High center lights, and bit
    /// 4 set, which makes the center lights red.
    /// </summary>
    private void setLights(byte lightsBytes)
    {
        LightsEdge = RunwayLightsIntensity.None;
        LightsCenter = RunwayLightsIntensity.None;

        if ((lightsBytes & 0x03) == 0x01)
        {
            LightsEdge = RunwayLightsIntensity.Low;
        }
        else if ((lightsBytes & 0x03) == 0x02)
        {
            LightsEdge = RunwayLightsIntensity.Medium;
        }
        else if ((lightsBytes & 0x03) == 0x03)
        {
            LightsEdge = RunwayLightsIntensity.High;
        }

        if ((lightsBytes & 0x0C) == 0x04)
        {
            LightsCenter = RunwayLightsIntensity.Low;
        }
        else if ((lightsBytes & 0x0C) == 0x08)
        {
            LightsCenter = RunwayLightsIntensity.Medium;
        }
        else if ((lightsBytes & 0x0C) == 0x0C)
        {
            LightsCenter = RunwayLightsIntensity.High;
        }

        // LightCenterRed is only ever set to true here, when bit 0x10 is present.
        if ((lightsBytes & 0x10) != 0x10)
        {
            return;
        }

        LightCenterRed = true;
    }

    /// <summary>
    /// Every bit means "not available" when set, so a clear bit adds the flag. For example 0x04
    /// gives takeoff and landing at both ends, a right pattern at the primary end and a left
    /// pattern at the secondary end. Bits 6 and 7 are not read here.
    /// </summary>
    private void setPattern(byte patternByte)
    {
        PatternFlags = 0;

        if ((patternByte & 0x01) == 0)
        {
            PatternFlags = RunwayPatternFlags.PrimaryTakeOff;
        }

        // Primary landing
        if ((patternByte & 0x02) == 0)
        {
            PatternFlags |= RunwayPatternFlags.PrimaryLanding;
        }

        // Primary pattern
        if ((patternByte & 0x04) == 0)
        {
            PatternFlags |= RunwayPatternFlags.PrimaryPatternLeft;
        }
        else
        {
            PatternFlags |= RunwayPatternFlags.PrimaryPatternRight;
        }

        // Secondary takeoff
        if ((patternByte & 0x08) == 0)
        {
            PatternFlags |= RunwayPatternFlags.SecondaryTakeOff;
        }

        // Secondary landing
        if ((patternByte & 0x10) == 0)
        {
            PatternFlags |= RunwayPatternFlags.SecondaryLanding;
        }

        // Secondary pattern
        if ((patternByte & 0x20) == 0)
        {
            PatternFlags |= RunwayPatternFlags.SecondaryPatternLeft;
        }
        else
        {
            PatternFlags |= RunwayPatternFlags.SecondaryPatternRight;
        }
    }

    private void setMarkings(byte[] recordBuffer)
    {
        // Bytes 42 to 44 form a 24-bit little-endian value, and the mask keeps bits 0-15 and
        // 21-23. The mask drops bits 16-20, which byte 44 uses for lights. For example 0x23, 0x01,
        // 0x20 gives 0x200123, which is Edges, Threshold, Ident, SingleEnd and AlternatePrecision.
        Markings = (RunwayMarkings)(recordBuffer[42] + 256 * (recordBuffer[43] + 256 * recordBuffer[44]) & 0xE0FFFF);
    }
}
