namespace Acars.Models.SimObjects.Enums;

/// <summary>
/// Runway and helipad surfaces. Names are the MakeRwys surface words, values the FS scenery codes
/// (Cement, Clay and DryLakebed have none and lie above them).
/// </summary>
public enum Surface
{
    Concrete = 0,
    Grass = 1,
    Water = 2,
    Grass_bumpy = 3,
    Asphalt = 4,
    Short_grass = 5,
    Long_grass = 6,
    Hard_turf = 7,
    Snow = 8,
    Ice = 9,
    Urban = 10,
    Forest = 11,
    Dirt = 12,
    Coral = 13,
    Gravel = 14,
    Oil_treated = 15,
    Steel_mats = 16,
    Bituminous = 17,
    Brick = 18,
    Macadam = 19,
    Planks = 20,
    Sand = 21,
    Shale = 22,
    Tarmac = 23,
    Wright_flyer_track = 24,
    DryLakebed = 100,
    Cement = 101,
    Clay = 102,
    NOT_CLASSIFIED = 254
}
