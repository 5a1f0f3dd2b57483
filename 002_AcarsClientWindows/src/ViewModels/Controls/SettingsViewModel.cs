using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

using Acars.Client.Windows.ViewModels.Bindings;

using CommunityToolkit.Mvvm.ComponentModel;

namespace Acars.Client.Windows.ViewModels.Controls;

public partial class SettingsViewModel : ObservableValidator, IBindingValidator, INotifyDataErrorInfo
{
    public SettingsViewModel() {
        _ = ResetValidation();
        _ = Validate();
    }
    [ObservableProperty]
    [NotifyDataErrorInfo]
    [CustomValidation(typeof(SettingsViewModel), nameof(ValidateApiKey))]
    private string _apiKey = string.Empty;

    [ObservableProperty]
    [FilesExist]
    private List<string> _fs9Path;

    [ObservableProperty]
    [FilesExist]
    private List<string> _fsxPath;

    [ObservableProperty]
    [FilesExist]
    private List<string> _prepar3dPath;

    [ObservableProperty]
    [NotifyDataErrorInfo]
    [CustomValidation(typeof(SettingsViewModel), nameof(ValidateEmptyCheck))]
    private string _url = string.Empty;

    [ObservableProperty]
    [FilesExist]
    private List<string> _xPlanePath;
}
