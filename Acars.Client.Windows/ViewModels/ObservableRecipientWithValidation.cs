using CommunityToolkit.Mvvm.ComponentModel;

namespace Acars.Client.Windows.ViewModels;

/// <summary>
/// A view model that validates its [NotifyDataErrorInfo] properties (ValidateAllProperties, HasErrors, GetErrors).
/// </summary>
public abstract class ObservableRecipientWithValidation : ObservableValidator;
