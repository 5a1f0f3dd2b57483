using System.ComponentModel;

namespace Acars.Models.SimClient.Enums;

/// <summary>
/// The flight simulator a profile flies with.
/// </summary>
public enum SimType
{
    [Description("None")]
    None,

    [Description("FS2004")]
    Fs9,

    [Description("FSX")]
    Fsx,

    [Description("Prepar3D")]
    Prepar3d,

    [Description("X-Plane")]
    XPlane,

    [Description("MSFS 2020")]
    MsFs2020,

    [Description("MSFS 2024")]
    MsFs2024
}
