/*
 * Backs the settings screen by mirroring the persisted Settings and the selected Profile into
 * bindable fields, while reactive listeners write each field change back through AppConfig. On
 * activation it registers those listeners and loads the profile list. Choosing a profile copies
 * its URL, key and simulator into the fields and reloads the application for it. The
 * _profileSwitching and _addingNewProfile flags are shared between the profile code and the
 * listeners, so fields filled from a profile are not saved back as user edits. Commands cover
 * validated saving, profile creation and deletion, credential testing, plugin copying and scenery
 * sync.
 */
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Data;
using Acars.Client.Windows.ViewComponents.Snackbar;
using Acars.Client.Windows.ViewModels.Controls.Validators;
using Acars.Configuration;
using Acars.Database.Interfaces;
using Acars.Managers.Interfaces;
using Acars.Mediators.Api;
using Acars.Models;
using Acars.Models.Client.Enums;
using Acars.Models.Enums;
using Acars.Models.SimClient.Enums;
using Acars.Models.SimClient.Extensions;
using Acars.Services;
using Acars.Services.Interfaces;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DeepCloner.Core;
using DynamicData;
using MediatR;
using Nuke.Common.IO;
using ReactiveUI;
using Serilog;
using BRILEVIO.Scenery;
using BRILEVIO.Scenery.Errors;
using BRILEVIO.Scenery.Sources;
using BRILEVIO.Utilities;
using BRILEVIO.Utilities.Extensions;
using Wpf.Ui.Controls;
using Scenery = BRILEVIO.Scenery.Scenery;

namespace Acars.Client.Windows.ViewModels.Controls;

public sealed partial class SettingsViewModel : ObservableRecipientWithValidation, IActivatableViewModel, IDisposable
{
    private readonly IAirportRepository _airportRepository;
    private readonly IAppManager _appManager;
    private readonly IAppService _appService;
    private readonly IConfigService _configSvc;
    private readonly IMediator _mediator;
    private readonly ISnackbarService _snackbarService;
    private readonly IUIStateService _uiStateService;

    /// <summary>
    /// Set while a blank profile is being created, which makes ChangeProfile stop before loading
    /// anything; SaveProfile and LoadProfiles clear it.
    /// </summary>
    private bool _addingNewProfile;
    private Profile? _profile;
    /// <summary>
    /// True while fields are being filled from a profile or from the profile list; each save
    /// listener checks it in its Where filter and skips the save while it is set.
    /// </summary>
    private bool _profileSwitching;
    [ObservableProperty] private bool _alwaysOnTop;
    /// <summary>
    /// MinLength(1) rejects an empty string, while a null value passes this check;
    /// NotifyDataErrorInfo makes the generated setter validate on every change.
    /// </summary>
    [ObservableProperty] [NotifyDataErrorInfo] [MinLength(1, ErrorMessage = "An API Key must be provided")]
    private string? _apiKey;
    [ObservableProperty] private bool _audioNotifications;
    [ObservableProperty] private string? _copyrightString;
    [ObservableProperty] private bool _discordStatusUpdate;
    /// <summary>
    /// Each simulator path is checked by SimPathValidation for its own SimType whenever it changes,
    /// and again by ValidateAllProperties before an explicit save.
    /// </summary>
    [ObservableProperty] [NotifyDataErrorInfo] [SimPathValidation(SimType.Fs9)] private string? _fs9Path;
    [ObservableProperty] [NotifyDataErrorInfo] [SimPathValidation(SimType.Fsx)] private string? _fsxPath;
    [ObservableProperty] private bool _isEnabled;
    [ObservableProperty] private bool _isReadOnly;

    [ObservableProperty] private bool _loadingScenery;
    [ObservableProperty] private Scenery.MsFsScanMode _msFsScanMode;
    [ObservableProperty] [NotifyDataErrorInfo] [SimPathValidation(SimType.Prepar3d)] private string? _prepar3dPath;
    [ObservableProperty] private ListCollectionView? _profileListView;
    [ObservableProperty] private Profile? _selectedProfile;
    [ObservableProperty] private Settings? _settings;
    [ObservableProperty] private string? _simBriefUsername;
    /// <summary>
    /// Changing the simulator also raises IsFlightSimulator, which is computed from it.
    /// </summary>
    [ObservableProperty] [NotifyPropertyChangedFor(nameof(IsFlightSimulator))]
    private SimType _simType;
    [ObservableProperty] private bool _updateCheckBeta;
    [ObservableProperty] [NotifyDataErrorInfo] [UriValidation] private string? _url;
    [ObservableProperty] private UserTheme _userTheme;

