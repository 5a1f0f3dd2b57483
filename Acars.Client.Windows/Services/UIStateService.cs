/*
 * Holds shell-wide UI state as observable properties that views bind to: the action button,
 * current tab, progress bar, title-bar brush and dialog host. The constructor wires reactive
 * listeners that derive the button's text, icon and cancel visibility from CurrentActionButton and
 * that replay CurrentTab changes through NavigateToTab on the main thread. ListenForThemeChanges
 * is a separate call that pushes the settings theme and the airline accent colour into
 * ThemeManagerProxy. Snackbar and error-dialog methods hide the progress box first, so a pending
 * progress indicator never sits under a message.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Acars.Client.Windows.Services;
using Acars.Client.Windows.ViewComponents.Snackbar;
using Acars.Client.Windows.Views;
using Acars.Client.Windows.Views.Components;
using Acars.Client.Windows.ViewModels.Controls;
using Acars.Models;
using Acars.Models.Client.Enums;
using Acars.Models.Enums;
using Acars.Models.Remote;
using Acars.Services.Interfaces;
using Acars.Utils;
using CommunityToolkit.Mvvm.ComponentModel;
using DryIoc;
using ReactiveUI;
using Serilog;
using BRILEVIO.Utilities;
using Wpf.Ui;
using Wpf.Ui.Controls;
using Color = System.Windows.Media.Color;
using ISnackbarService = Acars.Client.Windows.ViewComponents.Snackbar.ISnackbarService;

namespace Acars.Client.Windows.Services;

public partial class UIStateService : ObservableObject, IUIStateService
{
    /// <summary>
    /// Cached single data window; its Closed handler resets this to null so the next open builds a
    /// fresh one.
    /// </summary>
    private DataWindow? _dataWindow;
    private readonly INavigationService _navigationService;
    private readonly ISnackbarService _snackbarSvc;

    public UIStateService(
        INavigationService navigationService,
        ISnackbarService snackbarService
    )
    {
        _navigationService = navigationService;
        _snackbarSvc = snackbarService;
        TitleBarForegroundColor = new SolidColorBrush(Colors.White);
        // Runs after the field initializers, so the first emissions see the default New button.
        RegisterListeners();
    }

    [ObservableProperty]
    private Visibility _cancelButtonVisible = Visibility.Hidden;

    [ObservableProperty]
    private bool _bottomBarVisible;

    [ObservableProperty]
    private string? _actionButtonText;

    [ObservableProperty]
    private SymbolRegular _actionButtonIcon;

    [ObservableProperty]
    private Color? _appThemeColor;

    [ObservableProperty]
    private ContentPresenter? _contentPresenter;

    [ObservableProperty]
    private ActionButton _currentActionButton = ActionButton.New;

    /// <summary>
    /// The setter is private; outside code changes the tab through NavigateToTab.
    /// </summary>
    [ObservableProperty]
    public partial SelectedTab CurrentTab { get; private set; }

    [ObservableProperty]
    private string? _progressBarText = "";

    [ObservableProperty]
    private bool _progressBarVisible;

    [ObservableProperty]
    private Brush? _titleBarForegroundColor;

    /// <summary>
    /// An empty hex falls back to the fixed default accent. Theme and accent are both set before
    /// Apply, so one Apply covers both changes.
    /// </summary>
    public void UpdateAppTheme(UserTheme theme, string hexThemeColor = "")
    {
        ThemeManagerProxy.Current.CurrentTheme = theme;
        var accentColor = Acars.Utils.Color.ConvertFromHex(
            string.IsNullOrEmpty(hexThemeColor) ? "#0078D7" : hexThemeColor
        );
        ThemeManagerProxy.Current.AccentColor = accentColor;
        ThemeManagerProxy.Current.Apply();
    }

    public void ShowSnackbarError(string title, string error, string details = "")
    {
        CloseProgressBox();
        _snackbarSvc.ShowError(title, error, details);
    }

    public void ShowSnackbarSuccess(string title, string message)
    {
        CloseProgressBox();
        _snackbarSvc.ShowSuccess(title, message);
    }

    /// <summary>
    /// The window is resolved from the container only on first use. Later calls reuse it and also
    /// Activate it, while the first-creation path only shows it.
    /// </summary>
    public void OpenDataWindow()
    {
        if (_dataWindow is null)
        {
            var container = ContainerLocator.Container;
            var vm = container.Resolve<DataWindowViewModel>();
            _dataWindow = new DataWindow(vm);
            _dataWindow.Closed += (_, _) =>
            {
                _dataWindow = null;
            };
            _dataWindow?.Show();
            return;
        }

        _dataWindow?.Show();
        _dataWindow?.Activate();
    }

    public void CloseDataWindow()
    {
        // Closing raises Closed, which clears the cache, so OpenDataWindow recreates the window
        // afterwards.
        _dataWindow?.Close();
    }

    /// <summary>
    /// The subscriptions are not kept or disposed, so each call adds another live pair.
    /// </summary>
    public void ListenForThemeChanges()
    {
        // No hex is passed here, so a theme change also resets the accent to the default colour.
        AppConfig
            .Instance.Settings.WhenAnyValue(x => x.UserTheme)
            .WhereNotNull()
            .DistinctUntilChanged()
            .Do(theme => UpdateAppTheme(theme))
            .Subscribe();

        AppConfig
            .Instance.WhenAnyValue(x => x.AirlineConfig)
            .WhereNotNull()
            .DistinctUntilChanged()
            .Do(
                value =>
                {
                    // An empty airline colour leaves the accent and brush alone but still reaches
                    // Apply below.
                    if (!string.IsNullOrEmpty(value.PrimaryThemeColor))
                    {
                        var accentColor = Acars.Utils.Color.ConvertFromHex(
                            string.IsNullOrEmpty(value.PrimaryThemeColor)
                                ? "#0078D7"
                                : value.PrimaryThemeColor
                        );

                        // An unchanged accent returns early, which also skips the brush update and
                        // Apply.
                        if (ThemeManagerProxy.Current.AccentColor == accentColor)
                            return;

                        // Example: the default #0078D7 gives sqrt(120²·.587 + 215²·.114) ≈ 117, so
                        // white text; pure yellow gives ≈ 240, which is over 140, so black text.
                        TitleBarForegroundColor =
                            PerceivedBrightness(accentColor) > 140
                                ? new SolidColorBrush(Colors.Black)
                                : new SolidColorBrush(Colors.White);

                        ThemeManagerProxy.Current.AccentColor = accentColor;
                    }

                    ThemeManagerProxy.Current.Apply();
                }
            )
            .Subscribe();
    }

    /// <summary>
    /// Unknown is ignored. Bids opens the FlightSearch page but is still recorded as Bids in
    /// CurrentTab.
    /// </summary>
    public void NavigateToTab(SelectedTab tab)
    {
        if (tab == SelectedTab.Unknown)
        {
            return;
        }

        // If the design tools haven't had time to create/register an appropriate presenter
        // the code throws a ArgumentNullException: Value cannot be null. (Parameter 'contentPresenter')
        INavigationView navigationControl;
        try
        {
            navigationControl = _navigationService.GetNavigationControl();
        }
        catch (ArgumentNullException)
        {
            // On this path CurrentTab and the bottom bar stay unchanged.
            Log.Verbose("Unknown navigateTo state: {state}", tab);
            return;
        }

        // The bids are listed on the flight search page.
        navigationControl.Navigate((tab == SelectedTab.Bids ? SelectedTab.FlightSearch : tab).ToStringFast());
        // This assignment fires the CurrentTab listener, which re-enters this method on the main
        // thread. That second assignment stores the same value, raises no change, and so ends the
        // loop.
        CurrentTab = tab;

        // Tabs not listed, such as FlightSearch and Bids, keep whatever visibility was set before.
        BottomBarVisible = tab switch
        {
            SelectedTab.Settings => true,
            SelectedTab.FlightList => false,
            SelectedTab.Map => false,
            SelectedTab.Leaderboard => true,
            SelectedTab.Aircraft => true,
            SelectedTab.FlightFileInformation => false,
            SelectedTab.Loader => false,
            SelectedTab.Login => false,
            _ => BottomBarVisible
        };
    }

    /// <summary>
    /// The CurrentActionButton listener recomputes text, icon and cancel visibility from this
    /// value.
    /// </summary>
    public void SetActionButton(ActionButton action)
    {
        CurrentActionButton = action;
    }

    /// <summary>
    /// Runs on the main thread because the bound properties drive UI elements; a null message is
    /// shown as empty text.
    /// </summary>
    public void ShowProgressBox(string message = "")
    {
        DispatcherHelper.RunOnMainThread(() =>
        {
            ProgressBarVisible = true;
            ProgressBarText = message ?? "";
        });
    }

    public void CloseProgressBox()
    {
        DispatcherHelper.RunOnMainThread(() =>
        {
            ProgressBarVisible = false;
            ProgressBarText = "";
        });
    }

    /// <summary>
    /// The returned task is already complete: the dialog is started fire-and-forget, so callers do
    /// not wait for it to close. The dialog is hosted in whatever ContentPresenter currently holds.
    /// </summary>
    public Task ShowErrorMessage(string message)
    {
        Log.Error("Error: " + message);

        DispatcherHelper.RunOnMainThread(() =>
        {
            CloseProgressBox();
            var dialog = new ContentDialog
            {
                Title = "Error",
                Content = message,
                CloseButtonText = "Close",
                CloseButtonAppearance = ControlAppearance.Secondary,
                DialogHost = ContentPresenter,
            };
            _ = dialog.ShowAsync();
        });
        return Task.CompletedTask;
    }

    /// <summary>
    /// A missing appearance defaults to Primary, and every notification uses a fixed 3-second
    /// timeout.
    /// </summary>
    public void Notify(
        string title,
        string message,
        ControlAppearance? appearance = null,
        IconElement? icon = null
    )
    {
        Log.Information("Notifying: " + title + " - " + message);
        appearance ??= ControlAppearance.Primary;
        _snackbarSvc.Show(title, message, appearance.Value, icon, TimeSpan.FromSeconds(3));
    }

    /// <summary>
    /// Weights each channel's square by .299/.587/.114, and the square root keeps the result
    /// between 0 and 255; white gives 255.
    /// </summary>
    private int PerceivedBrightness(Color c)
    {
        return (int)Math.Sqrt(c.R * c.R * .299 + c.G * c.G * .587 + c.B * c.B * .114);
    }

    private void RegisterListeners()
    {
        // WhenAnyValue also emits the current value on subscribe, so the initial New state is
        // applied at construction.
        this.WhenAnyValue(x => x.CurrentActionButton)
            .Do(action =>
            {
                ActionButtonText = action.ToStringFast();
                // Actions without a case here, including New, get symbol value 0.
                ActionButtonIcon = (SymbolRegular)(action switch
                {
                    ActionButton.Connect => 0xF113,
                    ActionButton.FlightLoad => 0xE481,
                    ActionButton.Cancel => 0xE0EF,
                    ActionButton.File => 0xF69B,
                    _ => 0
                });
                // Only Cancel and File show the cancel button; every other action collapses it, so
                // it takes no layout space.
                CancelButtonVisible =
                    CurrentActionButton is ActionButton.Cancel or ActionButton.File
                        ? Visibility.Visible
                        : Visibility.Collapsed;
            })
            .Subscribe();

        // Tab changes are marshalled to the main thread because navigation touches WPF controls.
        this.WhenAnyValue(x => x.CurrentTab)
            .WhereNotNull()
            .Do(tab =>
            {
                DispatcherHelper.RunOnMainThread(() =>
                {
                    NavigateToTab(tab);
                });
            })
            .Subscribe();
    }
}
