/*
 * Starts the Windows client: it builds a generic host that uses DryIoc as its container, logs
 * details about the environment, runs the Velopack install hooks, then runs the WPF App and shuts
 * down the cache and logging once the app exits. CreateHost sets up configuration sources, Serilog
 * sinks and the service registrations, and ConfigureContainers registers services, view models and
 * views with DryIoc. The host must be built first, because the static Serilog logger, the
 * MessagePipe provider and the App all depend on it.
 */
using Acars.ApiClient;
using Acars.ApiClient.Clients.Handlers;
using Acars.Client.Windows.Services;
using Acars.Client.Windows.ViewModels;
using Acars.Client.Windows.ViewModels.Controls;
using Acars.Client.Windows.Views;
using Acars.Client.Windows.Views.Controls;
using Acars.Configuration;
using Acars.Configuration.App;
using Acars.Configuration.Release;
using Acars.Database;
using Acars.Database.Interfaces;
using Acars.Database.Repositories;
using Acars.Domain.Rules.Interfaces;
using Acars.Managers;
using Acars.Managers.Interfaces;
using Acars.Mediators;
using Acars.Mediators.Pireps;
using Acars.Models.Client.Mappers;
using Acars.Realtime;
using Acars.Realtime.Interfaces;
using Acars.Services;
using Acars.Services.Interfaces;
using Acars.StateMachine;
using Akavache;
using CommunityToolkit.Mvvm.ComponentModel;
using DryIoc;
using DryIoc.Microsoft.DependencyInjection;
using MediatR;
using MessagePipe;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Nuke.Common.IO;
using ReactiveUI;
using Serilog;
using Serilog.Configuration;
using Serilog.Exceptions;
using Serilog.Exceptions.Core;
using Serilog.Exceptions.Refit.Destructurers;
using UnitsNet.Serialization.JsonNet;
using BRILEVIO.Utilities;
using BRILEVIO.Utilities.Cache;
using Wpf.Ui;
using IContainer = DryIoc.IContainer;

namespace Acars.Client.Windows
{
    class Program
    {
        /// <summary>
        /// WPF needs the UI thread to be a single-threaded apartment, so Main carries this
        /// attribute.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            // Building the host runs UseSerilog with preserveStaticLogger set to false, which
            // replaces the static Log.Logger. The Log calls below therefore reach the file and
            // console sinks set up in CreateHost.
            var host = CreateHost();
            
            Log.Information("===================================================");
            Log.Information("Version: {version}", AppManifestMeta.Version);
            Log.Information("Release Channel: {channel}", AppManifestMeta.Channel.ToStringFast());
            Log.Information("Windows Version: {version}", WindowsVersion.GetVersion());
            Log.Information("Installation Location: {location}", Files.InstalledLocally ? "local" : "appdata");
            Log.Information("Installation Path: {path}", Files.RootPath);
            Log.Information("Data Path: {path}", Files.DataPath);
            Log.Information("User Path: {path}", Files.AppContentDirectory);
            Log.Information("Settings Path: {path}", Files.SettingsFilePath);
            
            // OnFirstRun deletes the Akavache blob cache directory. If the delete fails, the
            // exception is logged and swallowed, so startup still continues.
            Velopack.VelopackApp.Build()
                .OnFirstRun(v =>
                {
                    Log.Debug("Install first run");
                    try
                    {
                        if (Files.BlobCacheDirectory.DirectoryExists())
                        {
                            Files.BlobCacheDirectory.DeleteDirectory();
                        }
                    }
                    catch (Exception e)
                    {
                        Log.Error(e, "Error removing blob cache");
                    }
                })
                .Run();
            
            // This needs host.Services, so it can only run after the build. Static MessagePipe
            // publishers and subscribers then resolve the singleton instances registered in
            // ConfigureCache.
            GlobalMessagePipe.SetProvider(host.Services);
            