    [ObservableProperty] private string? _xPlaneConnectionAddress;
    [ObservableProperty] [NotifyDataErrorInfo] [SimPathValidation(SimType.XPlane)] private string? _xPlanePath;

    public SettingsViewModel(IAirportRepository airportRepository, IAppManager appManager, IAppService appService,
        IConfigService configSvc, IMediator mediator, ISnackbarService snackbarService, IUIStateService uiStateService)
    {
        _airportRepository = airportRepository;
        _appManager = appManager;
        _appService = appService;
        _configSvc = configSvc;
        _mediator = mediator;
        _snackbarService = snackbarService;
        _uiStateService = uiStateService;

        // ProfileListView wraps ProfileList, so LoadProfiles refreshes the view after refilling
        // the collection.
        ProfileList = [];
        ProfileListView = new ListCollectionView(ProfileList);

        // Each dictionary maps an enum description to its value for display in pickers.
        // SimType.None is left out so it cannot be chosen, and ToDictionary throws if two values
        // share a description.
        Simulators = EnumHelper<SimType>.GetAllValuesAndDescriptions()
            .Where(x => x.Value != SimType.None)
            .ToDictionary();

        UserThemes = EnumHelper<UserTheme>.GetAllValuesAndDescriptions().ToDictionary();

        MsFsScanModes = EnumHelper<Scenery.MsFsScanMode>.GetAllValuesAndDescriptions().ToDictionary();

        Activator = new ViewModelActivator();
        // Runs on every activation. The listeners are tied to that activation's disposable and
        // removed on deactivation, and the profile list is reloaded without being awaited.
        this.WhenActivated(disposable =>
        {
            Log.Verbose("Settings VM activated");
            RegisterListeners(disposable);
            _ = LoadProfiles();
        });
    }

    public bool IsFlightSimulator => SimType.IsFlightSimulator();
    /// <summary>
    /// Assigning null, or a profile equal to the current one, is ignored, so Profile never returns
    /// to null once set. A real change raises notifications for Profile and the last-sync text,
    /// then starts ChangeProfile without awaiting it. ChangeProfile runs synchronously up to its
    /// first await, so Url, ApiKey and SimType are already updated when the setter returns.
    /// </summary>
    public Profile? Profile
    {
        get => _profile;
        set
        {
            if (Equals(value, _profile))
            {
                return;
            }

            if (!OnProfileChanging(_profile, value))
            {
                return;
            }

            _profile = value;
            OnPropertyChanged();
            OnPropertyChanged(nameof(LastSyncDateTimeFriendly));
            if (_profile is not null)
            {
                _ = ChangeProfile(_profile);
            }
        }
    }

    public ObservableCollection<Profile> ProfileList { get; set; }
    public bool IsDisabled => !IsEnabled;

    /// <summary>
    /// Looks up the sync time for the selected profile's simulator in Settings.LastSynced. Returns
    /// "never" when there is no profile, no settings or no entry for that simulator.
    /// </summary>
    public string LastSyncDateTimeFriendly
    {
        get
        {
            if (Profile == null || Settings == null)
            {
                return "never";
            }

            return !Settings.LastSynced.TryGetValue(Profile.SimType, out var lastSync)
                ? "never"
                : lastSync.AsTimeAgo();
        }
    }

    public Dictionary<string, SimType> Simulators { get; }
    public Dictionary<string, UserTheme> UserThemes { get; }
    public Dictionary<string, Scenery.MsFsScanMode> MsFsScanModes { get; }

    public static string Version => AppManifestMeta.Version.ToFullString();

    public ViewModelActivator Activator { get; }

    public void Dispose()
    {
        Activator.Dispose();
    }

