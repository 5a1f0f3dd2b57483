namespace BRILEVIO.Scenery.Scenery.BglReader.Utils;

/// <summary>
/// A cell of the BGL quad-tree grid. The QMID value (dword B above dword A) holds a marker bit at position
/// 2 × level; below it the bits of u (column, from 180°W eastwards) and v (row, from 90°N southwards)
/// alternate, u on the even bits. At a level the grid is 2^level cells of 360°/2^level longitude by
/// 240°/2^level latitude.
/// </summary>
public class Qmid
{
    public int U { get; private set; }
    public int V { get; private set; }
    public int Level { get; private set; }

    public static Qmid CalcQmidFromDwords(uint dwordA, uint dwordB = 0)
    {
        var value = ((ulong)dwordB << 32) | dwordA;
        var qmid = new Qmid();
        if (value == 0)
        {
            return qmid;
        }

        qmid.Level = (63 - System.Numerics.BitOperations.LeadingZeroCount(value)) / 2;
        for (var bit = 0; bit < qmid.Level; bit++)
        {
            qmid.U |= (int)((value >> (2 * bit)) & 1) << bit;
            qmid.V |= (int)((value >> (2 * bit + 1)) & 1) << bit;
        }

        return qmid;
    }

    public BoundBox GetBoundingCoordinates()
    {
        var cells = Math.Pow(2, Level);
        var width = 360 / cells;
        var height = 240 / cells;
        return new BoundBox
        {
            LeftLongitude = -180 + U * width,
            RightLongitude = -180 + (U + 1) * width,
            UpperLatitude = 90 - V * height,
            LowerLatitude = 90 - (V + 1) * height
        };
    }
}
