namespace Acars.Models.SimObjects.Enums;

/// <summary>
/// Runway and helipad surfaces. Names are the MakeRwys surface words, values the FS scenery codes.
/// </summary>
public enum Surface
{
    Concrete = 0,
    Grass = 1,
    Water = 2,
    Asphalt = 3,
    Cement = 4,
    Clay = 5,
    Snow = 6,
    Ice = 7,
    Dirt = 8,
    Coral = 9,
    Gravel = 10,
    Oil_treated = 11,
    Steel_mats = 12,
    Bituminous = 13,
    Brick = 14,
    Macadam = 15,
    Planks = 16,
    Sand = 17,
    Shale = 18,
    Tarmac = 19,
    DryLakebed = 100,
    NOT_CLASSIFIED = 254
}
