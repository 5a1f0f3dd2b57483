using System.ComponentModel.DataAnnotations.Schema;

namespace Acars.Models.Client;

/// <summary>
/// A custom report field of the airline, with the value entered or fixed by the flight.
/// </summary>
public class PirepField
{
    public string Name { get; set; } = "";
    public string? Value { get; set; }
    public bool Required { get; set; }

    /// <summary>
    /// The value comes from the flight and cannot be changed in the form.
    /// </summary>
    public bool FromFlight { get; set; }
}

public partial class Pirep
{
    [NotMapped] public List<PirepField> PirepFields { get; set; } = [];

    /// <summary>
    /// Where the live map is centred for the report while it has no telemetry yet.
    /// </summary>
    [NotMapped] public PirepFeatures? Features { get; set; }
}

public class PirepFeatures
{
    /// <summary>
    /// A map point (spherical mercator x, y).
    /// </summary>
    public (double X, double Y) Location { get; set; }
}
