/*
 * Makes a validating view-model base usable from WinRT XAML. Form derives from ObservableValidator
 * and makes its full validation pass public. The type-details classes tell CsWinRT which COM
 * interfaces the object exposes across the ABI: property-changed and data-error notification.
 */
using System.Runtime.InteropServices;
using CommunityToolkit.Mvvm.ComponentModel;
using WinRT;

namespace Acars.Client.Windows.ViewModels.Controls.Forms;

[WinRTRuntimeClassName("Microsoft.UI.Xaml.Data.INotifyPropertyChanged")]
[WinRTExposedType(typeof(FormWinRTTypeDetails))]
public partial class Form : ObservableValidator
{
    /// <summary>
    /// Hides the protected base method with a public one, so code outside the class hierarchy can
    /// run every data-annotation validator at once and raise the error notifications.
    /// </summary>
    public new void ValidateAllProperties()
    {
        base.ValidateAllProperties();
    }
}

/// <summary>
/// Each entry pairs an interface IID with the vtable CsWinRT uses to project the managed
/// implementation; Form refers to this class through WinRTExposedType.
/// </summary>
internal sealed class FormWinRTTypeDetails : IWinRTExposedTypeDetails
{
    public ComWrappers.ComInterfaceEntry[] GetExposedInterfaces()
    {
        return
        [
            new()
            {
                IID = ABI.System.ComponentModel.INotifyPropertyChangedMethods.IID,
                Vtable = ABI.System.ComponentModel.INotifyPropertyChangedMethods.AbiToProjectionVftablePtr
            },
            new()
            {
                IID = ABI.System.ComponentModel.INotifyDataErrorInfoMethods.IID,
                Vtable = ABI.System.ComponentModel.INotifyDataErrorInfoMethods.AbiToProjectionVftablePtr
            }
        ];
    }
}


/// <summary>
/// Returns the same two interface entries as FormWinRTTypeDetails.
/// </summary>
internal sealed class AcarsFormWinRTTypeDetails : IWinRTExposedTypeDetails
{
    public ComWrappers.ComInterfaceEntry[] GetExposedInterfaces()
    {
        return
        [
            new()
            {
                IID = ABI.System.ComponentModel.INotifyPropertyChangedMethods.IID,
                Vtable = ABI.System.ComponentModel.INotifyPropertyChangedMethods.AbiToProjectionVftablePtr
            },
            new()
            {
                IID = ABI.System.ComponentModel.INotifyDataErrorInfoMethods.IID,
                Vtable = ABI.System.ComponentModel.INotifyDataErrorInfoMethods.AbiToProjectionVftablePtr
            }
        ];
    }
}
