using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Flurl;

namespace Acars.Client.Windows.ViewModels;

/// <summary>
/// MVVM ViewModel for the MainWindow.
/// </summary>
public partial class MainWindowViewModel : ObservableObject
{

}
