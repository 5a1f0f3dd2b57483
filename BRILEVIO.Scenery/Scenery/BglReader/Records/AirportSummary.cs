/*
 * Decodes an airport summary record sequentially from the reader. The record holds an availability
 * bitmask, a position and altitude, an ICAO code and region code, a magnetic variation, the
 * longest runway and its heading, and a packed fuel dword. The fuel dword is split into two
 * boolean flags plus a per-fuel-type availability map. After reading, the stream is placed at the
 * record's end as computed from the header size.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Serilog;
using BRILEVIO.Scenery.Scenery.BglReader.Utils;

namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

public class AirportSummary : BglNode
{
    public string Icao { get; private set; } = "";
    public string RegionIdent { get; private set; } = "";

    [Flags]
    public enum AirportAvailabilityEnum
    {
        Tower = 1 << 0,
        Asphalt_Concrete = 1 << 1,
        WaterOnly = 1 << 2,
        GPS_Approach = 1 << 5,
        VOR_Approach = 1 << 6,
        NDB_Approach = 1 << 7,
        ILS_Approach = 1 << 8,
        LOC_Approach = 1 << 9,
        SDF_Approach = 1 << 10,
        LDA_Approach = 1 << 11,
        VORDME_Approach = 1 << 12,
        NDBDME_Approach = 1 << 13,
        RNAV_Approach = 1 << 14,
        LOCBC_Approach = 1 << 15
    }

    public enum FuelAvailabilityEnum
    {
        No = 0,
        Unknown = 1,
        PriorRequest = 2,
        Yes = 3,
    }

    public AirportSummary(BglFile bglFile) : base(bglFile)
    {
        // The dictionary is created once here and filled by Read. Its keys are fuel names, and an
        // entry exists only for types whose 2-bit field is nonzero.
        FuelAvailability = new Dictionary<string, FuelAvailabilityEnum>();
    }

    public ushort Id { get; set; }
    public int Size { get; set; }
    public double Longitude { get; private set; }
    public double Latitude { get; private set; }
    public double Altitude { get; private set; }
    public float MagneticVariation { get; private set; }
    public float MaxRunwayLength { get; private set; }
    public float RunwayHeading { get; private set; }
    public bool HasJetFuel { get; private set; }
    public bool HasAvGas { get; private set; }
    public ushort AvailabilityFlags { get; set; }
    public Dictionary<string, FuelAvailabilityEnum> FuelAvailability { get; private set; }

    public override void Read()
    {
        BinaryReader fileReader = _bglFile.FileReader;

        if (fileReader == null)
        {
            Log.Warning("Error reading bgl file: {file}", _bglFile.FilePath);
            return;
        }

        FilePosition = fileReader.BaseStream.Position;
        Id = fileReader.ReadUInt16();
        Size = fileReader.ReadInt32();
        // The position after the header plus Size - 6 equals FilePosition + Size, which is the
        // first byte after this record.
        long nextNode = fileReader.BaseStream.Position + Size - 6;

        AvailabilityFlags = fileReader.ReadUInt16();

        Longitude = Utility.LongitudeFromDword(fileReader.ReadUInt32());
        Latitude = Utility.LatitudeFromDword(fileReader.ReadUInt32());
        Altitude = fileReader.ReadInt32() / 1000.0;

        // Both codes pass true as Utility.DwordToICAO's second argument, unlike the runway ILS
        // idents, which pass false.
        Icao = Utility.DwordToICAO(fileReader.ReadUInt32(), true);
        DisplayLabel = Icao;

        RegionIdent = Utility.DwordToICAO(fileReader.ReadUInt32(), true);
        MagneticVariation = fileReader.ReadSingle();

        // Values above 180 are turned into negatives, so 350 is stored as -10 and 180 itself stays
        // 180.
        if (MagneticVariation > 180)
        {
            MagneticVariation -= 360;
        }

        MaxRunwayLength = fileReader.ReadSingle();
        RunwayHeading = fileReader.ReadSingle();

        uint fuelFlags = fileReader.ReadUInt32();
        // Bits 31 and 30 give the two boolean fuel flags. Bits 0-25 hold the per-type fields
        // decoded by ParseFuelFlags.
        HasJetFuel = (fuelFlags & 0x80000000) == 0x80000000;
        HasAvGas = (fuelFlags & 0x40000000) == 0x40000000;
        
        var fuelAvailability = FuelAvailability;
        // Dictionary.Add is used, so the map must not already contain these keys when Read runs.
        ParseFuelFlags(fuelFlags, ref fuelAvailability);
        FuelAvailability = fuelAvailability;

        fileReader.BaseStream.Position = nextNode;
    }

    /// <summary>
    /// Each fuel type occupies two bits, starting at bit 0 and stepping by 2 up to bits 24-25. Each
    /// field is shifted down and cast to FuelAvailabilityEnum. For example 0x3000 yields "Jet" as
    /// Yes (3), and 0x0008 yields "Octane 87" as PriorRequest (2). A zero field adds no entry.
    /// </summary>
    private static void ParseFuelFlags(uint fuelFlags, ref Dictionary<string, FuelAvailabilityEnum> fuelAvailability)
    {
        if ((fuelFlags & 0x0003) != 0)
        {
            fuelAvailability.Add("Octane 73", (FuelAvailabilityEnum)(fuelFlags & 0x0003));
        }

        if ((fuelFlags & 0x000C) != 0)
        {
            fuelAvailability.Add("Octane 87", (FuelAvailabilityEnum)((fuelFlags & 0x000C) >> 2));
        }

        if ((fuelFlags & 0x0030) != 0)
        {
            fuelAvailability.Add("Octane 100", (FuelAvailabilityEnum)((fuelFlags & 0x0030) >> 4));
        }

        if ((fuelFlags & 0x00C0) != 0)
        {
            fuelAvailability.Add("Octane 130", (FuelAvailabilityEnum)((fuelFlags & 0x00C0) >> 6));
        }

        if ((fuelFlags & 0x0300) != 0)
        {
            fuelAvailability.Add("Octane 145", (FuelAvailabilityEnum)((fuelFlags & 0x0300) >> 8));
        }

        if ((fuelFlags & 0x0C00) != 0)
        {
            fuelAvailability.Add("MOGAS", (FuelAvailabilityEnum)((fuelFlags & 0x0C00) >> 10));
        }

        if ((fuelFlags & 0x3000) != 0)
        {
            fuelAvailability.Add("Jet", (FuelAvailabilityEnum)((fuelFlags & 0x3000) >> 12));
        }

        if ((fuelFlags & 0xC000) != 0)
        {
            fuelAvailability.Add("JetA", (FuelAvailabilityEnum)((fuelFlags & 0xC000) >> 14));
        }

        if ((fuelFlags & 0x030000) != 0)
        {
            fuelAvailability.Add("JetA1", (FuelAvailabilityEnum)((fuelFlags & 0x030000) >> 16));
        }

        if ((fuelFlags & 0x0C0000) != 0)
        {
            fuelAvailability.Add("JetAP", (FuelAvailabilityEnum)((fuelFlags & 0x0C0000) >> 18));
        }

        if ((fuelFlags & 0x300000) != 0)
        {
            fuelAvailability.Add("JetB", (FuelAvailabilityEnum)((fuelFlags & 0x300000) >> 20));
        }

        if ((fuelFlags & 0xC00000) != 0)
        {
            fuelAvailability.Add("Jet4", (FuelAvailabilityEnum)((fuelFlags & 0xC00000) >> 22));
        }

        if ((fuelFlags & 0x3000000) != 0)
        {
            fuelAvailability.Add("Jet5", (FuelAvailabilityEnum)((fuelFlags & 0x3000000) >> 24));
        }
    }

    /// <summary>
    /// Maps each set bit to the name of the matching AirportAvailabilityEnum member, in bit order.
    /// Bits 3 and 4 have no name and are ignored, and 0 returns an empty list.
    /// </summary>
    private static List<string> ParseAvailabilityFlags(ushort flags)
    {
        var availableAirportInformation = new List<string>();

        if ((flags & 0x0001) == 0x0001)
        {
            availableAirportInformation.Add("Tower");
        }

        if ((flags & 0x0002) == 0x0002)
        {
            availableAirportInformation.Add("Asphalt_Concrete");
        }

        if ((flags & 0x0004) == 0x0004)
        {
            availableAirportInformation.Add("WaterOnly");
        }

        if ((flags & 0x0020) == 0x0020)
        {
            availableAirportInformation.Add("GPS_Approach");
        }

        if ((flags & 0x0040) == 0x0040)
        {
            availableAirportInformation.Add("VOR_Approach");
        }

        if ((flags & 0x0080) == 0x0080)
        {
            availableAirportInformation.Add("NDB_Approach");
        }

        if ((flags & 0x0100) == 0x0100)
        {
            availableAirportInformation.Add("ILS_Approach");
        }

        if ((flags & 0x0200) == 0x0200)
        {
            availableAirportInformation.Add("LOC_Approach");
        }

        if ((flags & 0x0400) == 0x0400)
        {
            availableAirportInformation.Add("SDF_Approach");
        }

        if ((flags & 0x0800) == 0x0800)
        {
            availableAirportInformation.Add("LDA_Approach");
        }

        if ((flags & 0x1000) == 0x1000)
        {
            availableAirportInformation.Add("VORDME_Approach");
        }

        if ((flags & 0x2000) == 0x2000)
        {
            availableAirportInformation.Add("NDBDME_Approach");
        }

        if ((flags & 0x4000) == 0x4000)
        {
            availableAirportInformation.Add("RNAV_Approach");
        }

        if ((flags & 0x8000) == 0x8000)
        {
            availableAirportInformation.Add("LOCBC_Approach");
        }

        return availableAirportInformation;
    }
}
