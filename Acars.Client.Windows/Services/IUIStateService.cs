using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Acars.Models.Client.Enums;
using Acars.Models.Enums;
using Wpf.Ui.Controls;

namespace Acars.Services.Interfaces;

/// <summary>
/// The window-wide UI state (action button, progress overlay, theme, notices, tabs); Client.Windows.Services.UIStateService.
/// </summary>
public interface IUIStateService : INotifyPropertyChanged
{
    Visibility CancelButtonVisible { get; }
    bool BottomBarVisible { get; }
    string? ActionButtonText { get; }
    SymbolRegular ActionButtonIcon { get; }
    System.Windows.Media.Color? AppThemeColor { get; }
    ContentPresenter? ContentPresenter { get; set; }
    ActionButton CurrentActionButton { get; set; }
    SelectedTab CurrentTab { get; }
    string? ProgressBarText { get; }
    bool ProgressBarVisible { get; }
    Brush? TitleBarForegroundColor { get; }

    void UpdateAppTheme(UserTheme theme, string hexThemeColor = "");
    void ShowSnackbarError(string title, string error, string details = "");
    void ShowSnackbarSuccess(string title, string message);
    void OpenDataWindow();
    void CloseDataWindow();
    void ListenForThemeChanges();
    void NavigateToTab(SelectedTab tab);
    void SetActionButton(ActionButton action);
    void ShowProgressBox(string message = "");
    void CloseProgressBox();
    Task ShowErrorMessage(string message);
    void Notify(string title, string message, ControlAppearance? appearance = null, IconElement? icon = null);
}