            // Any JsonConvert call that passes no settings of its own reads dates as UTC and uses
            // the UnitsNet converter for quantity values. These defaults are set before RunApp so
            // the UI sees them from its first call.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings()
            {
                DateTimeZoneHandling = DateTimeZoneHandling.Utc,
                Converters = [new UnitsNetIQuantityJsonConverter()]
            };

            RunApp(host);
        }

        /// <summary>
        /// app.Run blocks on the WPF message loop until the app shuts down. The finally block then
        /// tears things down on both a normal and a failed exit.
        /// </summary>
        private static void RunApp(IHost host)
        {
            var app = new App(host);

            try
            {
                app.InitializeComponent();
                app.Run();
            }
            catch (Exception e)
            {
                Log.Error(e, "Fatal Error");
                // A bare throw keeps the original stack trace, and the finally block still runs
                // before the exception leaves Main.
                throw;
            }
            finally
            {
                // Wait blocks until Akavache has flushed and closed its caches, so no pending
                // writes are lost. Log.CloseAndFlush runs last so that anything logged while the
                // cache and the app are disposed still gets written.
                BlobCache.Shutdown().Wait();
                app.Dispose();
                Log.CloseAndFlush();
            }
        }

        static IHost CreateHost()
        {
            // Configuration sources are layered, and later ones override earlier ones. For
            // example, a key in the user content directory's appsettings.json beats the same key
            // in the root file, and an environment variable beats all of the files. With logger
            // set to null, AddSerilog forwards Microsoft ILogger output to the static Serilog
            // logger. The log file rolls daily, keeps at most 10 files and 7 days of logs, and
            // caps each file at 1024*1024*1024 = 1,073,741,824 bytes.
            return new HostBuilder()
                .UseContentRoot(Files.RootPath)
                .ConfigureLogging(logging => logging.AddSerilog(logger: null, dispose: false))
                .ConfigureAppConfiguration(cfg =>
                {
                    // The first two relative paths resolve against the content root, which is
                    // Files.RootPath. All of the files are optional, so a missing one is skipped
                    // instead of throwing.
                    cfg.AddJsonFile("appsettings.json", optional: true)
                        .AddJsonFile("appsettings.local.json", optional: true)
                        .AddJsonFile(Files.AppContentDirectory / "appsettings.json", optional: true)
                        .AddEnvironmentVariables();
                })
                .UseServiceProviderFactory<IContainer>(new DryIocServiceProviderFactory(
                    new Container(DryIoc.Rules.MicrosoftDependencyInjectionRules)))
                .ConfigureContainer<Container>(ConfigureContainers)
                .ConfigureServices((ctx, svc) =>
                {
                    // This is a static value, so it is set while services are configured, before
                    // any handler sends a request.
                    PhpvmsRequestHandler.AppVersion = AppManifestMeta.Version.ToFullString();
                    
                    ConfigureOptions(ctx, svc);
                    
                    ConfigureCache(svc);
                    
                    ConfigureMediator(svc);

                    // These extension methods register further API clients, mediators and
                    // databases in the service collection. DryIoc then takes those registrations
                    // together with the ones from ConfigureContainers.
                    svc.AddApiClients(ctx);
                    svc.AddMediators();
                    svc.AddAcarsDatabases();
                })
                .UseSerilog((ctx, _, loggerConfig) => loggerConfig
                    .ReadFrom.Configuration(ctx.Configuration)
                    .Enrich.WithExceptionDetails(
                        new DestructuringOptionsBuilder()
                            .WithDefaultDestructurers()
                            .WithDestructurers([new ApiExceptionDestructurer(true, true)])
                    )
                    .WriteTo.Async(c => c.File(
                        Files.LogsPath / "log.txt",
                        rollingInterval: RollingInterval.Day,
                        outputTemplate: "{Level:u1}:{UtcTimestamp:MMdd HH:mm:ss} {Message:lj}{NewLine}{Exception}",
                        retainedFileCountLimit: 10,
                        retainedFileTimeLimit: TimeSpan.FromDays(7),
                        encoding: System.Text.Encoding.UTF8,
                        fileSizeLimitBytes: 1024 * 1024 * 1024)
                    )
                    .WriteTo.Async(v => v.Console(
                        outputTemplate: "{Level:u1}:{Timestamp:HH:mm:ss} {Message:lj}{NewLine}{Exception}",
                        formatProvider: System.Globalization.CultureInfo.InvariantCulture))
                    ,preserveStaticLogger: false,
                    writeToProviders: false
                )
                .Build();
        }
        
