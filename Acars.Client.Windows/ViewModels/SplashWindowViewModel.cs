using CommunityToolkit.Mvvm.ComponentModel;

namespace Acars.Client.Windows.ViewModels;

/// <summary>
/// MVVM ViewModel for the SplashWindow.
/// </summary>
public partial class SplashWindowViewModel : ObservableObject
{
}
