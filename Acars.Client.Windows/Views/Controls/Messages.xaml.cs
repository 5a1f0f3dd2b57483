/*
 * Hosts the messages view, with the injected MessagesViewModel as its data context.
 */
using System.Windows.Controls;
using Acars.Client.Windows.ViewModels.Controls;

namespace Acars.Client.Windows.Views.Controls;

public partial class Messages : UserControl
{
    public Messages(MessagesViewModel viewModel)
    {
        DataContext = viewModel;
        InitializeComponent();
    }
}
