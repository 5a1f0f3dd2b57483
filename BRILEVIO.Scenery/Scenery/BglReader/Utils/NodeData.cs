namespace BRILEVIO.Scenery.Scenery.BglReader.Utils;

/// <summary>
/// The base of the data records; disposing releases their data.
/// </summary>
public abstract class NodeData : IDisposable
{
    public bool CannotHaveChildren { get; protected set; }

    protected abstract void disposeData();

    public void Dispose()
    {
        disposeData();
        GC.SuppressFinalize(this);
    }
}