    /// <summary>
    /// Most listeners follow one pattern: take the new value, drop it while _profileSwitching is
    /// set or Settings is missing, copy it onto Settings, and persist with a success toast. Select
    /// with an async lambda yields one Task per value, and Subscribe starts these without waiting,
    /// so each save runs on its own.
    /// </summary>
    private void RegisterListeners(CompositeDisposable disposable)
    {
        // A running session locks editing: IsEnabled is false and IsReadOnly is true until the
        // session ends.
        this.WhenAnyValue(x => x._appManager.Session)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Do(session =>
            {
                IsEnabled = session is null;
                IsReadOnly = session is not null;
                Log.Verbose("Session status changed, running={running}", IsReadOnly);
            })
            .Subscribe().DisposeWith(disposable);

        // Copies persisted settings into the bound fields whenever AppConfig's Settings object is
        // replaced; null is skipped, so the fields keep their last values. Settings itself is
        // assigned first, and the save listeners' Settings check reads it.
        AppConfig.Instance.WhenAnyValue(x => x.Settings)
            .WhereNotNull()
            .Do(settings =>
            {
                Settings = settings;

                AlwaysOnTop = settings.AlwaysOnTop;
                AudioNotifications = settings.AudioNotifications;
                DiscordStatusUpdate = settings.DiscordStatusUpdate;
                Fs9Path = settings.Fs9Path;
                FsxPath = settings.FsxPath;
                MsFsScanMode = settings.MsFsScanMode;
                SimBriefUsername = settings.SimBriefUsername;
                Prepar3dPath = settings.Prepar3dPath;
                UpdateCheckBeta = settings.UpdateCheckBeta;
                UserTheme = settings.UserTheme;
                XPlanePath = settings.XPlanePath;
                // A missing connection address becomes an empty string for the text box.
                XPlaneConnectionAddress = settings.XPlaneConnectionAddress ?? "";
            })
            .Subscribe().DisposeWith(disposable);

        this.ObservableForProperty(x => x.AlwaysOnTop)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Value()
            .Where(_ => !_profileSwitching && Settings is not null)
            .Select(async value =>
            {
                Log.Debug("Saving AlwaysOnTop, value={value}", value);
                Settings!.AlwaysOnTop = value;
                await SaveSettings(true);
            }).Subscribe().DisposeWith(disposable);

        this.ObservableForProperty(x => x.AudioNotifications)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Value()
            .Where(_ => !_profileSwitching && Settings is not null)
            .Select(async audioNotif =>
            {
                Log.Debug("Saving AudioNotifications, value={value}", audioNotif);
                Settings!.AudioNotifications = audioNotif;
                // Also switches the audio service on or off immediately, not only in the stored
                // settings.
                AudioService.AudioEnabled = audioNotif;
                await SaveSettings(true);
            })
            .Subscribe().DisposeWith(disposable);

        this.ObservableForProperty(x => x.DiscordStatusUpdate)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Value()
            .Where(_ => !_profileSwitching && Settings is not null)
            .Select(async updateDiscord =>
            {
                Log.Debug("Saving DiscordStatusUpdate, value={value}", updateDiscord);
                Settings!.DiscordStatusUpdate = updateDiscord;
                await SaveSettings(true);
            }).Subscribe().DisposeWith(disposable);

        // If nothing has been persisted yet, the change goes through the full validated save
        // instead; otherwise an unchanged value is skipped.
        this.ObservableForProperty(x => x.UpdateCheckBeta)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Value()
            .Where(_ => !_profileSwitching && Settings is not null)
            .Select(async checkBeta =>
            {
                if (AppConfig.Instance.Settings == null)
                {
                    await SaveProfileAndSettings();
                }
                else
                {
                    Log.Debug("Saving UpdateCheckBeta, value={value}", checkBeta);
                    if (AppConfig.Instance.Settings.UpdateCheckBeta == checkBeta)
                    {
                        return;
                    }
                    Settings!.UpdateCheckBeta = checkBeta;
                    await SaveSettings(true);
                }
            })
            .Subscribe().DisposeWith(disposable);

        this.ObservableForProperty(x => x.UserTheme)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Value()
            .Where(_ => !_profileSwitching && Settings is not null)
            .Select(async theme =>
            {
                Log.Debug("Saving user theme, value={value}", theme);
                Settings!.UserTheme = theme;
                await SaveSettings(true);
                // The theme is applied after saving, combined with the airline's primary colour
                // from AppConfig.
                _uiStateService.UpdateAppTheme(Settings.UserTheme, AppConfig.Instance.AirlineConfig.PrimaryThemeColor);
            })
            .Subscribe().DisposeWith(disposable);

        // Throttle waits for 400 ms without a new value, so typing "abc" quickly yields a single
        // save with "abc". This filter requires a Profile before the value is written to Settings.
        this.ObservableForProperty(x => x.SimBriefUsername)
            .ObserveOn(RxApp.MainThreadScheduler)
            .Throttle(TimeSpan.FromMilliseconds(400))
            .Where(_ => !_profileSwitching && Profile is not null)
            .Value()
            .Select(async username =>
            {
                Log.Debug("Saving SimBriefUsername, value={value}", username);
                Settings!.SimBriefUsername = username;
                await SaveSettings(true);
            })
            .Subscribe().DisposeWith(disposable);

        // Simulator changes are saved to the profile rather than to Settings, and None is filtered
        // out. Afterwards the scenery database for the new simulator is loaded. If the app service
        // reports that a rescan is needed, the user is sent to the Settings tab with an info
        // toast; otherwise a success toast names the new simulator.
        this.ObservableForProperty(x => x.SimType)
            .Value()
            .Where(simType => !_profileSwitching && Profile is not null && simType != SimType.None)
            .Select(async simType =>
            {
                Log.Debug("Saving SimType, value={value}", simType);
                if (Profile is null)
                {
                    return;
                }

                Profile.SimType = simType;
                await SaveProfile();
                await _appManager.LoadSceneryDb(simType);

                if (await _appService.IsSceneryScanRequired(Profile))
                {
                    _snackbarService.Show("Scenery Scan Required", $"An update required rescanning the scenery",
                        ControlAppearance.Info, new SymbolIcon(SymbolRegular.HatGraduation28), TimeSpan.FromSeconds(10));
                    _uiStateService.NavigateToTab(SelectedTab.Settings);
                }
                else
                {
                    _snackbarService.ShowSuccess("Saved!", $"Active simulator changed to {simType.ToStringFast()}");
                }
            })
            .ObserveOnDispatcher()
            .Subscribe().DisposeWith(disposable);

        // Path listeners are throttled the same way, so a typed path is saved once the user
        // pauses. As with UpdateCheckBeta, a save made when no settings have been persisted goes
        // through SaveProfileAndSettings.
        this.ObservableForProperty(x => x.Fs9Path)
            .Throttle(TimeSpan.FromMilliseconds(400))
            .Value()
            .Where(_ => !_profileSwitching && Settings is not null)
            .Select(async path =>
            {
                if (AppConfig.Instance.Settings == null)
                {
                    await SaveProfileAndSettings();
                }
                else
                {
                    Log.Debug("Saving FS9 Path, value={value}", path);
                    Settings!.Fs9Path = path;
                    await SaveSettings(true);
                }
            })
            .ObserveOnDispatcher()
            .Subscribe().DisposeWith(disposable);

        // Unlike the FS9 and X-Plane path listeners, this one and the MSFS scan-mode listener skip
        // the save when the value already matches the persisted settings.
        this.ObservableForProperty(x => x.FsxPath)
            .Throttle(TimeSpan.FromMilliseconds(400))
            .Value()
            .Where(_ => !_profileSwitching && Settings is not null)
            .Select(async path =>
            {
                if (AppConfig.Instance.Settings == null)
                {
                    await SaveProfileAndSettings();
                }
                else if (AppConfig.Instance.Settings.FsxPath == path)
                {
                    return;
                }
                else
                {
                    Log.Debug("Saving FSX Path, value={value}", path);
                    Settings!.FsxPath = path;
                    await SaveSettings(true);
                }
            })
            .ObserveOnDispatcher()
            .Subscribe().DisposeWith(disposable);

        this.ObservableForProperty(x => x.XPlanePath)
            .Throttle(TimeSpan.FromMilliseconds(400))
            .Value()
            .Where(_ => !_profileSwitching && Settings is not null)
            .Select(async path =>
            {
                if (AppConfig.Instance.Settings == null)
                {
                    await SaveProfileAndSettings();
                }
                else
                {
                    Log.Debug("Saving X-Plane Path, value={value}", path);
                    Settings!.XPlanePath = path;
                    await SaveSettings(true);
                }
            })
            .ObserveOnDispatcher()
            .Subscribe().DisposeWith(disposable);

        this.ObservableForProperty(x => x.MsFsScanMode)
            .Throttle(TimeSpan.FromMilliseconds(400))
            .Value()
            .Where(_ => !_profileSwitching && Settings is not null)
            .Select(async msFsScanMode =>
            {
                if (AppConfig.Instance.Settings == null)
                {
                    await SaveProfileAndSettings();
                }
                else if (AppConfig.Instance.Settings.MsFsScanMode == msFsScanMode)
                {
                    return;
                }
                else
                {
                    Log.Debug("Saving MSFS Scan Mode Path, value={value}", msFsScanMode);
                    Settings!.MsFsScanMode = msFsScanMode;
                    await SaveSettings(true);
                }
            })
            .ObserveOnDispatcher()
            .Subscribe().DisposeWith(disposable);
    }

