/*
 * Hosts the application shell. It connects the view model, navigation control, dialog host,
 * snackbar presenter and theme to the injected services, and runs the start-up sequence once
 * content has rendered. Start-up finishes configuration, then either sends the user to Settings
 * (no profile, or a load error recorded by Bootstrap), resumes or clears a leftover PIREP, or
 * checks for updates, applies launch arguments and picks a landing tab. Once the native handle
 * exists, a window-procedure hook forwards the custom SimConnect message to the simulator manager.
 * Closing asks for confirmation while a flight is active, then stops the running clients and
 * disposes the service container.
 */
using System.ComponentModel;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Interop;
using Acars.ApiClient;
using Acars.ApiClient.Clients;
using Acars.ApiClient.Dto;
using Acars.ApiClient.Errors;
using Acars.Client.Windows.ViewComponents.Snackbar;
using Acars.Client.Windows.ViewModels;
using Acars.Client.Windows.Views.Components;
using Acars.Client.Windows.Views.Controls;
using Acars.Configuration;
using Acars.Configuration.Release;
using Acars.Database.Interfaces;
using Acars.Domain.Updater;
using Acars.Managers;
using Acars.Managers.Interfaces;
using Acars.Models.Client.Enums;
using Acars.Models.Enums;
using Acars.Models.Remote;
using Acars.Models.Remote.Enums;
using Acars.Services;
using Acars.Services.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using ReactiveUI;
using Refit;
using Serilog;
using Serilog.Events;
using Velopack;
using BRILEVIO.Utilities;
using Wpf.Ui;
using Wpf.Ui.Controls;
using Application = System.Windows.Application;
using ContentPresenter = System.Windows.Controls.ContentPresenter;
using Forms = System.Windows.Forms;
using ISnackbarService = Acars.Client.Windows.ViewComponents.Snackbar.ISnackbarService;
using Pirep = Acars.Models.Client.Pirep;
using UserTheme = Acars.Models.Client.Enums.UserTheme;

namespace Acars.Client.Windows.Views;

public partial class MainWindow : INavigationWindow, IDisposable
{
    private readonly Configuration.App.Config _appConfig;
    private readonly IAirportRepository _airportRepository;
    private readonly IApiClient _apiClient;
    private readonly IAppManager _appManager;
    private readonly IAppService _appService;
    private readonly IAudioService _audioService;
    private readonly ILogger<MainWindow> _logger;
    private readonly IPhpvmsClient _phpvmsClient;
    private readonly IPirepService _pirepService;
    private readonly IRealtimeManager _realtimeManager;
    private readonly IServiceProvider _serviceProvider;
    private readonly ISessionManager _sessionManager;
    private readonly ISnackbarService _snackbarService;
    private readonly IUIStateService _uiStateService;
    /// <summary>
    /// Static, so it is shared by every window instance. It allows only one resume prompt at a
    /// time.
    /// </summary>
    private static readonly SemaphoreSlim SemaphoreSlim = new (1, 1);
    private HwndSource? _source;
    /// <summary>
    /// WM_USER (0x400) plus 2. WndProc forwards this message id to the simulator manager.
    /// </summary>
    private const int WM_USER_SIMCONNECT = 0x400 + 2;
    /// <summary>
    /// Filled by Bootstrap when the app service failed to load. WindowRendered shows it once, then
    /// clears it.
    /// </summary>
    private string _errorMessageOnRender = "";