        /// <summary>
        /// Most registrations are singletons, so one instance is shared per container.
        /// DataWindowViewModel, the mappers, LiveMapViewModel and the state machine are transient,
        /// so each resolution creates a new instance.
        /// </summary>
        static void ConfigureContainers(HostBuilderContext ctx, Container container)
        {
            //Register Internal Services
            container.Register<ViewComponents.Snackbar.ISnackbarService, ViewComponents.Snackbar.SnackbarService>(reuse: Reuse.Singleton);
            container.Register<IRealtimeClient, RealtimeClient>(reuse: Reuse.Singleton);
            container.Register<ICacheProvider, AkavacheCache>(reuse: Reuse.Singleton);
            container.Register<IContentDialogService, ContentDialogService>(reuse: Reuse.Singleton);
            container.Register<IThemeService, ThemeService>(reuse: Reuse.Singleton);
            container.Register<INavigationService, Views.Services.NavigationService>(reuse: Reuse.Singleton);
            container.Register<IPageService, Views.Services.PageService>(reuse: Reuse.Singleton);
            container.Register<IConfigService, ConfigService>(reuse: Reuse.Singleton);
            container.Register<IApiClient, ApiClient.Flurl.ApiClient>(reuse: Reuse.Singleton);
            container.Register<Profile>(reuse: Reuse.Singleton);
            container.Register<IAppService, AppService>(reuse: Reuse.Singleton);
            container.Register<IAirportService, AirportService>(reuse: Reuse.Singleton);

            //Register Database Repositories
            container.Register<IAirportRepository, AirportRepository>(reuse: Reuse.Singleton);
            container.Register<IPirepRepository, PirepRepository>(reuse: Reuse.Singleton);

            //Services
            container.Register<IRulesService, RulesService>(reuse: Reuse.Singleton);
            container.Register<Licensing.Licensing>(reuse: Reuse.Singleton);
            container.Register<IFlightService, FlightService>(reuse: Reuse.Singleton);
            container.Register<IPirepService, PirepService>(reuse: Reuse.Singleton);
            container.Register<ISimBriefService, SimBriefService>(reuse: Reuse.Singleton);
            container.Register<ISessionManager, SessionManager>(reuse: Reuse.Singleton);
            container.Register<IAppManager, AppManager>(reuse: Reuse.Singleton);
            container.Register<IUIStateService, UIStateService>(reuse: Reuse.Singleton);
            container.Register<IRealtimeManager, RealtimeManager>(reuse: Reuse.Singleton);
            
            //View Models
            container.Register<MainWindowViewModel>(reuse: Reuse.Singleton);
            container.Register<SplashWindowViewModel>(reuse: Reuse.Singleton);
            container.Register<DashboardViewModel>(reuse: Reuse.Singleton);
            container.Register<AcarsFormViewModel>(reuse: Reuse.Singleton);
            container.Register<FlightSearchViewModel>(reuse: Reuse.Singleton);
            container.Register<LiveFlightViewModel>(reuse: Reuse.Singleton);
            container.Register<SettingsViewModel>(reuse: Reuse.Singleton);
            container.Register<SummaryViewModel>(reuse: Reuse.Singleton);
            container.Register<BriefingViewModel>(reuse: Reuse.Singleton);
            container.Register<MessagesViewModel>(reuse: Reuse.Singleton);
            container.Register<DataWindowViewModel>(reuse: Reuse.Transient);
            
            //Views
            container.Register<AcarsForm>(reuse: Reuse.Singleton);
            container.Register<Briefing>(reuse: Reuse.Singleton);
            container.Register<Dashboard>(reuse: Reuse.Singleton);
            container.Register<FlightSearch>(reuse: Reuse.Singleton);
            container.Register<LiveFlight>(reuse: Reuse.Singleton);
            container.Register<LiveMap>(reuse: Reuse.Singleton);
            container.Register<Messages>(reuse: Reuse.Singleton);
            container.Register<Settings>(reuse: Reuse.Singleton);
            container.Register<Summary>(reuse: Reuse.Singleton);
            container.Register<DataWindow>(reuse: Reuse.Singleton);
            
            container.Register<SplashWindow>(reuse: Reuse.Singleton);
            container.Register<MainWindow>(reuse: Reuse.Singleton);
            

            //Mappers
            container.Register<AcarsMapper>(reuse: Reuse.Transient);
            container.Register<FlightMapper>(reuse: Reuse.Transient);
            container.Register<PirepMapper>(reuse: Reuse.Transient);

            //Other
            container.Register<LiveMapViewModel>(reuse: Reuse.Transient);
            container.Register<StateMachine.IStateMachine, StateMachine.StateMachine>(reuse: Reuse.Transient);
            container.Register<IAudioService, AudioService>(reuse: Reuse.Singleton);
            
            // The initializers are added after the registrations and before the container is
            // published, so they apply to every later resolution.
            ConfigureAttributeTracking(container);
            
            // Assigned last, once all registrations and initializers exist. Code that reads the
            // static ContainerLocator therefore sees the complete container.
            ContainerLocator.Container = container;
        }

