namespace BRILEVIO.Scenery.Scenery.BglReader.Records;

public partial class FsxNativeObjects
{
    /// <summary>
    /// Names of the simulator's own library objects by GUID. No catalogue ships with this code, so it starts empty
    /// and library objects keep their GUID as name.
    /// </summary>
    public static readonly IReadOnlyDictionary<Guid, string> ObjectsDict = new Dictionary<Guid, string>();
}
