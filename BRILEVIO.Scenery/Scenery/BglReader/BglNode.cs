/*
 * Base type for items read from a BglFile, holding the shared file, the item's position and size,
 * and its parent and child links. It also has static helpers that convert units and format
 * numbers, offsets and flags as invariant-culture text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Scenery.BglReader;

public class BglNode(BglFile bglFile)
{
    protected BglFile _bglFile { get; set; } = bglFile;

    public uint SectionId { get; set; }
    public string DisplayLabel { get; set; } = "";
    public long FilePosition { get; set; }
    public long NodeSize { get; set; }
    public BglNode ParentNode { get; set; } = null;
    public List<BglNode> ChildNodes { get; protected set; } = [];
    public bool IsPlaceHolder { get; set; }

    /// <summary>
    /// The base version reads nothing: it clears the children and seeks to FilePosition + NodeSize,
    /// so the next read starts just after this node. Without a reader it returns with ChildNodes
    /// empty.
    /// </summary>
    public virtual void Read()
    {
        ChildNodes = [];

        if (_bglFile.FileReader == null)
        {
            return;
        }

        _bglFile.FileReader.BaseStream.Position = FilePosition;
        _bglFile.FileReader.BaseStream.Position += NodeSize;
    }

    /// <summary>
    /// The method shortens the hex text in steps of four leading zeros and then two. For example,
    /// 0x1234 gives "00001234" and then "1234", while 0x12 gives "0012" and then "12". For 0, the
    /// text falls to "", becomes "0000" and ends as "00".
    /// </summary>
    protected static string GetFormattedOffset(long offset)
    {
        var offsetStr = offset.ToString("X8", CultureInfo.InvariantCulture);

        while (offsetStr.StartsWith("0000", StringComparison.Ordinal))
        {
            offsetStr = offsetStr.Substring(4);
        }

        if (string.IsNullOrEmpty(offsetStr))
        {
            offsetStr = "0000";
        }

        if (offsetStr.Length == 4 && offsetStr.StartsWith("00", StringComparison.Ordinal))
        {
            offsetStr = offsetStr.Substring(2);
        }

        return offsetStr;
    }

    /// <summary>
    /// Converts Meters To Feet
    /// </summary>
    /// <param name="meterValue">Height in Meter</param>
    public static double MeterToFeet(double meterValue)
    {
        // 1 m = 3,2808398950131 ft
        return meterValue * 3.2808398950131235;
    }

    public static double MeterToNauticalMile(double meterValue)
    {
        // 1 m = 0,000539956803456 nmi
        return meterValue * 0.00053995680345572;
    }

    public static string FormatLongitude(double longVal)
    {
        return longVal.ToString("F9", CultureInfo.InvariantCulture);
    }

    public static string FormatLatitude(double longVal)
    {
        return longVal.ToString("F9", CultureInfo.InvariantCulture);
    }

    public static string FormatDistance(double alt)
    {
        return alt.ToString("F3", CultureInfo.InvariantCulture) + " m";
    }

    public static string FormatLongDistance(double alt)
    {
        return (alt / 1000).ToString("F2", CultureInfo.InvariantCulture) + " km";
    }

    /// <summary>
    /// Enum.ToString joins set flags with commas, and each name is trimmed. With a label, the label
    /// comes first and every flag follows on its own tab-indented entry.
    /// </summary>
    public static List<string> FormatEnumerationFlags(string label, Enum flags)
    {
        var result = new List<string>();
        var values = flags.ToString().Split(',');

        if (!string.IsNullOrEmpty(label))
        {
            result.Add(label);
        }

        foreach (var value in values)
        {
            if (string.IsNullOrEmpty(label))
            {
                result.Add($"{value.Trim()}");
            }
            else
            {
                result.Add($"{"\t"}{value.Trim()}");
            }
        }

        return result;
    }

    public static float ShortToReal(byte[] bytes)
    {
        return ShortToReal(bytes[0], bytes[1]);
    }

    /// <summary>
    /// Decodes a two-byte real: bit 7 of b2 is the sign, the other bits of b2 with the top bit of
    /// b1 give the exponent, and b1 supplies the fraction. For example, b1=0x40 and b2=0x40 give
    /// exponent 1, e1=64 and e3=2, with no shift because the exponent is odd, so the result is
    /// 64/64+2 = 3.
    /// </summary>
    public static float ShortToReal(byte b1, byte b2)
    {
        var result = 0.0;

        if (b1 == 0 && b2 == 0)
        {
            return (float)result;
        }

        var init_exponent = 2 * (b2 & 0x7F) - 127;
        var exponent = b1 < 128 ? init_exponent : init_exponent + 1;

        var e1 = Math.Pow(2, 7 - exponent);
        var e3 = Math.Pow(2, exponent);

        var shift = Math.Abs(exponent) % 2 == 1 ? 0 : 128;

        result = (b1 - shift) / e1 + e3;

        // The number of decimals is the count needed to show the step 1/e1. For e1=32,
        // log10(1/32)≈-1.5 floors to -2, which gives 2 decimals.
        var precision = -(int)Math.Floor(Math.Min(0, Math.Log10(1 / e1)));

        if (precision > 0)
        {
            var rounder = Math.Pow(10, precision);
            result = Math.Round(result * rounder) / rounder;
        }

        if ((b2 & 0x80) == 0x80)
        {
            result *= -1;
        }

        return (float)result;
    }

    /// <summary>
    /// The angle's sign is inverted before it is formatted with one decimal.
    /// </summary>
    public static string FormatMagneticVariation(double angleValue)
    {
        return Utility.DoubleToString(-angleValue, 1);
    }
}
