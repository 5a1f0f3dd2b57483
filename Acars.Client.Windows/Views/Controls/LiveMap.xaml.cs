/*
 * Shows the live map view. The view model, either injected or resolved from the container, becomes
 * the data context and receives the MapControl that InitializeComponent creates. Dispose releases
 * that control.
 */
using System;
using System.Reactive.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Acars.Client.Windows.ViewModels.Controls;
using CommunityToolkit.Mvvm.Messaging;
using Mapsui;
using Mapsui.Layers;
using Mapsui.Projections;
using Mapsui.Styles;
using ReactiveUI;
using BRILEVIO.Utilities;
using Color = Mapsui.Styles.Color;

namespace Acars.Client.Windows.Views.Controls;

/// <summary>
/// Interaction logic for LiveMap.xaml
/// </summary>
public partial class LiveMap : UserControl, IDisposable
{
    public LiveMap() : this(ContainerLocator.Get<LiveMapViewModel>()) { }
    
    public LiveMap(LiveMapViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
        // This call must follow InitializeComponent, because MapControl is created there.
        viewModel.SetMapControl(MapControl);
    }

    public void Dispose()
    {
        MapControl?.Dispose();
    }
}
