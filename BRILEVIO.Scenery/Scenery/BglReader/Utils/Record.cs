/*
 * Base for records read from a subsection: it keeps the owning subsection and file offset, leaves
 * Read and DisposeRecord empty for subclasses, routes NodeData disposal to DisposeRecord, and
 * prints as Name.
 */
using System.Text.Json.Serialization;

namespace BRILEVIO.Scenery.Scenery.BglReader.Utils;

public class Record : NodeData
{
    public string Name { get; set; } = "";

    public Record(ISubSection parent)
    {
        Parent = parent;
    }

    protected ISubSection Parent { get; set; }
    public long RecordFileOffset { get; set; }

    public ISubSection ParentSubSection => Parent;

    public virtual void Read(BinaryReader fileReader)
    {
    }

    protected override void disposeData()
    {
        DisposeRecord();
    }

    protected virtual void DisposeRecord()
    {
    }

    public override string ToString()
    {
        return Name;
    }
}