        /// <summary>
        /// DryIoc runs each initializer on every resolved instance whose type matches, including
        /// derived types. A transient LiveMapViewModel is therefore tracked again each time a new
        /// one is created.
        /// </summary>
        static void ConfigureAttributeTracking(IRegistrator container)
        {
            container.RegisterInitializer<IActivatableViewModel>((viewModel, _) =>
            {
                // Activating here means WhenActivated blocks in view models start as soon as the
                // container creates them, not when a view activates them.
                viewModel.Activator.Activate();
            });
            container.RegisterInitializer<ObservableRecipient>((observable, _) =>
            {
                // Setting IsActive to true calls OnActivated, which by default registers the
                // recipient's message handlers with the messenger.
                observable.IsActive = true;
            });
            
            container.RegisterInitializer<MainWindow>((model,_) =>
            {
                // Registers the window so that WindowStatePersistence tracks its state.
                WindowStatePersistence.Tracker.Track(model);
            });
            
            container.RegisterInitializer<DataWindow>((model,_) =>
            {
                WindowStatePersistence.Tracker.Track(model);
            });
            
            container.RegisterInitializer<LiveMapViewModel>((model,_) =>
            {
                WindowStatePersistence.Tracker.Track(model);
            });
        }
        
        internal static void ConfigureOptions(HostBuilderContext builder, IServiceCollection s)
        {
            // Binds the "Config" section of the layered configuration to Config, so it can be
            // injected as options.
            s.Configure<Config>(builder.Configuration.GetSection("Config"));
        }

        internal static void ConfigureCache(IServiceCollection s)
        {
            // Akavache gets its application name here, which sets where the cache is stored. This
            // runs while the host is being built, before anything uses BlobCache.
            Akavache.Registrations.Start("vmsacars");
            s.AddMessagePipe(options =>
            {
                // With Parallel, an async publish starts all subscribers at once instead of
                // awaiting them one after another. Singleton lifetime gives one publisher and
                // subscriber instance per message type.
                options.DefaultAsyncPublishStrategy = AsyncPublishStrategy.Parallel;
                options.InstanceLifetime = InstanceLifetime.Singleton;
            });
        }

        internal static void ConfigureMediator(IServiceCollection s)
        {
            s.AddMediatR(cfg =>
            {
                // MediatR scans only the assembly that holds GetLatestPirep for request and
                // notification handlers.
                cfg.RegisterServicesFromAssemblyContaining<GetLatestPirep>();
            });
        }
    }
}
