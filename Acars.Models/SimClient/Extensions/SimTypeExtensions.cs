/*
 * Sorts the simulators into families by pattern tests and names each one through a switch. The
 * families do not overlap, and None falls into none of them.
 */
using Acars.Models.SimClient.Enums;

namespace Acars.Models.SimClient.Extensions;

public static class SimTypeExtensions
{
    /// <summary>
    /// FS9, FSX and Prepar3D: their scenery is read from MakeRwys files.
    /// </summary>
    public static bool IsP3dFamily(this SimType simType) =>
        simType is SimType.Fs9 or SimType.Fsx or SimType.Prepar3d;

    public static bool IsXPlane(this SimType simType) => simType == SimType.XPlane;

    /// <summary>
    /// Microsoft Flight Simulator 2020 and 2024.
    /// </summary>
    public static bool IsFlightSimulator(this SimType simType) =>
        simType is SimType.MsFs2020 or SimType.MsFs2024;

    /// <summary>
    /// Each known member maps to its name; a value outside the enum, such as (SimType)99, falls
    /// through to ToString and yields "99".
    /// </summary>
    public static string ToStringFast(this SimType simType) => simType switch
    {
        SimType.None => nameof(SimType.None),
        SimType.Fs9 => nameof(SimType.Fs9),
        SimType.Fsx => nameof(SimType.Fsx),
        SimType.Prepar3d => nameof(SimType.Prepar3d),
        SimType.XPlane => nameof(SimType.XPlane),
        SimType.MsFs2020 => nameof(SimType.MsFs2020),
        SimType.MsFs2024 => nameof(SimType.MsFs2024),
        _ => simType.ToString()
    };
}
