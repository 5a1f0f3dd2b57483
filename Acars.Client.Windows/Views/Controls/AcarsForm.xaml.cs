/*
 * Code-behind for a form control that takes its view model as DataContext and forwards the
 * clear-flight button to the view model's ClearFlight. When a data grid cell gets focus, the grid
 * starts editing that cell and focus moves to the first control inside it.
 */
using Acars.Client.Windows.ViewModels.Controls;
using Microsoft.WindowsAPICodePack.Dialogs;
using ReactiveUI;
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Acars.Client.Windows.Views.Controls;

public sealed partial class AcarsForm : UserControl, IActivatableViewModel
{
    public ViewModelActivator Activator { get; } = new();
    private readonly string _instanceId = shortid.ShortId.Generate();

    public AcarsForm(AcarsFormViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
    }

    private async void btnClearFlight_Click(object sender, RoutedEventArgs e)
    {
        await ((AcarsFormViewModel)DataContext).ClearFlight();
    }

    /// <summary>
    /// Editing starts only when focus lands on a cell itself; focus bubbling up from the cell's
    /// editor has that editor as OriginalSource, so moving focus into it does not re-enter this
    /// path.
    /// </summary>
    private void DataGrid_OnGotFocus(object sender, RoutedEventArgs e)
    {
        if (e.OriginalSource.GetType() != typeof(DataGridCell)) return;
        ((DataGrid) sender).BeginEdit(e);
        var control = GetFirstChildByType<Control>((e.OriginalSource as DataGridCell)!);
        control?.Focus();
    }

    /// <summary>
    /// Searches the visual tree depth first, testing each child before its descendants, so the
    /// first match in child order wins; returns null when nothing matches.
    /// </summary>
    private T? GetFirstChildByType<T>(DependencyObject parent) where T : DependencyObject
    {
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(parent, i);
            if (child == null) continue;

            var result = child as T ?? GetFirstChildByType<T>(child);

            if (result != null) return result;
        }
        return null;
    }

    private void Dispose(bool disposing)
    {
        if (disposing) this.Activator.Dispose();
    }

    public void Dispose()
    {
        Dispose(disposing: true);
    }
}
