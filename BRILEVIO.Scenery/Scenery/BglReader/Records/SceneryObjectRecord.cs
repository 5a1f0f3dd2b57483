/*
 * GetRecord logs a warning and returns null when the BglFile has no reader; otherwise it reads one
 * ushort, rewinds two bytes so the stream position is unchanged, and returns null.
 */
using Serilog;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

public class SceneryObjectRecord
{
    public static BglNode? GetRecord(BglFile bglFile, BglNode parentNode)
    {
        var fileReader = bglFile.FileReader;
        if (fileReader == null)
        {
            Log.Warning("Error reading bgl file: {file}", bglFile.FilePath);
            return null;
        }

        fileReader.ReadUInt16();
        fileReader.BaseStream.Position -= 2;

        return null;
    }

    public enum ImageComplexitySpecifier
    {
        VerySparse = 0,
        Sparse = 1,
        Normal = 2,
        Dense = 3,
        VeryDense = 4,
        ExtremelyDense = 5
    }

}
