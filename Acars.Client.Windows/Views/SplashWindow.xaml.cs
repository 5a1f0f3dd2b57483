/*
 * Splash window that runs application startup and shows branding for the active profile. Bootstrap
 * needs settings and exits the process without them; it then runs the app service startup and
 * turns a startup failure into a loading error message. It also picks the dashboard as the first
 * tab when a profile with a simulator type is configured. SetBannerImage and SetLogoImage load
 * per-profile image files from the assets folder, scale them and record their work in a metrics
 * span. The banner falls back to a packaged default image, while the logo is left unset.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Acars.Configuration;
using Acars.Managers.Interfaces;
using Acars.Models.Enums;
using Acars.Models.SimClient.Enums;
using Acars.Services.Interfaces;
using Acars.Utils;
using Serilog;
using Bitmap = System.Drawing.Bitmap;

namespace Acars.Client.Windows.Views;

public partial class SplashWindow : Window
{
    private readonly IAppManager _appManager;
    private readonly IAppService _appService;


    public SplashWindow(IAppManager appManager, IAppService appService)
    {
        _appService = appService;
        _appManager = appManager;

        InitializeComponent();
    }

    public async Task Bootstrap()
    {
        // Environment.Exit ends the process, so the code below never runs with null settings.
        if (_appManager.Settings == null)
        {
            Log.Fatal("No settings file found, exiting");
            Environment.Exit(-1);
        }

        Log.Information("Beta Enabled: {enabled}", _appManager.Settings.UpdateCheckBeta);

        try
        {
            await _appService.ApplicationStartup();
        }
        catch (Exception ex)
        {
            Log.Error(ex, $"Startup Error: {ex.Message}");
            _appService.LoadingError = $"Loading error: {ex.Message}; see logs for more details";
        }

        // Both conditions must hold, a profile name in settings and a loaded profile whose SimType
        // is not None; otherwise StartupTab keeps its current value.
        if (!string.IsNullOrEmpty(_appManager.Settings.Profile) && _appManager.Profile is { SimType: not SimType.None })
        {
            _appManager.StartupTab = SelectedTab.Dashboard;
        }
    }

    protected void LoadDefaultSplashBanner()
    {
        var imageUri = new Uri("pack://application:,,,/Resources/SplashScreen.png");
        var defaultBitmap = new BitmapImage();
        defaultBitmap.BeginInit();
        defaultBitmap.UriSource = imageUri;
        defaultBitmap.EndInit();

        VaSplashBanner.Source = defaultBitmap;
    }

    public void SetBannerImage()
    {
        if (AppConfig.Instance.Profile == null)
        {
            LoadDefaultSplashBanner();
            return;
        }

        var span = BRILEVIO.Utilities.SentryMetrics.GetSpan(BRILEVIO.Utilities.SentryMetrics.Category.Ui,
            "set-banner-image");
        try
        {
            var file = Configuration.Files.AssetsFilePath(AppConfig.Instance.Profile.Domain, "splash");

            if (!File.Exists(file))
            {
                LoadDefaultSplashBanner();
                return;
            }

            Bitmap orig;
            // The image is copied and the file-backed Bitmap disposed at once, because a GDI+
            // Bitmap loaded from a file keeps that file locked while it lives.
            using (var bitmap = new Bitmap(file))
            {
                orig = new Bitmap(bitmap);
            }

            // The display size comes from ResizeKeepAspect with bounds of 500 by 375, and the copy
            // is disposed once it has been converted to a WPF source.
            var size = Images.ResizeKeepAspect(orig.Size, 500, 375);
            VaSplashBanner.Width = size.Width;
            VaSplashBanner.Height = size.Height;
            VaSplashBanner.Source = Images.CreateBitmapSourceFromGdiBitmap(orig);
            orig.Dispose();
        }
        catch (Exception ex)
        {
            Log.Error("Splash banner error: {error}", ex.Message);
            LoadDefaultSplashBanner();
        }
        finally
        {
            span?.Finish();
        }
    }

    public void SetLogoImage()
    {
        if (AppConfig.Instance.Profile == null)
        {
            return;
        }

        var span = BRILEVIO.Utilities.SentryMetrics.GetSpan(
            BRILEVIO.Utilities.SentryMetrics.Category.Ui,
            "logo-image");
        try
        {
            var file = Configuration.Files.AssetsFilePath(AppConfig.Instance.Profile.Domain, "splash_logo");
            if (!File.Exists(file))
            {
                return;
            }

            Bitmap orig;
            using (var bitmap = new Bitmap(file))
            {
                orig = new Bitmap(bitmap);
            }

            var size = Images.ResizeKeepAspect(orig.Size, 150, 150);
            VaSplashLogo.Width = size.Width;
            VaSplashLogo.Height = size.Height;
            VaSplashLogo.Source = Images.CreateBitmapSourceFromGdiBitmap(orig);
            orig.Dispose();
        }
        catch (Exception ex)
        {
            Log.Error("Splash image error: {error}", ex.Message);
        }
        finally
        {
            span?.Finish();
        }
    }
}
