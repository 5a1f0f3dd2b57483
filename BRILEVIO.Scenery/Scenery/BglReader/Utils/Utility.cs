/*
 * Static helpers for BGL fields: packed coordinates and file times, base-38 ICAO codes in both
 * directions, raw bytes as integers or hex text, metric conversions and invariant-culture number
 * formatting. The reader helpers consume bytes from the given BinaryReader's current position; the
 * others depend only on their arguments.
 */
using System.Globalization;
using System.Runtime.InteropServices;

namespace BRILEVIO.Scenery.Scenery.BglReader.Utils;

public class Utility
{
    private const double METER_TO_FEET = 3.28083989501312;
    private const double METER_TO_NM = 0.00053995680345572;

    /// <summary>
    /// Joins the two 32-bit halves into one 64-bit count of 100-nanosecond intervals since 1601
    /// UTC; casting the low half back to uint stops it sign-extending when its top bit is set.
    /// </summary>
    public static DateTime FileTimeToSystemTime(uint dateTimeLow, uint dateTimeHigh)
    {
        var fileTime = new System.Runtime.InteropServices.ComTypes.FILETIME();
        fileTime.dwHighDateTime = (int)dateTimeHigh;
        fileTime.dwLowDateTime = (int)dateTimeLow;
        var lft = ((long)fileTime.dwHighDateTime << 32) + (uint)fileTime.dwLowDateTime;
        return DateTime.FromFileTimeUtc(lft);
    }

    /// <summary>
    /// Scales 0 to 805306368 onto -180 to +180 degrees, so 402653184 gives 0.
    /// </summary>
    public static double LongitudeFromDword(uint lval)
    {
        return lval * (360.0 / 805306368.0) - 180.0;
    }

    /// <summary>
    /// Counts down from the pole: 0 gives 90, 268435456 gives 0 and 536870912 gives -90.
    /// </summary>
    public static double LatitudeFromDword(uint lval)
    {
        return 90.0 - lval * (180.0 / 536870912.0);
    }

    /// <summary>
    ///     Converts a double to a string representation with limited decimals.
    ///     Used to write double value in files
    /// </summary>
    /// <param name="val">The value.</param>
    /// <param name="nbDecimals">Number of decimals to keep.</param>
    /// <returns>The string.</returns>
    public static string DoubleToString(double val, int nbDecimals)
    {
        // Math.Round uses banker's rounding, so 2.5 gives "2"; DoubleToString(3.14159, 2) takes
        // factor 100 and factored 314 to return "3.14", with a dot in any culture.
        if (nbDecimals == 0)
            return ((int)Math.Round(val)).ToString(CultureInfo.InvariantCulture);

        var factor = Math.Pow(10, nbDecimals);
        var factored = Math.Round(val * factor);
        var rounded = Math.Round(factored / factor, nbDecimals);

        return rounded.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Reads the value as base-38 digits, most significant first: 0 is a space, 2 to 11 are digits
    /// and 12 to 37 are letters. With shifted the low 5 bits are dropped first, so 15008 becomes
    /// 469 = 12*38+13, giving "AB". Zero yields an empty string.
    /// </summary>
    public static string DwordToICAO(uint dWord, bool shifted = true)
    {
        if (dWord == 0)
            return "";

        List<uint> chars = new List<uint>();

        if (shifted) dWord >>= 5;

        if (dWord < 38)
        {
            chars.Insert(0, dWord);
        }
        else
        {
            while (dWord >= 38)
            {
                var r = dWord % 38;
                chars.Insert(0, r);
                dWord = (dWord - r) / 38;
                if (dWord < 38)
                {
                    chars.Insert(0, dWord);
                }
            }
        }

        var byteArray = new List<byte>();

        foreach (var i in chars)
        {
            switch (i)
            {
                case 0:
                    byteArray.Add(0x20); //Space
                    break;
                case 1:
                {
                    //A-Z
                    byte c = (byte)(0x41 + (i - 12)); // A-Z
                    byteArray.Add(c);
                    break;
                }
                default:
                    if (i < 12) // 0 - 9
                    {
                        byte c = (byte)(0x30 + (i - 2));
                        byteArray.Add(c);
                    }
                    else
                    {
                        byte c = (byte)(0x41 + (i - 12)); // A-Z
                        byteArray.Add(c);
                    }

                    break;
            }
        }

        return System.Text.Encoding.ASCII.GetString(byteArray.ToArray());
    }

    /// <summary>
    /// Inverse of DwordToICAO: uppercases the code, maps each character to its base-38 digit and
    /// accumulates most significant first, so "AB" gives 469, or 15008 when shifted. Any other
    /// character returns 0, as does an empty string. Five characters still fit in 32 bits after the
    /// shift.
    /// </summary>
    public static uint ICAOToDword(string icao, bool shifted = true)
    {
        var asciiBytes = System.Text.Encoding.ASCII.GetBytes(icao.ToUpperInvariant());
        var bytes = new List<int>();

        for (var i = 0; i < asciiBytes.Length; i++)
        {
            if (asciiBytes[i] == 0x20)
                bytes.Add(0);
            else if (asciiBytes[i] >= 0x30 && asciiBytes[i] <= 0x39)
                bytes.Add(2 + (asciiBytes[i] - 0x30));
            else if (asciiBytes[i] >= 0x41 && asciiBytes[i] <= 0x5A)
                bytes.Add(12 + (asciiBytes[i] - 0x41));
            else
                return 0; // Invalid character
        }

        uint result = 0;

        foreach (var byteValue in bytes) result = result * 38 + (uint)byteValue;

        if (shifted) result <<= 5; // (result << 5)
        return result;
    }

    /// <summary>
    ///     Reads the specified amount of bytes from a file stream into an uint value
    /// </summary>
    /// <returns>A value read from the file. It is an uint type variable (4 Bytes).</returns>
    public static uint ReadToUint(BinaryReader fileReader, int nbBytesToRead)
    {
        // Copies the bytes into a zeroed four-byte buffer read in machine byte order, so on
        // little-endian hosts the 2 bytes 0x34 0x12 give 0x1234; nbBytesToRead must be 0 to 4.
        var bytes = fileReader.ReadBytes(nbBytesToRead);
        var fourBytes = new byte[4];
        Array.Copy(bytes, fourBytes, nbBytesToRead);

        return BitConverter.ToUInt32(fourBytes, 0);
    }

    /// <summary>
    /// These return the raw bytes as uppercase hex in file order, space-separated, for fields whose
    /// meaning is not decoded.
    /// </summary>
    public static string Unknown_Byte(BinaryReader fileReader)
    {
        return $"{fileReader.ReadByte():X2}";
    }

    public static string Unknown_Word(BinaryReader fileReader)
    {
        var bytes = fileReader.ReadBytes(2);
        return $"{bytes[0]:X2} {bytes[1]:X2}";
    }

    public static string Unknown_Dword(BinaryReader fileReader)
    {
        var bytes = fileReader.ReadBytes(4);
        return $"{bytes[0]:X2} {bytes[1]:X2} {bytes[2]:X2} {bytes[3]:X2}";
    }

    public static double MeterToFeet(double meterValue)
    {
        return meterValue * 3.2808398950131235;
    }

    public static double MeterToNauticalMile(double meterValue)
    {
        return meterValue * METER_TO_NM;
    }
}
