// Built for net10.0 only: .NET has the property-grid editor base class in Windows Forms alone, and the [Editor]
// attributes of the airport types name it. It adds nothing to the default editor, as on net48.
namespace System.Drawing.Design
{
    public class UITypeEditor { }
}
