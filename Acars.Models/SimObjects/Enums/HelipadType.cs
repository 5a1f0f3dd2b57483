namespace Acars.Models.SimObjects.Enums;

/// <summary>
/// Helipad markings, numbered as the FS scenery codes (low 4 bits of the MakeRwys helipad flags).
/// </summary>
public enum HelipadType
{
    None = 0,
    H = 1,
    Square = 2,
    Circle = 3,
    Medical = 4
}
