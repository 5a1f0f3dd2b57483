/*
 * Defines the snackbar contract used by the UI state service: a presenter that is set and read
 * back, a default timeout, and success, error, validation-error and general messages. The general
 * Show takes an appearance plus optional icon, timeout and details.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Wpf.Ui.Controls;

namespace Acars.Client.Windows.ViewComponents.Snackbar;

public interface ISnackbarService
{
    TimeSpan DefaultTimeOut { get; set; }

    void SetSnackbarPresenter(SnackbarPresenter contentPresenter);

    SnackbarPresenter GetSnackbarPresenter();

    void ShowSuccess(string title, string message);

    void Show(
        string title,
        string message,
        ControlAppearance appearance,
        IconElement? icon = null,
        TimeSpan? timeout = null,
        string details = ""
    );

    void ShowValidationError(string title, IEnumerable<ValidationResult> errors);

    void ShowError(string title, string error, string details = "");
}