    /// <summary>
    /// Fills the fields from the profile under _profileSwitching so the listeners don't save them
    /// back. A blank profile being added, or one without a URL or key, stops there. Otherwise the
    /// application and the simulator's scenery database are loaded for the profile, and
    /// Settings.Profile is set to its domain and saved only if it differs.
    /// </summary>
    private async Task ChangeProfile(Profile profile)
    {
        Log.Information("Profile changed to {profile}", profile.Id);
        _profileSwitching = true;
        Url = profile.Url;
        ApiKey = profile.ApiKey;
        SimType = profile.SimType;

        if (_addingNewProfile)
        {
            _profileSwitching = false;
            return;
        }

        if (string.IsNullOrEmpty(Url) || string.IsNullOrEmpty(ApiKey))
        {
            _profileSwitching = false;
            return;
        }

        await _appService.LoadApplicationFromProfile(profile);
        await _appManager.LoadSceneryDb(profile.SimType);

        if ((Settings != null) && (Settings.Profile != profile.Domain))
        {
            Settings.Profile = profile.Domain;
            await AppConfig.Instance.SaveSettings(Settings);
        }

        _profileSwitching = false;
    }

    /// <summary>
    /// Reads the stored profiles and picks the one whose domain matches AppConfig's current
    /// profile; if several share a domain, the last match wins. When there are no profiles, nothing
    /// changes apart from the log entry.
    /// </summary>
    private async Task LoadProfiles()
    {
        _addingNewProfile = false;
        _profileSwitching = true;

        var profiles = await _configSvc.GetProfiles();
        if (profiles.Count == 0)
        {
            Log.Error("No profiles found");
            _profileSwitching = false;
            return;
        }

        var profileList = new List<Profile>();
        Profile? selectedProfile = null;

        foreach (var profile in profiles)
        {
            profileList.Add(profile);
            if ((AppConfig.Instance.Profile != null) && (AppConfig.Instance.Profile.Domain == profile.Domain))
            {
                selectedProfile = profile;
            }
        }

        // The collection and selection changes run on the UI thread because ProfileList is bound
        // to the view. The selection is replaced only if no profile is chosen or the domain
        // differs, so reloading after a save keeps the current object and its edited fields.
        DispatcherHelper.RunOnMainThread(() =>
        {
            ProfileList.Clear();
            ProfileList.AddRange(profileList);
            ProfileListView!.Refresh();
            if (selectedProfile is not null)
            {
                if (Profile is null || Profile.Domain != selectedProfile.Domain)
                {
                    // A shallow clone is assigned, so the bound Profile is a separate object from
                    // the list entry, although nested references are still shared.
                    Profile = selectedProfile.ShallowClone();
                }
            }

            // Cleared inside the UI-thread callback so that the flag still covers the Profile
            // assignment above.
            _profileSwitching = false;
        });
    }

