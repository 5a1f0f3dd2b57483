namespace Acars.Models.SimObjects.Enums;

/// <summary>
/// Parking types, numbered as the FS scenery parking codes (MakeRwys G5.csv, BGL parking spots).
/// </summary>
public enum GateType
{
    None = 0,
    RampGa = 1,
    Ramp = RampGa,
    RampGaSmall = 2,
    RampGaMedium = 3,
    RampGaLarge = 4,
    RampCargo = 5,
    RampMilitaryCargo = 6,
    RampMilitaryCombat = 7,
    GateSmall = 8,
    GateMedium = 9,
    Jets = GateMedium,
    GateHeavy = 10,
    Heavy = GateHeavy,
    DockGa = 11,
    Fuel = 12,
    Vehicle = 13,
    RampGaExtra = 14,
    GateExtra = 15
}
