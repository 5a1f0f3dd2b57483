using Wpf.Ui.Controls;

namespace Acars.Client.Windows.Views.Dialogs;

/// <summary>
/// Interaction logic for ProgressBarDialog.xaml
/// </summary>
public partial class ProgressBarDialog : ContentDialog
{
    public ProgressBarDialog() : base()
    {
        InitializeComponent();
    }
}
