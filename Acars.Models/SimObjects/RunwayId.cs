/*
 * Formats a runway as its zero-padded number plus a letter, e.g. Number 9 with Left gives "09L"; C
 * is an alias of None, so it adds no letter, while Center adds "C".
 */
using System.Globalization;
using Acars.Models.SimObjects.Enums;

namespace Acars.Models.SimObjects;

/// <summary>
/// A runway's number and designator, e.g. 27L.
/// </summary>
public class RunwayId
{
    public byte Number { get; set; }
    public RunwayDesignator Designator { get; set; }

    public override string ToString() => Number.ToString("00", CultureInfo.InvariantCulture) + Designator switch
    {
        RunwayDesignator.Left => "L",
        RunwayDesignator.Right => "R",
        RunwayDesignator.Center => "C",
        RunwayDesignator.Water => "W",
        _ => ""
    };
}
