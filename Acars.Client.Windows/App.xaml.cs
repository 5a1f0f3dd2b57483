/*
 * Runs the WPF application's startup, single-instance handling and global error reporting. The
 * constructor takes the host and then sets up error handlers, culture and suspension state.
 * Application_Startup starts the host and calls CheckAlreadyRunning. In the first instance it goes
 * on to prepare data paths, migrations, configuration and geo services, then shows the splash
 * window, then the main window. A later instance signals the first through a named event, hands
 * its command-line arguments to the URI handler and shuts down.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Threading;

using Acars.ApiClient.Errors;
using Acars.Configuration;

using Flurl.Http;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

using ReactiveUI;

using Serilog;

using BRILEVIO.Utilities;
using BRILEVIO.Utilities.GeoUtils;
using BRILEVIO.Utilities.IO.SuspensionDriver;

namespace Acars.Client.Windows;

public sealed partial class App : Application, IDisposable
{
    /// <summary>
    /// Every process uses these same names, so a later launch finds the mutex and event created by
    /// the first instance.
    /// </summary>
    private const string UniqueEventName = "7943b55b-7a17-467d-9e56-3a5b17fac28f";
    private const string UniqueMutexName = "3ff1030b-50cd-49ff-817b-6f06732205e7";

    private readonly AutoSuspendHelper _autoSuspendHelper;
    private readonly IHost _host;
    private readonly IServiceProvider _serviceProvider;
    private EventWaitHandle eventWaitHandle;
    private Mutex mutex;
    private readonly UriHandler uriHandler = new UriHandler();
    private readonly System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();

    /// <summary>
    /// _serviceProvider must be assigned before InitializeErrorHandlers, because
    /// ConfigureErrorReportingService reads configuration from it.
    /// </summary>
    public App(IHost host) {
        _host = host;
        _serviceProvider = _host.Services;

        InitializeErrorHandlers();
        InitializeCultures();

        _autoSuspendHelper = new AutoSuspendHelper(this);
        // CreateNewAppState supplies a fresh AppState when the suspension driver has no saved
        // state; the driver stores state under the "vmsacars" key.
        RxApp.SuspensionHost.CreateNewAppState = () => new AppState();
        RxApp.SuspensionHost.SetupDefaultSuspendResume(new AkavacheSuspensionDriver<AppState>("vmsacars"));
    }

    public void Dispose() {
        _host.Dispose();
        uriHandler.Dispose();
        worker.Dispose();
        eventWaitHandle.Dispose();
        mutex.Dispose();
    }

    /// <summary>
    /// As an async void handler, any exception that escapes here would go to the global handlers,
    /// so every failure is logged as fatal and the process exits with code -1.
    /// </summary>
    private async void Application_Startup(object sender, StartupEventArgs e) {
        try {
            await _host.StartAsync();

            // The instance check comes before data paths and migrations, so a second instance
            // leaves the data alone and returns early.
            if (!CheckAlreadyRunning())
                return;

            Files.ConfigureDataPaths();
            Migrate.Run();
            await AppConfig.Instance.Init();
            NTSGeoService.ConfigureServiceInstance();

            var splash = _serviceProvider.GetRequiredService<Views.SplashWindow>();
            splash.SetBannerImage();
            splash.SetLogoImage();
            splash.Show();
            await splash.Bootstrap();

            var mainWindow = _serviceProvider.GetRequiredService<Views.MainWindow>();
            mainWindow.Bootstrap();
            mainWindow.Show();

            // The splash closes only after the main window is shown, so a window stays visible
            // throughout startup.
            splash.Close();
        } catch (Exception ex) {
            Log.Fatal(ex, "FATAL Error Launching: {error}", ex.Message);
            Environment.Exit(-1);
        }
    }

    private void Application_Exit(object sender, ExitEventArgs e) {
        _host.Dispose();
    }

    /// <summary>
    /// Returns true only when this process created the named mutex. It stores the mutex and event
    /// in fields so Dispose can release them.
    /// </summary>
    private bool CheckAlreadyRunning() {
        mutex = new Mutex(true, UniqueMutexName, out var createdNew);
        eventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset, UniqueEventName);
        GC.KeepAlive(mutex);

        if (createdNew) {
            var registerThread = new Thread(async () => {
                try {
                    await uriHandler.Register();
                } catch (Exception ex) {
                    Log.Error("Error registering URI: {error}", ex.Message);
                }
            });

            // The event is AutoReset, so each Set from a later instance releases one WaitOne.
            // BeginInvoke moves BringToForeground onto the UI thread. IsBackground keeps this loop
            // from holding the process open.
            new Thread(() => {
                while (eventWaitHandle.WaitOne()) {
                    Current.Dispatcher.BeginInvoke(new Action(() => {
                        ((Views.MainWindow)Current.MainWindow).BringToForeground();
                    }));
                }
            }) { IsBackground = true }.Start();

            registerThread.Start();
            return true;
        }

        // Second-instance path: the first instance is raised to the foreground and this process's
        // arguments go to the URI handler before shutdown.
        var args = Environment.GetCommandLineArgs();
        Log.Information("Second instance launched, {@args}", args);
        eventWaitHandle.Set();
        uriHandler.GetHandler(args);
        Shutdown();
        return false;
    }

    /// <summary>
    /// Forces en-US on the current thread, as the default for new threads and as the WPF element
    /// language, so formatting does not depend on the system locale.
    /// </summary>
    private void InitializeCultures() {
        var culture = CultureInfo.CreateSpecificCulture("en-US");

        try {
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
        } catch (Exception ex) {
            Log.Error("Error setting thread culture: " + ex.Message);
        }

        try {
            FrameworkElement.LanguageProperty.OverrideMetadata(
                typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(culture.IetfLanguageTag)));
        } catch (Exception ex) {
            Log.Error("Error setting framework culture: " + ex.Message);
        }
    }

    private void InitializeErrorHandlers() {
        ConfigureErrorReportingService();
        AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
    }

    private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e) {
        HandleExceptionCatch(e.Exception);
    }

    private void ConfigureErrorReportingService() {
        var configuration = _serviceProvider.GetService<IConfiguration>();
        var sentryEnabled = true;

        // Reporting stays on unless configuration sets Sentry:Enabled to false; a missing section
        // or key counts as true.
        var sentrySection = configuration.GetSection("Sentry");
        if (sentrySection.Exists()) {
            sentryEnabled = sentrySection.GetValue("Enabled", true);
        }

        SentryMetrics.Init(AppManifestMeta.ReleaseType, AppConfig.Instance.Values.Logger.TraceSampleRate, sentryEnabled);
    }

    private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
        HandleExceptionCatch((Exception)e.ExceptionObject);
    }

    private static void TaskScheduler_UnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e) {
        HandleExceptionCatch(e.Exception);
    }

    /// <summary>
    /// The loop inspects only inner exceptions, not ex itself. For example, an AggregateException
    /// wrapping a SocketException gives the message "UncaughtException (unwind)
    /// System.Net.Sockets.SocketException" and an extras entry socket_error_code. The final log
    /// uses the innermost exception, but the capture sends the outer ex together with the collected
    /// extras.
    /// </summary>
    private static void HandleExceptionCatch(Exception ex) {
        var exception = ex;
        var extras = new Dictionary<string, object>();
        var message = $"UncaughtException::{exception.GetType()}";

        while (exception.InnerException != null) {
            exception = exception.InnerException;
            message = $"UncaughtException (unwind) {exception.GetType()}";

            switch (exception) {
                case SocketException socketException:
                    Log.Error($"System.Net.Sockets.SocketException, error code={socketException.ErrorCode}");
                    extras["socket_error_code"] = socketException.ErrorCode;
                    break;
                case FlurlHttpException flurlException:
                    // Blocks on .Result to build the request description synchronously inside this
                    // non-async handler.
                    var requestError = RequestErrorException.Create(flurlException, true).Result;
                    extras["request"] = requestError.ToString();
                    break;
                default:
                    Log.Error(exception, message);
                    break;
            }
        }

        Log.Error(exception, "UnhandledException: {error}", message);
        SentryMetrics.CaptureExceptionStack(ex, extras, "");
    }
}
