/*
 * Defines a partial class whose public parameterless constructor does nothing.
 */
namespace BRILEVIO.Scenery.Scenery.BglReader.Records;
public partial class FsxNativeObjects
{
    public FsxNativeObjects()
    {
    }
}
