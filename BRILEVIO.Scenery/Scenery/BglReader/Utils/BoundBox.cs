namespace BRILEVIO.Scenery.Scenery.BglReader.Utils;

/// <summary>
/// A longitude/latitude box in degrees.
/// </summary>
public class BoundBox
{
    public double LeftLongitude { get; set; }
    public double RightLongitude { get; set; }
    public double LowerLatitude { get; set; }
    public double UpperLatitude { get; set; }
}
