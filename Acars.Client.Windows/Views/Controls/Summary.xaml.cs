/*
 * Hosts the summary view, setting the injected SummaryViewModel as its data context before the
 * XAML is loaded.
 */
using System.Windows.Controls;
using Acars.Client.Windows.ViewModels.Controls;

namespace Acars.Client.Windows.Views.Controls;

/// <summary>
/// Interaction logic for Summary.xaml
/// </summary>

public partial class Summary : UserControl
{
    public Summary(SummaryViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
    }
}