    /// <summary>
    /// Rejects null and any value equal to the current profile; the setter treats both as no
    /// change.
    /// </summary>
    private bool OnProfileChanging(Profile? oldValue, Profile? newValue)
    {
        if (newValue == null)
        {
            return false;
        }

        if (oldValue is not null)
        {
            if (oldValue.Equals(newValue))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Sets the path field for the given simulator from a folder dialog, and that field's own
    /// listener then saves it after the throttle. Cancelling changes nothing. Simulators without a
    /// path field, None included, throw ArgumentOutOfRangeException.
    /// </summary>
    [RelayCommand]
    private void BrowseFolderPath(SimType simType)
    {
        using var openFolderDialog = new System.Windows.Forms.FolderBrowserDialog();
        var result = openFolderDialog.ShowDialog();

        if (result != System.Windows.Forms.DialogResult.OK)
        {
            return;
        }

        var selectedPath = openFolderDialog.SelectedPath;

        switch (simType)
        {
            case SimType.Prepar3d:
                Prepar3dPath = selectedPath;
                break;

            case SimType.XPlane:
                XPlanePath = selectedPath;
                break;

            case SimType.Fsx:
                FsxPath = selectedPath;
                break;

            case SimType.Fs9:
                Fs9Path = selectedPath;
                break;
            case SimType.None:
                throw new ArgumentOutOfRangeException(nameof(simType), "No simulator selected");
            default:
                throw new ArgumentOutOfRangeException(nameof(simType), simType, null);
        }
    }

    /// <summary>
    /// Gate for the explicit save: a simulator must be chosen, and the URL and API key must pass
    /// the AreCredentialsValid request sent through MediatR. Any exception from the request is
    /// shown as an error and counts as invalid.
    /// </summary>
    private async Task<bool> ValidateSaveSettings()
    {
        if (SimType == SimType.None)
        {
            _snackbarService.ShowError("Error", "You must select a simulator");
            return false;
        }

        try
        {
            return await _mediator.Send(new AreCredentialsValid(Url!, ApiKey!));
        }
        catch (Exception e)
        {
            Log.Error(e, "Error instantiating API client={url}, err={error}", Url, e.Message);
            _snackbarService.ShowError("Error", "Can't validate airline config", e.Message);
            return false;
        }
    }

    /// <summary>
    /// Synchronous despite returning a Task. It checks, in order, that an X-Plane path is set, that
    /// the bundled plugin folder exists and that &lt;path&gt;/Resources/plugins exists, with a
    /// specific error for each. It then copies the plugin into an AcarsConnect folder there, and
    /// copy failures are reported rather than thrown.
    /// </summary>
    [RelayCommand]
    private Task CopyXPlanePlugin()
    {
        if (string.IsNullOrEmpty(XPlanePath))
        {
            _snackbarService.ShowError("X-Plane Path Error", "X-Plane path is not set");
            return Task.CompletedTask;
        }

        AbsolutePath pluginSource = Files.XPlanePluginPath;

        if (!Directory.Exists(pluginSource))
        {
            _snackbarService.ShowError("X-Plane Path Error",
                "Could not find the X-Plane/AcarsConnect directory locally");
            return Task.CompletedTask;
        }

        var pluginPath = $"{XPlanePath!}/Resources/plugins";
        Log.Information("Copying plugin " + pluginPath);

        if (!Directory.Exists(pluginPath))
        {
            _snackbarService.ShowError("X-Plane Path Error",
                "Could not find Resources/plugins, correct the X-Plane path");
            return Task.CompletedTask;
        }

        try
        {
            Files.CopyDirectory(pluginSource, Path.Combine(pluginPath, "AcarsConnect"), true);
        }
        catch (Exception e)
        {
            Log.Error("Error copying X-Plane plugin: " + e.Message);
            _snackbarService.ShowError("Plugin Copy Error", "Error copying plugin, please do it manually (" + e.Message + ")");
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Prepares the form for a new profile while keeping the current simulator. Both flags are set
    /// first. When the Profile assignment goes through, _addingNewProfile makes the ChangeProfile
    /// it starts return before loading anything, and that early return clears _profileSwitching.
    /// Url and ApiKey are then emptied and SimType restored after ChangeProfile has copied the
    /// blank profile's values.
    /// </summary>
    [RelayCommand]
    private void NewProfile()
    {
        _addingNewProfile = true;
        _profileSwitching = true;
        DispatcherHelper.RunOnMainThread(() =>
        {
            var existingSimType = SimType.None;
            if (Profile is not null)
            {
                existingSimType = Profile.SimType;
            }

            Profile = new Profile();
            Url = "";
            ApiKey = "";
            SimType = existingSimType;
        });
    }

    /// <summary>
    /// Copies the version and release channel to the Windows Forms clipboard.
    /// </summary>
    [RelayCommand]
    private Task CopyVersionInformation()
    {
        System.Windows.Forms.Clipboard.SetText($"Version: {AppManifestMeta.Version}; {AppManifestMeta.Channel}");
        return Task.CompletedTask;
    }

    /// <summary>
    /// Runs the same credential check as ValidateSaveSettings on its own. The user gets a success
    /// toast, or an error toast that carries the exception message if there was one.
    /// </summary>
    [RelayCommand]
    private async Task<bool> TestAirlineConfiguration()
    {
        var success = false;
        var err = "";
        try
        {
            success = await _mediator.Send(new AreCredentialsValid(Url!, ApiKey!));
        }
        catch (Exception e)
        {
            Log.Error(e, "Error instantiating API client={url}, err={error}", Url, e.Message);
            err = e.Message;
        }

        if (!success)
        {
            _snackbarService.ShowError("Error", "Can't validate airline config", err);
            return false;
        }

        _snackbarService.ShowSuccess("Valid configuration", "The URL and API Key are working");
        return true;
    }

    /// <summary>
    /// Full save path. Validation runs first (data annotations, then simulator and credentials),
    /// and the progress box is shown only afterwards, so the early returns don't need to close it.
    /// The fields are then copied onto Profile and Settings and both are persisted. Finally the
    /// application, logos, theme and profile list are reloaded for the saved profile.
    /// </summary>
    [RelayCommand]
    private async Task SaveProfileAndSettings()
    {
        ValidateAllProperties();

        if (HasErrors)
        {
            var errors = GetErrors();
            _snackbarService.ShowValidationError("Error Saving", errors);
            return;
        }

        if (!await ValidateSaveSettings())
        {
            return;
        }

        _uiStateService.ShowProgressBox("Saving profile");

        Profile ??= new Profile();
        Profile.Url = Url!;
        Profile.ApiKey = ApiKey!;
        Profile.SimType = SimType;

        Settings ??= new Settings();
        Settings.AlwaysOnTop = AlwaysOnTop;
        Settings.AudioNotifications = AudioNotifications;
        Settings.DiscordStatusUpdate = DiscordStatusUpdate;
        Settings.Fs9Path = Fs9Path;
        Settings.FsxPath = FsxPath;
        Settings.MsFsScanMode = MsFsScanMode;
        Settings.Prepar3dPath = Prepar3dPath;
        Settings.UpdateCheckBeta = UpdateCheckBeta;
        Settings.UserTheme = UserTheme;
        Settings.XPlanePath = XPlanePath;
        Settings.SimBriefUsername = SimBriefUsername;
        Settings.XPlaneConnectionAddress = XPlaneConnectionAddress;

        if (Profile != null)
        {
            Settings.Profile = Profile.Domain;
        }

        try
        {
            // SaveSettings runs only if SaveProfile succeeded, and a false from either stops here;
            // each shows an error toast only when the underlying save threw. Their
            // MemberNotNullWhen attributes let Profile and Settings be used below without null
            // checks.
            if (!await SaveProfile() || !await SaveSettings())
            {
                return;
            }

            Log.Information("Profile: {name}/{url}", Profile.Name, Profile.Url);
            Log.Information("Beta: {enabled}", Settings.UpdateCheckBeta);

            await _appService.LoadApplicationFromProfile(Profile);
            _appService.LoadLogos();

            _uiStateService.UpdateAppTheme(Settings.UserTheme, AppConfig.Instance.AirlineConfig.PrimaryThemeColor);

            await LoadProfiles();
        }
        catch (Exception e)
        {
            // Failures while loading the application for the saved profile are logged and send the
            // user back to the Settings tab; the finally block closes the progress box in every
            // case.
            Log.Error("Error in API client; " + e.Message);
            _uiStateService.NavigateToTab(SelectedTab.Settings);
        }
        finally
        {
            _uiStateService.CloseProgressBox();
        }
    }

    /// <summary>
    /// Persists the profile through AppConfig and clears _addingNewProfile even when nothing is
    /// saved. Returns false for no profile, an empty URL or API key, or a save exception, which is
    /// shown as an error toast. A true result guarantees Profile is non-null.
    /// </summary>
    [MemberNotNullWhen(true, nameof(Profile))]
    private async Task<bool> SaveProfile(bool showSuccessPopup = false)
    {
        _addingNewProfile = false;
        if (Profile == null)
        {
            Log.Warning("No profile to save!");
            return false;
        }

        if (string.IsNullOrEmpty(Profile.Url) || string.IsNullOrEmpty(Profile.ApiKey))
        {
            return false;
        }

        try
        {
            await AppConfig.Instance.SaveProfile(Profile, true);
        }
        catch (Exception e)
        {
            _snackbarService.ShowError("Error Saving", e.Message);
            return false;
        }

        if (showSuccessPopup)
        {
            _snackbarService.ShowSuccess("Saved!", "Profile saved");
        }

        return true;
    }

    /// <summary>
    /// Persists the current Settings through AppConfig and returns false when there are no settings
    /// or the save throws, in which case a toast shows the error. The listeners pass true so each
    /// automatic save is confirmed with a toast.
    /// </summary>
    [MemberNotNullWhen(true, nameof(Settings))]
    private async Task<bool> SaveSettings(bool showSuccessPopup = false)
    {
        if (Settings == null)
        {
            Log.Warning("No settings to save");
            return false;
        }

        try
        {
            await AppConfig.Instance.SaveSettings(Settings);
        }
        catch (Exception e)
        {
            _snackbarService.ShowError("Error Saving", e.Message);
            return false;
        }

        if (showSuccessPopup)
        {
            _snackbarService.ShowSuccess("Saved!", "Settings saved");
        }

        return true;
    }

    /// <summary>
    /// Asks for confirmation with No as the default button, and only the primary (Yes) result
    /// deletes. The stored profile is removed through the config service, and the form is then
    /// reset to a blank profile the way NewProfile does.
    /// </summary>
    [RelayCommand]
    private async Task DeleteProfile()
    {
        if (Profile == null)
        {
            Log.Warning("No profile to delete");
            return;
        }

        var dialog = new ContentDialog
        {
            Title = "Delete Profile",
            Content = $"Are you sure you want to delete the {Profile.Name} profile?",
            PrimaryButtonText = "Yes",
            SecondaryButtonText = "No",
            DefaultButton = ContentDialogButton.Secondary,
            DialogHost = _uiStateService.ContentPresenter
        };

        var result = await dialog.ShowAsync();

        if (result != ContentDialogResult.Primary)
        {
            return;
        }


        await _configSvc.DeleteProfile(Profile);
        Profile = new Profile();
        NewProfile();
    }

    [RelayCommand]
    private Task OpenDebugWindow()
    {
        _uiStateService.OpenDataWindow();
        return Task.CompletedTask;
    }

    [RelayCommand]
    private void OpenInstallDirectory()
    {
        System.Diagnostics.Process.Start("explorer.exe", Files.InstalledDirectory);
    }

    /// <summary>
    /// Rebuilds the airport data for the profile's simulator from its installed scenery. It needs
    /// AppConfig's profile, the bound profile and Settings, and it refuses a profile with no
    /// simulator. The work runs on a thread-pool thread through Task.Run while a progress box is
    /// shown.
    /// </summary>
    [RelayCommand]
    private async Task SyncScenery()
    {
        if (AppConfig.Instance.Profile == null || Profile == null)
        {
            Log.Warning("No profile loaded to sync");
            return;
        }

        if (Settings == null)
        {
            Log.Warning("No settings loaded to sync");
            return;
        }

        if (Profile.SimType == SimType.None)
        {
            _snackbarService.ShowError("Error syncing", "Save your profile changes");
            return;
        }

        _uiStateService.ShowProgressBox("Syncing scenery");

        await Task.Run(async () =>
        {
            var error = "";
            try
            {
                // P3D-family simulators are read from their base folder with MakeRwysReader, and
                // X-Plane with XPlaneDbReader. Both need a path in Settings and throw when it is
                // missing; the handlers below report that error. Any other simulator ends the sync
                // without scanning.
                ISceneryReader sceneryReader;
                if (Profile.SimType.IsP3dFamily())
                {
                    var basePath = Settings.GetSimBasePath(Profile.SimType);
                    if (basePath == null)
                    {
                        throw new ArgumentException("No path set for " + Profile.SimType.ToStringFast());
                    }
                    sceneryReader = new MakeRwysReader {SimType = Profile.SimType, RootDirectory = basePath};
                }
                else if (Profile.SimType.IsXPlane())
                {
                    var basePath = Settings.GetSimBasePath(Profile.SimType);
                    if (basePath == null)
                    {
                        throw new ArgumentException("No path set for X-Plane");
                    }
                    sceneryReader = new XPlaneDbReader {RootPath = basePath};
                }
                else
                {
                    _uiStateService.CloseProgressBox();
                    return;
                }

                if (sceneryReader is null)
                {
                    throw new ArgumentException("Unknown sim type");
                }

                // Excluded airports from the app configuration are passed to the repository before
                // any scan.
                _airportRepository.SetExcludedAirports(AppConfig.Instance.Values.Scenery.ExcludedAirports);
                if (!Profile.SimType.IsFlightSimulator())
                {    
                    await _airportRepository.ScanAndSave(sceneryReader);
                }

                // The sync time is stored per simulator in UTC, the friendly text is refreshed
                // from it, and the settings are saved without a popup.
                Settings.LastSynced[Profile.SimType] = DateTimeOffset.UtcNow;
                OnPropertyChanged(nameof(LastSyncDateTimeFriendly));
                await SaveSettings();
            }
            catch (FileNotFoundException ex)
            {
                // FileNotFoundException must be caught before IOException, from which it derives,
                // to get its own message. For MSFS simulators the message is shown as it is; for
                // others it is prefixed with "File not found".
                Log.Error("FileNotFoundException: " + ex.Message);
                error = Profile.SimType is SimType.MsFs2020 or SimType.MsFs2024 ? ex.Message : "File not found: " + ex.Message;
            }
            catch (IOException e)
            {
                Log.Error("IOException: " + e.Message);
                error = e.Message;
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Error("UnauthorizedAccessException: " + e.Message);
                error =
                    "There was an error trying to access the path, permissions denied. Run as admin or check the folder security";
            }
            catch (SceneryFileMissingException sfm)
            {
                Log.Error("SceneryFileMissing: " + sfm.Message);
                error = sfm.Message;
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                error = e.Message;
            }
            finally
            {
                // The progress box is closed on every path, and an error toast appears only if one
                // of the handlers recorded a message.
                _uiStateService.CloseProgressBox();
                if (!string.IsNullOrEmpty(error))
                {
                    _snackbarService.ShowError("Error Syncing", error);
                }
            }
        });
    }
}
