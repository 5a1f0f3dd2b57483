/*
 * Shows the data view model and registers this window with the shared tracker, so it saves its
 * placement on close and restores it on open.
 */
using System.ComponentModel;
using Acars.Client.Windows.ViewModels.Controls;

namespace Acars.Client.Windows.Views;

public sealed partial class DataWindow
{
    public DataWindow(DataWindowViewModel dataWindowViewModel)
    {
        DataContext = dataWindowViewModel;
        InitializeComponent();
        WindowStatePersistence.Tracker.Track(this);
    }

    private void DataWindow_OnClosing(object sender, CancelEventArgs e)
    {
        WindowStatePersistence.Tracker.PersistAll();
    }
}
