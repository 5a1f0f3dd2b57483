using System.Windows;
using Wpf.Ui.Controls;

namespace Acars.Client.Windows.ViewComponents.Snackbar;

/// <summary>
/// The window's snackbar host. A notice with details shows them under its message (SnackbarService sets them through
/// the attached <see cref="DetailsProperty"/> and <see cref="HasDetailsProperty"/>); a notice whose timeout is
/// TimeSpan.MaxValue stays until it is closed.
/// </summary>
public class SnackbarPresenter : Wpf.Ui.Controls.SnackbarPresenter
{
    public static readonly DependencyProperty DetailsProperty = DependencyProperty.RegisterAttached(
        "Details", typeof(string), typeof(SnackbarPresenter), new PropertyMetadata(""));

    public static readonly DependencyProperty HasDetailsProperty = DependencyProperty.RegisterAttached(
        "HasDetails", typeof(bool), typeof(SnackbarPresenter), new PropertyMetadata(false));

    public static string GetDetails(DependencyObject element) => (string)element.GetValue(DetailsProperty);
    public static bool GetHasDetails(DependencyObject element) => (bool)element.GetValue(HasDetailsProperty);

    public override Task ImmediatelyDisplay(Wpf.Ui.Controls.Snackbar snackbar)
    {
        if (GetHasDetails(snackbar) && snackbar.Content is string message)
            snackbar.SetCurrentValue(System.Windows.Controls.ContentControl.ContentProperty, $"{message}\n{GetDetails(snackbar)}");

        // the base presenter waits Task.Delay(Timeout): "until closed" is the longest delay it takes
        if (snackbar.Timeout == TimeSpan.MaxValue)
            snackbar.SetCurrentValue(Wpf.Ui.Controls.Snackbar.TimeoutProperty, TimeSpan.FromMilliseconds(int.MaxValue));

        return base.ImmediatelyDisplay(snackbar);
    }
}
