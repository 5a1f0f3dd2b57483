using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Tests;

/// <summary>
/// Writes small BGL files: a header, one section (airport by default) with one sub-section, and its records.
/// </summary>
public static class BglBuilder
{
    public static byte[] AirportFile(params byte[][] airportRecords) => SectionFile(0x03u, airportRecords);

    public static byte[] SectionFile(uint sectionType, params byte[][] records)
    {
        var data = records.SelectMany(r => r).ToArray();
        using var stream = new MemoryStream();
        using var w = new BinaryWriter(stream);
        w.Write(0x19920201u);
        w.Write(56);
        w.Write(DateTime.UtcNow.ToFileTimeUtc());
        w.Write(0x08051803u);
        w.Write(1);
        for (var i = 0; i < 8; i++)
            w.Write(i == 0 ? 0x16u : 0u);
        // section: its type, 16-byte sub-section entries, one entry at 76
        w.Write(sectionType); w.Write(1u); w.Write(1); w.Write(76u); w.Write(16u);
        // sub-section entry: QMID, records, data offset, data size
        w.Write(0x12345u); w.Write(records.Length); w.Write(92u); w.Write((uint)data.Length);
        w.Write(data);
        return stream.ToArray();
    }

    public static byte[] Airport(string icao, double lat, double lon, float magVar, params byte[][] children)
    {
        var body = new MemoryStream();
        var w = new BinaryWriter(body);
        w.Write(new byte[] { (byte)children.Count(c => c[0] == 0xCE), 0, 0, 0, 0, 0 });
        w.Write(Lon(lon)); w.Write(Lat(lat)); w.Write(30000);
        w.Write(new byte[12]);
        w.Write(magVar);
        w.Write(Utility.ICAOToDword(icao)); w.Write(0u);
        w.Write(new byte[4]);
        w.Write(new byte[16]);
        foreach (var child in children)
            w.Write(child);
        return Record(0x56, body.ToArray());
    }

    public static byte[] Name(string name) => Record(0x19, System.Text.Encoding.UTF8.GetBytes(name + "\0"));

    public static byte[] DeleteRunwaysAndTaxiways() => Record(0x33, [0x20 | 0x80, 0, 0, 0, 0, 0]);

    public static byte[] Runway(int primary, int secondary, double lat, double lon, float lengthM, float widthM, float headingTrue)
    {
        var b = new byte[90];
        b[2] = (byte)primary; b[3] = 1; b[4] = (byte)secondary; b[5] = 2;
        BitConverter.GetBytes(Lon(lon)).CopyTo(b, 14);
        BitConverter.GetBytes(Lat(lat)).CopyTo(b, 18);
        BitConverter.GetBytes(lengthM).CopyTo(b, 26);
        BitConverter.GetBytes(widthM).CopyTo(b, 30);
        BitConverter.GetBytes(headingTrue).CopyTo(b, 34);
        return Record(0xCE, b);
    }

    /// <summary>
    /// Parking spots of name GATE_A (12) and type GATE_MEDIUM (9), numbered from 1.
    /// </summary>
    public static byte[] Parkings(params (double Lat, double Lon)[] spots)
    {
        var body = new MemoryStream();
        var w = new BinaryWriter(body);
        w.Write((ushort)spots.Length);
        for (var i = 0; i < spots.Length; i++)
        {
            w.Write((byte)12); w.Write((byte)(9 | ((i + 1) << 4))); w.Write((byte)0); w.Write((byte)0);
            w.Write(20f); w.Write(90f);
            w.Write(new byte[16]);
            w.Write(Lon(spots[i].Lon)); w.Write(Lat(spots[i].Lat));
            w.Write(new byte[8]);
            w.Write(new byte[12]);
        }

        return Record(0xE7, body.ToArray());
    }

    /// <summary>
    /// A terrain vector record (section 0x65) of the given attribute data and shapes.
    /// </summary>
    public static byte[] Vectors(byte[] attributes, params byte[][] shapes)
    {
        var body = new MemoryStream();
        var w = new BinaryWriter(body);
        w.Write(6); w.Write(0x16u); w.Write(0u); w.Write((uint)shapes.Length); w.Write(attributes.Length);
        w.Write(new byte[12]);
        w.Write(attributes);
        foreach (var shape in shapes)
            w.Write(shape);
        return body.ToArray();
    }

    /// <summary>
    /// A vector shape naming the attribute at offset 0, with compressed (method 1) polylines of three points
    /// from (0x100, 0x200) by steps of (0x10, 0x20) and the given delta data.
    /// </summary>
    public static byte[] Shape(params byte[][] compressedDeltas)
    {
        var body = new MemoryStream();
        var w = new BinaryWriter(body);
        w.Write(compressedDeltas.Length); w.Write(2u); w.Write((short)1); w.Write(0u);
        foreach (var deltas in compressedDeltas)
        {
            w.Write(3); w.Write((byte)0); w.Write((byte)1);
            w.Write(0x100u); w.Write(0x200u); w.Write(0x10u); w.Write(0x20u); w.Write(deltas.Length); w.Write(deltas);
        }

        return body.ToArray();
    }

    public static byte[] Record(ushort id, byte[] body)
    {
        var record = new byte[body.Length + 6];
        BitConverter.GetBytes(id).CopyTo(record, 0);
        BitConverter.GetBytes(record.Length).CopyTo(record, 2);
        body.CopyTo(record, 6);
        return record;
    }

    private static uint Lon(double lon) => (uint)Math.Round((lon + 180) * 805306368.0 / 360);

    private static uint Lat(double lat) => (uint)Math.Round((90 - lat) * 536870912.0 / 180);
}
