/*
 * Reads one section record from the shared reader: its type, size seed, subsection count, first
 * subsection offset and total size, and checks the type and the size. Later, ReadSectionQmids
 * seeks to the subsection table and builds and reads one SectionQmid child per entry, in sequence.
 * Reading the P3D airport summary type marks the whole file as P3D.
 */
using System;
using System.IO;
using Serilog;

namespace BRILEVIO.Scenery.Scenery.BglReader;

public class BglSection : BglNode, IDisposable
{
    public enum SectionType
    {
        None = 0x00,
        Copyright = 0x01,
        Guid = 0x02,
        Airport = 0x03,
        Nav = 0x13,
        NDB = 0x17,
        Marker = 0x18,
        Boundary = 0x20,
        Waypoint = 0x22,
        Geopol = 0x23,
        SceneryObjects = 0x25,
        NameList = 0x27,
        NAVIndex = 0x28,
        NDBIndex = 0x29,
        WaypointIndex = 0x2A,
        ModelData = 0x2B,
        AirportSummary = 0x2c,
        Exclusion = 0x2e,
        TimeZone = 0x2f,
        ModelIndex = 0x30,
        LandmarkLocation = 0x31,
        TerrainVectorDb = 0x65,
        TerrainElevation = 0x67,
        TerrainLandClass = 0x68,
        TerrainWaterClass = 0x69,
        TerrainRegion = 0x6a,
        PopulationDensity = 0x6c,
        AutogenAnnotation = 0x6d,
        TerrainIndex = 0x6e,
        TerrainTextureLookup = 0x6f,
        TerrainSeasonJan = 0x78,
        TerrainSeasonFeb = 0x79,
        TerrainSeasonMar = 0x7a,
        TerrainSeasonApr = 0x7b,
        TerrainSeasonMay = 0x7c,
        TerrainSeasonJun = 0x7d,
        TerrainSeasonJul = 0x7e,
        TerrainSeasonAug = 0x7f,
        TerrainSeasonSep = 0x80,
        TerrainSeasonOct = 0x81,
        TerrainSeasonNov = 0x82,
        TerrainSeasonDec = 0x83,
        TerrainPhotoJan = 0x8c,
        TerrainPhotoFeb = 0x8d,
        TerrainPhotoMar = 0x8e,
        TerrainPhotoApr = 0x8f,
        TerrainPhotoMay = 0x90,
        TerrainPhotoJun = 0x91,
        TerrainPhotoJul = 0x92,
        TerrainPhotoAug = 0x93,
        TerrainPhotoSep = 0x94,
        TerrainPhotoOct = 0x95,
        TerrainPhotoNov = 0x96,
        TerrainPhotoDec = 0x97,
        TerrainPhotoNight = 0x98,
        Tacan = 0xA0,
        TacanIndex = 0xA1,
        AirportSummary_P3D = 0xAA,

        FakeTypes = 10000,
        /// <summary>
        /// IcaoRunway takes the value 10001, the next one after FakeTypes.
        /// </summary>
        IcaoRunway,
    }

    public long SectionFileOffset { get; set; }
    public SectionType BglType { get; private set; }
    public uint SectionSize { get; private set; }
    public uint SubSectionSizeSeed { get; private set; }
    public int NbSubSections { get; private set; }
    public long FirstSubSectionFileOffset { get; private set; }

    public BglSection(BglFile bglFile) : base(bglFile)
    {
    }

    public void Dispose()
    {
    }

    public override void Read()
    {
        var reader = _bglFile.FileReader;

        if (reader == null)
        {
            Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
            return;
        }

        FilePosition = reader.BaseStream.Position;


        uint value = reader.ReadUInt32();
        // Enum.GetName returns null for an unnamed value, so any type code not listed above stops
        // loading with FileLoadException.
        if (Enum.GetName(typeof(SectionType), value) == null)
        {
            throw new FileLoadException($"Invalid section type: 0x{value:X2}");
        }

        BglType = (SectionType)value;

        if (BglType == SectionType.AirportSummary_P3D)
        {
            _bglFile.BglVersion = BglFile.BglVersionSpecifier.P3D;
        }

        DisplayLabel = BglType.ToString();

        // AirportSummary and AirportSummary_P3D share this prefix, so both are shown under the
        // same label.
        if (DisplayLabel.StartsWith(nameof(SectionType.AirportSummary), StringComparison.Ordinal))
        {
            DisplayLabel = nameof(SectionType.AirportSummary);
        }

        SubSectionSizeSeed = reader.ReadUInt32();
        NbSubSections = reader.ReadInt32();
        FirstSubSectionFileOffset = reader.ReadUInt32();

        SectionSize = reader.ReadUInt32();
        // The entry size is bit 0x10000 of the seed OR'd with 0x40000, shifted right by 14, which
        // gives 16 bytes, or 20 when that bit is set. For example, 5 entries without the bit must
        // give a SectionSize of 80.
        if (NbSubSections * (int)(((SubSectionSizeSeed & 0x010000) | 0x040000) >> 14) != (int)SectionSize)
        {
            throw new FileLoadException("Invalid BGL Section Size");
        }

        // A section record is five 4-byte fields, so NodeSize is 20.
        NodeSize = reader.BaseStream.Position - FilePosition;
    }

    public void ReadSectionQmids()
    {
        // The children are reset so that calling this again does not duplicate the subsections.
        ChildNodes = [];

        var reader = _bglFile.FileReader;
        if (reader == null)
        {
            Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
            return;
        }

        reader.BaseStream.Position = FirstSubSectionFileOffset;

        for (var i = 0; i < NbSubSections; i++)
        {
            // The check runs before each entry is read and throws once reading has moved more than
            // SectionSize bytes past the first subsection.
            if (reader.BaseStream.Position - FirstSubSectionFileOffset > SectionSize)
            {
                throw new FileLoadException("Trying to read beyond section limit.");
            }

            var subSection = new SectionQmid(_bglFile) { ParentNode = this };
            // The child is added before its Read, so it stays listed even if that Read throws.
            ChildNodes.Add(subSection);

            subSection.Read();
        }
    }

}
