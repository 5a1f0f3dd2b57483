/*
 * Decodes an airport delete record from a BGL stream into one bool per kind of scenery to remove.
 * Read consumes a fixed header of id, size and three flag bytes at the stream's current position.
 * It expands each flag bit into its property, then seeks to the record start plus Size, so the
 * reader ends at the next record whatever follows the flags.
 */
using Serilog;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

public class AirportDelete : BglNode
{
    /// <summary>
    /// Bit values of the path flag byte; each matches the bit that Read tests for the property of
    /// the same name.
    /// </summary>
    [Flags]
    private enum DeletePathsEnum
    {
        DeleteDepartures = 1,
        DeleteArrivals = 2,
        DeletePaintedElements = 4,
        DeleteLightSupports = 8,
        DeleteTaxiwaySigns = 16
    }

    [Flags]
    private enum DeleteSceneryTypeEnum
    {
        DeleteApproaches = 1,
        DeleteApronLights = 2,
        DeleteAprons = 4,
        DeleteFrequencies = 8,
        DeleteHelipads = 16,
        DeleteRunways = 32,
        DeleteStarts = 64,
        DeleteTaxiways = 128
    }

    [Flags]
    private enum DeleteSceneryType2Enum
    {
        DeleteBlastFences = 1,
        DeleteBoundaryFences = 2,
        DeleteJetways = 4,
        DeleteControlTowers = 8
    }

    /// <summary>
    /// Hold the raw flag bytes cast to their enums; Read sets them, but only the bool properties
    /// are exposed.
    /// </summary>
    private DeletePathsEnum deletePathsEnum;
    private DeleteSceneryType2Enum deleteSceneryType2Enum;
    private DeleteSceneryTypeEnum deleteSceneryTypeEnum;

    /// <summary>
    /// Stores the parent node and the fixed label; no bytes are read until Read is called.
    /// </summary>
    public AirportDelete(BglFile bglFile, BglNode parentNode)
        : base(bglFile)
    {
        ParentNode = parentNode;
        DisplayLabel = "Delete";
    }

    public ushort Id { get; set; }
    /// <summary>
    /// Record length in bytes counted from the first byte of Id, since Read seeks to FilePosition
    /// plus Size.
    /// </summary>
    public int Size { get; set; }
    public bool DeleteApproaches { get; set; }
    public bool DeleteApronLights { get; set; }
    public bool DeleteAprons { get; set; }
    public bool DeleteFrequencies { get; set; }
    public bool DeleteHelipads { get; set; }
    public bool DeleteRunways { get; set; }
    public bool DeleteStarts { get; set; }
    public bool DeleteTaxiways { get; set; }
    public bool DeleteBlastFences { get; set; }
    public bool DeleteBoundaryFences { get; set; }
    public bool DeleteControlTowers { get; set; }
    public bool DeleteJetways { get; set; }
    public bool DeleteDepartures { get; set; }
    public bool DeleteArrivals { get; set; }
    public bool DeletePaintedElements { get; set; }
    public bool DeleteLightSupports { get; set; }
    public bool DeleteTaxiwaySigns { get; set; }

    public override void Read()
    {
        var fileReader = _bglFile.FileReader;

        // Without a reader nothing is consumed and every property keeps its default, so the node
        // reports no deletions.
        if (fileReader == null)
        {
            Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
            return;
        }

        // Saved before any read so the final seek and NodeSize are measured from the start of the
        // record.
        FilePosition = fileReader.BaseStream.Position;

        Id = fileReader.ReadUInt16();
        Size = fileReader.ReadInt32();

        // Each bool tests one bit; for example a byte of 0x24 sets DeleteAprons (bit 2) and
        // DeleteRunways (bit 5) and leaves the rest false.
        var deleteScenery = fileReader.ReadByte();
        deleteSceneryTypeEnum = (DeleteSceneryTypeEnum)deleteScenery;
        DeleteApproaches = (deleteScenery & (1 << 0)) == 1 << 0;
        DeleteApronLights = (deleteScenery & (1 << 1)) == 1 << 1;
        DeleteAprons = (deleteScenery & (1 << 2)) == 1 << 2;
        DeleteFrequencies = (deleteScenery & (1 << 3)) == 1 << 3;
        DeleteHelipads = (deleteScenery & (1 << 4)) == 1 << 4;
        DeleteRunways = (deleteScenery & (1 << 5)) == 1 << 5;
        DeleteStarts = (deleteScenery & (1 << 6)) == 1 << 6;
        DeleteTaxiways = (deleteScenery & (1 << 7)) == 1 << 7;

        var deleteScenery2 = fileReader.ReadByte();
        deleteSceneryType2Enum = (DeleteSceneryType2Enum)deleteScenery2;
        DeleteBlastFences = (deleteScenery2 & (1 << 0)) == 1 << 0;
        DeleteBoundaryFences = (deleteScenery2 & (1 << 1)) == 1 << 1;
        DeleteJetways = (deleteScenery2 & (1 << 2)) == 1 << 2;
        DeleteControlTowers = (deleteScenery2 & (1 << 3)) == 1 << 3;

        // Three bytes between the second scenery flags and the path flags are read and discarded
        // so the path byte is taken from its fixed place.
        fileReader.ReadBytes(3);

        var deletePaths = fileReader.ReadByte();
        deletePathsEnum = (DeletePathsEnum)deletePaths;
        DeleteDepartures = (deletePaths & (1 << 0)) == 1 << 0;
        DeleteArrivals = (deletePaths & (1 << 1)) == 1 << 1;
        DeletePaintedElements = (deletePaths & (1 << 2)) == 1 << 2;
        DeleteLightSupports = (deletePaths & (1 << 3)) == 1 << 3;
        DeleteTaxiwaySigns = (deletePaths & (1 << 4)) == 1 << 4;

        // The lists of single runways, starts and frequencies to delete follow; skip them.
        fileReader.BaseStream.Position = FilePosition + Size;
        // After the seek this equals Size; the fixed part read above is 12 bytes, so a Size of 12
        // means no trailing lists.
        NodeSize = fileReader.BaseStream.Position - FilePosition;
    }
}
