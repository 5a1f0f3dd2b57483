using System;

namespace FSUIPC
{
    /// <summary>Error codes carried by FSUIPCException</summary>
    public enum FSUIPCError
    {
        FSUIPC_ERR_OK = 0,
        FSUIPC_ERR_NOFS,
        FSUIPC_ERR_NOTOPEN,
        FSUIPC_ERR_SENDMSG,
        FSUIPC_NO_DATABASE,
        FSUIPC_MAKERUNWAYS_FILES_MISSING,
    }

    public enum OffsetAction { Read, Write }

    /// <summary>The flight simulator behind the connection (codes as held in offset 0x3308)</summary>
    public enum FlightSim { Unknown = 0, FS98, FS2K, CFS2, CFS1, FLY, FS2K2, FS2K4, FSX, ESP, P3D, FSX64, P3D64, MSFS, MSFS2024 }

    [Flags]
    public enum AirportComponents { Runways = 1, ComFrequencies = 2, Gates = 4, Helipads = 8, Taxiways = 16 }

    /// <summary>Runway designator; the values are the digits of the R5.csv runway code</summary>
    public enum FSRunwayDesignator { none = 0, left = 1, right = 2, centre = 3, water = 4 }

    /// <summary>Surface names as written in Runways.xml &lt;Def&gt;; the values are the Helipads.csv surface codes</summary>
    public enum FsSurface
    {
        Concrete = 0, Grass, Water, Grass_bumpy, Asphalt, Short_grass, Long_grass, Hard_turf, Snow, Ice, Urban, Forest, Dirt,
        Coral, Gravel, Oil_treated, Steel_mats, Bituminus, Brick, Macadam, Planks, Sand, Shale, Tarmac, Wright_flyer_track,
        Unknown = 254,
    }

    public enum FsApproachLights { NONE, ODALS, MALSF, MALSR, SSALF, SSALR, ALSF1, ALSF2, RAIL, CALVERT, CALVERT2, MALS, SALS, SALSF, SSALS }

    public enum FsLightBrightness { None, Low, Medium, High }

    public enum FsVASIType { Unknown, VASI21, VASI31, VASI22, VASI32, VASI23, VASI33, PAPI2, PAPI4, TRICOLOR, PVASI, TVASI, BALL, APAP_PANELS }

    public enum FsPatternDirection { Left, Right }

    /// <summary>Parking types; the values are the G5.csv type codes</summary>
    public enum FsGateType
    {
        NONE = 0, RAMP_GA, RAMP_GA_SMALL, RAMP_GA_MEDIUM, RAMP_GA_LARGE, RAMP_CARGO, RAMP_MIL_CARGO, RAMP_MIL_COMBAT,
        GATE_SMALL, GATE_MEDIUM, GATE_HEAVY, DOCK_GA, FUEL, VEHICLE, RAMP_GA_EXTRA, GATE_EXTRA
    }

    /// <summary>Helipad types; the values are the low four bits of the Helipads.csv flags</summary>
    public enum FsHelipadType { NONE = 0, H, SQUARE, CIRCLE, MEDICAL }

    /// <summary>COM frequency types; the values are the F5.csv type codes</summary>
    public enum FsAirportComType
    {
        ATIS = 1, MULTICOM, UNICOM, CTAF, GROUND, TOWER, CLEARANCE, APPROACH, DEPARTURE, CENTER, FSS, AWOS, ASOS,
        CLEARANCE_PRE_TAXI, REMOTE_CLEARANCE_DELIVERY
    }

    /// <summary>Taxiway segment types; the values are the T5.csv point type codes</summary>
    public enum FsTaxiwaySegmentType { Unknown = 0, Taxi, Runway, Parking, Path, Closed, Vehicle }

    /// <summary>Fuel tanks of the aircraft</summary>
    public enum FSFuelTanks
    {
        Centre_Main, Centre_2, Centre_3, Left_Main, Left_Aux, Left_Tip, Right_Main, Right_Aux, Right_Tip, External_1, External_2
    }

    /// <summary>How much the MSFS variable services write to their log</summary>
    public enum LOGLEVEL { LOG_LEVEL_DISABLED, LOG_LEVEL_INFO, LOG_LEVEL_DEBUG, LOG_LEVEL_TRACE }
}
