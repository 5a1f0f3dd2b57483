/*
 * Shows titled, coloured notifications through one reused snackbar tied to a presenter, which must
 * be set through SetSnackbarPresenter before anything is shown. The success, error and validation
 * helpers choose an appearance, icon and timeout, and each one calls Show. Show creates the
 * snackbar on first use and rewrites all of its properties on every call.
 */
using System.ComponentModel.DataAnnotations;
using System.Windows;
using System.Windows.Controls;
using Serilog;
using BRILEVIO.Utilities;
using Wpf.Ui.Controls;

namespace Acars.Client.Windows.ViewComponents.Snackbar;

public class SnackbarService : ISnackbarService
{
    /// <summary>
    /// Show throws InvalidOperationException while this is null.
    /// </summary>
    private SnackbarPresenter _presenter;
    /// <summary>
    /// Created on the first Show with the presenter set at that time. Later SetSnackbarPresenter
    /// calls do not rebuild it.
    /// </summary>
    private Wpf.Ui.Controls.Snackbar _snackbar;

    public void ShowSuccess(string title, string message)
    {
        DispatcherHelper.RunOnMainThread(() => {
            Show(title, message, ControlAppearance.Success,new SymbolIcon(SymbolRegular.CheckmarkCircle24),TimeSpan.FromSeconds(3));
        });
    }

    public void ShowError(string title, string error, string details = "")
    {
        Log.Error("[ERR][Snackbar] {title}: {error} {details}", title, error, details);
        DispatcherHelper.RunOnMainThread(() => {
            // TimeSpan.MaxValue has a non-zero TotalSeconds, so it passes Show's zero check
            // unchanged.
            Show(title, error, ControlAppearance.Danger,new SymbolIcon(SymbolRegular.DismissCircle24),TimeSpan.MaxValue, details);
        });
    }

    public void SetSnackbarPresenter(SnackbarPresenter contentPresenter)
    {
        _presenter = contentPresenter;
    }

    public SnackbarPresenter GetSnackbarPresenter()
    {
        return _presenter;
    }

    public void Show(string title, string message, ControlAppearance appearance, IconElement icon = null,
                     TimeSpan? timeout = null, string details = "")
    {
        if (_presenter is null)
            throw new InvalidOperationException("The SnackbarPresenter was never set");

        DispatcherHelper.RunOnMainThread(() => {
            _snackbar ??= new Wpf.Ui.Controls.Snackbar(_presenter);

            icon ??= new SymbolIcon(SymbolRegular.AlertOn16);
            timeout ??= DefaultTimeOut;

            _snackbar.SetCurrentValue(Wpf.Ui.Controls.Snackbar.TitleProperty, title);
            _snackbar.SetCurrentValue(ContentControl.ContentProperty, message);
            _snackbar.SetCurrentValue(Wpf.Ui.Controls.Snackbar.AppearanceProperty, appearance);
            _snackbar.SetCurrentValue(Wpf.Ui.Controls.Snackbar.IconProperty, icon);

            // A zero timeout falls back to DefaultTimeOut. For example, TimeSpan.Zero becomes 3
            // seconds with the default setting.
            _snackbar.SetCurrentValue(Wpf.Ui.Controls.Snackbar.TimeoutProperty,
                                      timeout.Value.TotalSeconds == 0 ? DefaultTimeOut : timeout);

            // The snackbar is reused, so the else branch clears the details and keeps earlier ones
            // from appearing. It handles both null and "".
            if (!string.IsNullOrEmpty(details))
            {
                _snackbar.SetCurrentValue(SnackbarPresenter.DetailsProperty, details);
                _snackbar.SetCurrentValue(SnackbarPresenter.HasDetailsProperty, true);
            }
            else
            {
                _snackbar.SetCurrentValue(SnackbarPresenter.DetailsProperty, "");
                _snackbar.SetCurrentValue(SnackbarPresenter.HasDetailsProperty, false);
            }

            _snackbar.Show(true);
        });
    }

    public void ShowValidationError(string title, IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> errors)
    {
        DispatcherHelper.RunOnMainThread(() => {
            // For example, the results "A" and "B" become "A; B", and an empty sequence gives an
            // empty message. No timeout is passed, so DefaultTimeOut applies.
            var errorMessages = string.Join("; ", errors.Select(err => err.ErrorMessage));
            Show(title, errorMessages, ControlAppearance.Danger,
                 new SymbolIcon(SymbolRegular.DismissCircle24));
        });
    }

    public TimeSpan DefaultTimeOut { get; set; } = TimeSpan.FromSeconds(3);
}
