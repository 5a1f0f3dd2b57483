/*
 * Hosts the flight search view, setting the injected FlightSearchViewModel as its data context
 * before the XAML is loaded.
 */
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Acars.Client.Windows.ViewModels.Controls;
using Microsoft.Extensions.Logging;
using ReactiveUI;

namespace Acars.Client.Windows.Views.Controls;

public partial class FlightSearch : UserControl
{
    public FlightSearch(FlightSearchViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
    }
}
