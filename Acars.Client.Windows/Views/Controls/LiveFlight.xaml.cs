using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Acars.Client.Windows.ViewModels.Controls;
using ReactiveUI;

namespace Acars.Client.Windows.Views.Controls;

/// <summary>
/// Interaction logic for LiveFlight.xaml
/// </summary>
public sealed partial class LiveFlight : UserControl, IActivatableViewModel
{
    public ViewModelActivator Activator { get; } = new();
    
    public LiveFlight(LiveFlightViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
        
        // Tell the WindowStatePersistence to track these grid rows for position saving
        WindowStatePersistence.Tracker.Configure<RowDefinition>()
            .Id(row => row.Name)
            .Property(row => row.Height);
        
        WindowStatePersistence.Tracker.Track(MapRow);
        WindowStatePersistence.Tracker.Track(LogsRow);
    }

    private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
    {
        // Only scroll to the bottom if the content height has changed
        if (e.ExtentHeightChange == 0) return;

        // Auto-scroll to the bottom
        (sender as ScrollViewer)?.ScrollToBottom();
    }
    
    private void GridSplitter_OnDragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
    {
        WindowStatePersistence.Tracker.Persist(MapRow);
        WindowStatePersistence.Tracker.Persist(LogsRow);
    }
}
