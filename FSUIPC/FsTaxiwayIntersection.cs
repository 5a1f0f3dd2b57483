namespace FSUIPC;

[System.ComponentModel.TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
public class FsTaxiwayIntersection<T>
{
    /// <summary>
    /// The exact location of the intersection.
    /// </summary>
    public FsLatLonPoint Location { get; internal set; }
    /// <summary>
    /// The intersected object.
    /// </summary>
    public T Object { get; internal set; }

    internal FsTaxiwayIntersection(FsLatLonPoint Location, T Object)
    {
        this.Location = Location;
        this.Object = Object;
    }
    internal FsTaxiwayIntersection() { }

    public override string ToString() => Object.ToString() + " | " + Location.ToString();   
}
