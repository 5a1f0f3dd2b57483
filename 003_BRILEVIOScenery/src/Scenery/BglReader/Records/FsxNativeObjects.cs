using BRILEVIO.Scenery.BglReader.Enums;
using BRILEVIO.Scenery.BglReader.Objects;
namespace BRILEVIO.Scenery.Scenery.BglReader.Records;
public partial class FsxNativeObjects
{
    public FsxNativeObjects()
    {
    }
}