    /// <summary>
    /// Completed when the content first renders. RunContinuationsAsynchronously stops awaiting
    /// continuations from running inline inside the render event handler.
    /// </summary>
    private Dictionary<string, TaskCompletionSource<bool>> _windowLoadCompleted =
        new ()
        {
            { "WindowRendered", new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously) }
        };

    public MainWindow(
        IOptions<Configuration.App.Config> appConfig,
        ILogger<MainWindow> logger,
        MainWindowViewModel viewModel,
        IAppManager appManager,
        IAirportRepository airportRepository,
        IAppService appService,
        IPirepService pirepService,
        IApiClient apiClient,
        ISnackbarService snackbarService,
        IPageService pageService,
        INavigationService navigationService,
        IUIStateService uiStateService,
        ISessionManager sessionManager,
        IRealtimeManager realtimeManager,
        IContentDialogService contentDialogService,
        IAudioService audioService,
        IServiceProvider serviceProvider,
        IPhpvmsClient phpvmsClient
    )
    {
        // DataContext is set before InitializeComponent so XAML bindings resolve against the view
        // model as they load.
        _appConfig = appConfig.Value;
        DataContext = viewModel;
        InitializeComponent();

        _airportRepository = airportRepository;
        _appService = appService;
        _appManager = appManager;
        _pirepService = pirepService;
        _apiClient = apiClient;
        _snackbarService = snackbarService;
        _uiStateService = uiStateService;
        _sessionManager = sessionManager;
        _realtimeManager = realtimeManager;
        _audioService = audioService;
        _serviceProvider = serviceProvider;
        _phpvmsClient = phpvmsClient;

        _logger = logger;
        // These registrations use named XAML elements (SnackbarPresenter, AppNavigation,
        // ContentPresenter), so they must come after InitializeComponent.
        _snackbarService.SetSnackbarPresenter(SnackbarPresenter);
        navigationService.SetPageService(pageService);
        navigationService.SetNavigationControl(AppNavigation);
        ThemeManagerProxy.Current.SetWindow(this);
        contentDialogService.SetDialogHost(ContentPresenter);
        _uiStateService.ContentPresenter = ContentPresenter;
        _audioService.CopyResources();
    }

    public INavigationView GetNavigation()
    {
        return AppNavigation;
    }

    public bool Navigate(Type pageType)
    {
        return AppNavigation.Navigate(pageType);
    }

    public void SetServiceProvider(IServiceProvider serviceProvider)
    {
        AppNavigation.SetServiceProvider(serviceProvider);
    }

    public void SetPageService(IPageService pageService)
    {
    }

    public void ShowWindow()
    {
        Show();
    }

    public void CloseWindow()
    {
        Close();
    }

    /// <summary>
    /// Restores the window first when it is minimized or hidden, because activation alone does not
    /// show it.
    /// </summary>
    public void BringToForeground()
    {
        if (WindowState == WindowState.Minimized || Visibility == Visibility.Hidden)
        {
            Show();
            WindowState = WindowState.Normal;
        }

        // According to some sources these steps gurantee that an app will be brought to foreground.
        Activate();
        Topmost = true;
        Topmost = false;
        Focus();
    }


    /// <summary>
    /// Raised when the window has finished rendering.
    /// WPF initialized at this point.
    /// </summary>
    private async void WindowContentRendered(object sender, EventArgs e)
    {
        // An async void handler. The catch is what keeps exceptions from start-up, including those
        // from the load helpers, from escaping to the dispatcher.
        try
        {
            _windowLoadCompleted["WindowRendered"].TrySetResult(true);
            await WindowRendered();
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error while loading window content");
        }
    }

    private async Task WindowRendered()
    {
        // Runs the start-up steps in a fixed order. Each early return skips everything after it,
        // including closing the progress box on the profile and error paths.
        _appService.CompleteApplicationConfigurationAfterLoad();

        // Without a profile nothing else can load, so only Settings and the update check follow.
        if (AppConfig.Instance.Profile == null)
        {
            _uiStateService.NavigateToTab(SelectedTab.Settings);
            CheckForUpdate();
            return;
        }

        if (!string.IsNullOrEmpty(_errorMessageOnRender))
        {
            _snackbarService.ShowError("Error Loading", _errorMessageOnRender);
            _uiStateService.NavigateToTab(SelectedTab.Settings);
            _errorMessageOnRender = "";
            return;
        }

        // Resuming a PIREP ends start-up here and skips the update check and launch arguments.
        if (await CheckForRunningPirep())
        {
            _uiStateService.CloseProgressBox();
            return;
        }

        // CheckForUpdate is not awaited, so argument parsing continues while the update check and
        // its dialog run.
        CheckForUpdate();
        await ParseArguments(Environment.GetCommandLineArgs());
        // A required scenery scan takes priority and lands on Settings. Otherwise Bids is the
        // landing tab only when no flight was preloaded.
        if (await _appService.IsSceneryScanRequired())
        {
            _snackbarService.Show(
                "Scenery Scan Required",
                "An update required rescanning the scenery",
                ControlAppearance.Info,
                new SymbolIcon(SymbolRegular.ArrowClockwise20),
                TimeSpan.FromSeconds(10)
            );
            _uiStateService.NavigateToTab(SelectedTab.Settings);
        }
        else if (_appManager.LoadFlight == null)
        {
            _uiStateService.NavigateToTab(SelectedTab.Bids);
        }

        _uiStateService.CloseProgressBox();
    }

    /// <summary>
    /// Loads a bid or flight named in the launch arguments. Both can be present. The bid is loaded
    /// first, and the flight then overwrites the same LoadFlight property and switches to the
    /// Flight tab. Any active session causes the arguments to be ignored.
    /// </summary>
    public async Task ParseArguments(string[] args)
    {
        // Only parse arguments on a clean home screen
        if (_appManager.Session != null)
        {
            Log.Information("Flight already in session, aborting loading {@args}", args);
            return;
        }
        
        AppArgs appArgs = AppArgs.ParseUriArgs(args);
        if (!appArgs.IsFilled)
        {
            return;
        }

        if (!string.IsNullOrEmpty(appArgs.BidId))
        {
            Log.Information("Got bid id arg {bidId}, loading bid", appArgs.BidId);
            await LoadBid(appArgs.BidId, true);
        }

        if (string.IsNullOrEmpty(appArgs.FlightId))
        {
            return;
        }

        Log.Information("Got flight id arg of {flightId}, loading flight", appArgs.FlightId);
        await LoadFlight(appArgs.FlightId, true);
        _uiStateService.NavigateToTab(SelectedTab.Flight);
    }

    // Do setup with window loaded
    private void WindowLoadedEvent(object sender, RoutedEventArgs e)
    {
        // Listeners start when the window has loaded, not in the constructor.
        RegisterListeners();
    }

    /// <summary>
    /// Copies the app service's loading error, if any, so WindowRendered can report it after
    /// rendering.
    /// </summary>
    public void Bootstrap()
    {
        // Set valued we care about boostrapping
        if (!_appService.IsLoaded)
        {
            _errorMessageOnRender = _appService.LoadingError;
        }
    }

    private void RegisterListeners()
    {
        // Keeps the airport repository's sim type in step with the active profile.
        AppConfig.Instance
            .WhenAnyValue(x => x.Profile)
            .WhereNotNull()
            .Subscribe(profile => { _airportRepository.SimType = profile.SimType; });

        // One (un)subscription at a time, in order; a failed one is logged and the next user change tries again.
        this.WhenAnyValue(x => x._appManager.User)
            .Select(_ => Observable.FromAsync(SubscribeToPresence).Catch((Exception e) =>
            {
                // The Catch sits on each inner observable. Returning Empty completes that step, so
                // Concat can move on to the next one.
                Log.Error("Realtime: presence not updated, {error}", e.Message);
                return Observable.Empty<Unit>();
            }))
            .Concat()
            .Subscribe();
    }

    /// <summary>
    /// Handle events from the windows procedures.
    /// </summary>
    protected override void OnSourceInitialized(EventArgs e)
    {
        // The HWND only exists from this point, so the message hook and the handle given to the
        // app manager are set up here rather than in the constructor.
        base.OnSourceInitialized(e);

        _source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
        if (_source == null)
        {
            Log.Fatal("Could not get window pointer");
            return;
        }

        _source.AddHook(WndProc);
        _appManager.WindowHandle = _source.Handle;

        // With both user settings and airline config present, the theme uses the user's theme and
        // the airline colour and keeps listening for changes. Otherwise it falls back to Light
        // with an empty colour and no listener.
        if (AppConfig.Instance.Settings != null && AppConfig.Instance.AirlineConfig != null)
        {
            _uiStateService.UpdateAppTheme(AppConfig.Instance.Settings.UserTheme, AppConfig.Instance.AirlineConfig.PrimaryThemeColor);
            _uiStateService.ListenForThemeChanges();
            return;
        }

        _uiStateService.UpdateAppTheme(UserTheme.Light, "");
    }

    /// <summary>
    ///  Handle the raw wndproce messages
    /// </summary>
    private nint WndProc(nint hWnd, int iMsg, nint hWParam, nint hLParam, ref bool bHandled)
    {
        // Only WM_USER_SIMCONNECT is acted on. Every message returns zero with bHandled left
        // false, so WPF still processes it normally.
        switch (iMsg)
        {
            case WM_USER_SIMCONNECT:
            {
                if (_appManager.SimManager == null)
                {
                    if (Log.IsEnabled(LogEventLevel.Verbose))
                    {
                        Log.Warning("Got SimConnect message, but no active session");
                    }

                    return IntPtr.Zero;
                }

                if (_appManager.SimManager == null)
                {
                    if (Log.IsEnabled(LogEventLevel.Verbose))
                    {
                        Log.Warning("Got SimConnect message, but no active manager");
                    }

                    return IntPtr.Zero;
                }

                // Exceptions from the simulator manager are logged, not allowed to leave the
                // window procedure.
                try
                {
                    _appManager.SimManager.ReceiveSimConnectMessage();
                }
                catch (Exception exception)
                {
                    Log.Error("Error in WndProc: " + exception.Message);
                }

                break;
            }
        }

        return IntPtr.Zero;
    }

    private async Task SubscribeToPresence()
    {
        // Without a profile or a user it returns without touching the current subscription.
        // Otherwise the old presence is dropped before subscribing with the current user and
        // profile.
        if (AppConfig.Instance.Profile == null || _appManager.User == null)
        {
            return;
        }

        await _realtimeManager.Unsubscribe();
        await _realtimeManager.Subscribe(_appManager.User, _appManager.Profile);
    }

    /// <summary>
    /// Load a bid by ID, setting a bid object in AppManager.
    /// </summary>
    /// <param name="bidId">ID of the desired bid.</param>
    /// <param name="changeToForm">Whether to switch the view to the acars form or not.</param>
    private async Task LoadBid(string bidId, bool changeToForm = false)
    {
        // A failed status and a missing payload produce different snackbars. On success only the
        // bid's flight is kept, in the same LoadFlight property that LoadFlight sets.
        IApiResponse<DataContainer<UserBid>> response = await _phpvmsClient.GetBid(bidId);
        if (!response.IsSuccessStatusCode)
        {
            Log.Error(response.Error, "Error loading bid, id=" + bidId);
            _uiStateService.ShowSnackbarError("Bid not loaded", "Bid " + bidId + " could not be loaded", response.Error?.Message ?? "");
            return;
        }

        UserBid? bid = response.Content?.Data;
        if (bid == null)
        {
            Log.Information("Could not find data for bid, id=" + bidId);
            _uiStateService.ShowSnackbarError("Bid not found", "Bid " + bidId + " could not be found");
            return;
        }

        Log.Information("Flight found for bid, loading " + bid.Flight.RemoteId);
        _appManager.LoadFlight = bid.Flight;
        if (changeToForm)
        {
            Navigate(typeof(AcarsForm));
        }
    }

    /// <summary>
    /// Load a flight by ID, setting it in AppManager.
    /// </summary>
    /// <param name="flightId">ID of the desired flight.</param>
    /// <param name="changeToForm">Whether to switch the view to the acars form or not.</param>
    private async Task LoadFlight(string flightId, bool changeToForm = false)
    {
        // Only RequestErrorException is handled here. Other exceptions reach the caller, and from
        // start-up they end in WindowContentRendered's catch.
        Models.Client.Flight? flight;
        try
        {
            flight = await _apiClient.GetFlight(flightId);
        }
        catch (RequestErrorException ex)
        {
            Log.Error(ex, "Error loading flight, id=" + flightId);
            _uiStateService.ShowSnackbarError("Flight not loaded", "Flight " + flightId + " could not be loaded", ex.Message);
            return;
        }

        if (flight == null)
        {
            Log.Information("Could not find flight, id=" + flightId);
            _uiStateService.ShowSnackbarError("Flight not found", "Flight " + flightId + " could not be found");
            return;
        }

        Log.Information("Flight found for id, loading " + flight.RemoteId);
        _appManager.LoadFlight = flight;
        if (changeToForm)
        {
            Navigate(typeof(AcarsForm));
        }
    }

    /// <summary>
    /// Returns true only when the user resumes the last local PIREP. A missing remote PIREP, or one
    /// whose remote status is not InitiatedFlight or Boarding, deletes the local copy. A local
    /// PIREP already Cancelled or Filed, or one the user declines to resume, has its session
    /// cancelled and cleared. Every false path lands on Bids.
    /// </summary>
    private async Task<bool> CheckForRunningPirep()
    {
        Pirep? pirep = await _pirepService.LoadLastPirep();
        if (pirep is null)
        {
            return false;
        }

        Log.Information("Checking PIREP status, id={id}, state={state}", pirep.Id, pirep.State.ToStringFast());
        RemotePirep? remotePirep = await _pirepService.GetPirepFromApi(pirep.RemoteId);
        if (remotePirep is null)
        {
            Log.Information("Remote PIREP not found, assuming deleted remotely");
            _uiStateService.ShowSnackbarError("PIREP Invalid", "Remote PIREP not found, assuming deleted remotely");
            await _pirepService.Delete(pirep);
            _uiStateService.NavigateToTab(SelectedTab.Bids);
            return false;
        }

        if (remotePirep.PirepStatus is not PirepStatus.InitiatedFlight and not PirepStatus.Boarding)
        {
            Log.Information("Remote PIREP state={state}, removing locally", remotePirep.PirepStatus);
            await _pirepService.Delete(pirep);
            _uiStateService.NavigateToTab(SelectedTab.Bids);
            return false;
        }
        
        if (pirep.State is not PirepState.Cancelled and not PirepState.Filed)
        {
            Log.Information("PIREP not marked as cancelled, prompting resume");
            _uiStateService.NavigateToTab(SelectedTab.Bids);
            _audioService.PlayAppNotification(AudioService.AudioType.Notification);
            // The prompt may come up while the window is in the background, so a sound plays and
            // the window is raised first.
            BringToForeground();
            if (await PromptForResumePirep(pirep))
            {
                await _sessionManager.ResumePirep(pirep);
                return true;
            }
        }
        else
        {
            Log.Information("Last PIREP was marked as CANCELLED or FILED already");
        }

        // A temporary Session wraps the PIREP so the session manager can cancel it. The app
        // manager's session is then cleared.
        await _sessionManager.CancelSession(new Session() { Pirep = pirep });
        _appManager.Session = null;
        _uiStateService.NavigateToTab(SelectedTab.Bids);
        return false;
    }

    /// <summary>
    /// Checks the update origin on the resolved channel and, if the user agrees, downloads the
    /// update, applies it and restarts.
    /// </summary>
    public async Task CheckForUpdate()
    {
        if (!_appConfig.App.CheckForUpdates)
        {
            Log.Information("Update check disabled, skipping");
            return;
        }

        CustomVelopackLocator locator = new CustomVelopackLocator(_logger);
        ReleaseChannel channel = AppManifestMeta.Channel;

        // A manifest channel of Release or Pre is used as is. Any other manifest channel defers to
        // the user's setting.
        if (channel is not (ReleaseChannel.Release or ReleaseChannel.Pre))
        {
            channel = AppConfig.Instance.Settings.ReleaseChannel;
        }

        UpdateManager mgr = new UpdateManager(
            _appConfig.App.OriginUrl,
            new UpdateOptions { ExplicitChannel = channel.ToStringFast() },
            locator
        );

        UpdateInfo? newVersion = null;
        try
        {
            newVersion = await mgr.CheckForUpdatesAsync();
            if (newVersion == null)
            {
                return;
            }
        }
        catch (Exception e)
        {
            Log.Error("Error with updating: {Message}", e.Message);
        }

        // newVersion is null both when no update exists and when the check threw.
        if (newVersion == null)
            return;

        ContentDialog dialog = new ContentDialog
        {
            Title = $"Update to {newVersion.TargetFullRelease.Version} available!",
            Content = newVersion.TargetFullRelease.NotesMarkdown,
            PrimaryButtonText = "Update",
            CloseButtonText = "Not now",
            IsSecondaryButtonEnabled = false,
            DefaultButton = ContentDialogButton.Primary,
            DialogHost = ContentPresenter
        };

        ContentDialogResult result = await dialog.ShowAsync();
        if (result != ContentDialogResult.Primary)
        {
            return;
        }

        _uiStateService.ShowProgressBox("Downloading updates...");
        try
        {
            // The progress box is reused to show the download percentage. The restart passes along
            // the current command-line arguments.
            await mgr.DownloadUpdatesAsync(newVersion, progress => { _uiStateService.ShowProgressBox($"{progress}%"); });
            mgr.ApplyUpdatesAndRestart(newVersion, Environment.GetCommandLineArgs());
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Error updating");
        }
        finally
        {
            // Runs in finally, so a failed download does not leave the progress box open.
            _uiStateService.CloseProgressBox();
        }
    }

    /// <summary>
    /// Exit is allowed without asking when confirmation is turned off or no session is active.
    /// Otherwise a Windows Forms Yes/No box decides.
    /// </summary>
    public bool ConfirmExit()
    {
        if (!_appConfig.App.ConfirmExit || _appManager.Session == null)
        {
            return true;
        }

        Forms.DialogResult result = Forms.MessageBox.Show(
            "You have an active flight, do you want to exit?",
            "Cancel Flight and Exit?",
            Forms.MessageBoxButtons.YesNo,
            Forms.MessageBoxIcon.Question
        );

        return result == Forms.DialogResult.Yes;
    }

    /// <summary>
    /// Window state is saved before confirmation, so it is kept even if the exit is then cancelled.
    /// An exception from the dialog leaves exitConfirmed at true, so the window closes.
    /// </summary>
    private void MainWindow_WindowClosing(object sender, CancelEventArgs e)
    {
        WindowStatePersistence.Tracker.PersistAll();
        // Intercept close
        bool exitConfirmed = true;
        try
        {
            exitConfirmed = ConfirmExit();
        }
        catch (Exception exception)
        {
            Log.Error(exception, "Error confirming exit dialog");
        }
        if (!exitConfirmed)
        {
            e.Cancel = true;
            return;
        }
        
        try
        {
            // Shutdown steps share one try block, so a failure in any of them skips the steps
            // after it.
            _appManager.SimManager?.Stop();
            _uiStateService.CloseDataWindow();
            _appManager.DiscordClient?.Stop();
        }
        catch
        {
            // Ignore
        }
        
        try
        {
            // Dispose of the container, which will clean up any services that implement IDisposable
            ContainerLocator.Container.Dispose();
        }
        catch
        {
            // Ignore
        }
    }

    private async Task<bool> PromptForResumePirep(Pirep pirep)
    {
        // Ensure the flight form isn't visible at the same time
        await SemaphoreSlim.WaitAsync();
        // The semaphore is released in finally, so an exception from the dialog does not block
        // later prompts.
        try
        {
            string content =
                $"A flight from {pirep.DepartureIcao} to {pirep.ArrivalIcao} was found in " +
                "progress. Do you want to resume?";
            ContentDialog dialog = new ()
            {
                Title = "Resume Flight?",
                Content = content,
                PrimaryButtonText = "Yes",
                IsSecondaryButtonEnabled = false,
                CloseButtonText = "No",
                DefaultButton = ContentDialogButton.Primary,
                DialogHost = ContentPresenter
            };

            ContentDialogResult result = await dialog.ShowAsync();
            if (result == ContentDialogResult.Primary)
            {
                Log.Information("Selected resume for PIREP");
                return true;
            }

            Log.Information("Selected cancel for PIREP");
            return false;
        }
        finally
        {
            SemaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Forwards to the view model's TabChanged command, which reads the selected item from the
    /// navigation control.
    /// </summary>
    private void AppNavigation_OnSelectionChanged(NavigationView sender, RoutedEventArgs args)
    {
        ((MainWindowViewModel)DataContext).TabChangedCommand.Execute(sender.SelectedItem);
    }

    private void WindowVisibiltyChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
    }

    private void Dispose(bool disposing)
    {
        if (disposing)
        {
            // The hook is removed before the source is disposed, so WndProc is no longer called.
            _source?.RemoveHook(WndProc);
            _source?.Dispose();
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
