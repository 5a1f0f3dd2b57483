/*
 * Stores the user's theme choice and accent color as observable properties and pushes them into
 * the WPF UI theme managers. The constructor subscribes to CurrentTheme, so each change runs Apply
 * on the main thread. Apply turns System into the operating system's theme, stores the result in
 * ApplicationTheme, then applies it with a Mica backdrop and the accent color.
 */
using System.Reactive.Linq;
using System.Windows.Media;
using Acars.Models.Client.Enums;
using CommunityToolkit.Mvvm.ComponentModel;
using ReactiveUI;
using Serilog;
using BRILEVIO.Utilities;
using Wpf.Ui;
using Wpf.Ui.Appearance;
using Wpf.Ui.Controls;
using ApplicationTheme = Wpf.Ui.Appearance.ApplicationTheme;

namespace Acars.Client.Windows.Views.Components;

public partial class ThemeManagerProxy : ObservableObject
{
    public static ThemeManagerProxy Current { get; } = new ThemeManagerProxy();

    [ObservableProperty]
    private Color _accentColor;

    [ObservableProperty]
    private UserTheme _currentTheme;

    [ObservableProperty]
    private ApplicationTheme applicationTheme;

    private FluentWindow _window;

    public ThemeManagerProxy()
    {
        RegisterListeners();
    }

    public void SetWindow(FluentWindow win)
    {
        _window = win;

        UiApplication.Current.MainWindow = win;
    }

    private void RegisterListeners()
    {
        // WhenAnyValue emits the current value on subscribe, so Apply also runs once during
        // construction.
        this.WhenAnyValue(x => x.CurrentTheme).ObserveOn(RxApp.MainThreadScheduler).Do(_ => Apply()).Subscribe();
    }


    public ApplicationTheme UserThemeToApplicationTheme(UserTheme theme)
    {
        // System never reaches this method from Apply because it is resolved there first, so any
        // value other than Light or Dark throws.
        return theme switch
        {
            UserTheme.Light => ApplicationTheme.Light,
            UserTheme.Dark => ApplicationTheme.Dark,
            _ => throw new ArgumentOutOfRangeException(nameof(theme), theme, null)
        };
    }

    public void Apply()
    {
        DispatcherHelper.RunOnMainThread(() =>
        {
            try
            {
                if (CurrentTheme == UserTheme.System)
                {
                    ApplicationThemeManager.ApplySystemTheme();
                    ApplicationTheme = ApplicationThemeManager.GetAppTheme();
                }
                else
                {
                    ApplicationTheme = UserThemeToApplicationTheme(CurrentTheme);
                }

                ApplicationThemeManager.Apply(ApplicationTheme, WindowBackdropType.Mica);

                // The accent color is applied with the theme that was just resolved, including
                // when that theme came from the operating system.
                ApplicationAccentColorManager.Apply(AccentColor, ApplicationTheme);
            }
            catch (Exception e)
            {
                // Errors, including the out-of-range exception from the mapping, are logged here
                // instead of propagating out of the dispatcher callback.
                Log.Error("Error applying theme: {error}", e);
            }
        });
    }
}
