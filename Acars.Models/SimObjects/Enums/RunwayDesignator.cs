namespace Acars.Models.SimObjects.Enums;

/// <summary>
/// The letter after a runway number. The values are the scenery codes (MakeRwys R5.csv, BGL):
/// 0 none, 1 left, 2 right, 3 centre, 4 water. The short names are aliases of the long ones.
/// </summary>
public enum RunwayDesignator
{
    None = 0,
    C = None,
    Left = 1,
    L = Left,
    Right = 2,
    R = Right,
    Center = 3,
    Water = 4,
    W = Water
}
