/*
 * Shows a banner image from the active profile's assets folder, using the dark variant when the
 * application theme is dark. While the control is active, each non-null Profile value and each
 * BannerLoaded event calls SetBannerImage. That method clears the image when the file is missing.
 * Otherwise it loads the file on the main thread, sizes the image with Images.ResizeKeepAspect
 * against 300 and 64, and converts it into the image's source.
 */
using System;
using System.IO;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Acars.Client.Windows.ViewModels.Controls;
using Acars.Client.Windows.Views.Components;
using Acars.Events;
using Acars.Utils;
using MessagePipe;
using Nuke.Common.IO;
using ReactiveUI;
using Serilog;
using Image = System.Drawing.Image;
using Bitmap = System.Drawing.Bitmap;
using BRILEVIO.Utilities;
using Wpf.Ui.Appearance;
using Size = System.Drawing.Size;

namespace Acars.Client.Windows.Views.Controls;

public sealed partial class Dashboard : UserControl, IActivatableViewModel
{
    public ViewModelActivator Activator { get; } = new();
    
    /// <summary>
    /// Source of BannerLoaded events, subscribed to only while the control is active.
    /// </summary>
    private readonly ISubscriber<BannerLoaded> _evBannerLoaded;
    
    public Dashboard(DashboardViewModel viewModel, ISubscriber<BannerLoaded> evBannerLoaded)
    {
        DataContext = viewModel;
        _evBannerLoaded = evBannerLoaded;
        InitializeComponent();
        // Listeners exist only between activation and deactivation; the CompositeDisposable passed
        // in removes them.
        this.WhenActivated(RegisterListeners);
    }
    
    private void RegisterListeners(CompositeDisposable disposable)
    {
        // WhenAnyValue also emits the current Profile at subscription, so a profile already loaded
        // sets the banner on activation.
        AppConfig.Instance
            .WhenAnyValue(x => x.Profile)
            .WhereNotNull()
            .Do(_ => SetBannerImage())
            .Subscribe()
            .DisposeWith(disposable);

        _evBannerLoaded.Subscribe(_ => SetBannerImage()).DisposeWith(disposable);
    }

    /// <summary>
    /// Sets the banner image from local path from the configured profile
    /// </summary>
    private void SetBannerImage()
    {
        if (AppConfig.Instance.Profile is null)
        {
            Log.Error("Banner Image: No profile loaded");
            return;
        }
        
        var logoName = "dashboard_banner";
        if (ThemeManagerProxy.Current.ApplicationTheme is ApplicationTheme.Dark)
            logoName = "dashboard_banner_dark";
        
        // Example: in the dark theme the file looked for is AssetsPath/dashboard_banner_dark, with
        // no extension added.
        AbsolutePath logoPath = AppConfig.Instance.Profile.AssetsPath / $"{logoName}";
        if (string.IsNullOrEmpty(logoPath) || !File.Exists(logoPath))
        {
            DispatcherHelper.RunOnMainThread(() =>
            {
                // Clearing the source removes any banner left over from an earlier profile or
                // theme.
                BannerImage.Source = null;
            });
            
            return;
        }

        try
        {
            DispatcherHelper.RunOnMainThread(() =>
            {
                Bitmap image;
                try
                {
                    // The file-backed bitmap is copied and disposed at once, so only the in-memory
                    // copy is used afterwards.
                    using var tmpImg = new Bitmap((string)logoPath);
                    image = new Bitmap(tmpImg);
                }
                catch (Exception ex)
                {
                    Log.Warning("Banner Image: Invalid image format? {name}, {err}", logoName, ex.Message);
                    // If the file cannot be loaded, the banner already shown stays as it was.
                    return;
                }
                
                var size = Images.ResizeKeepAspect(image.Size, 300, 64, false);
                BannerImage.Source = Images.CreateBitmapSourceFromGdiBitmap(image);
                BannerImage.Width = size.Width;
                BannerImage.Height = size.Height;
                // The copy is disposed only after CreateBitmapSourceFromGdiBitmap has been called
                // on it.
                image.Dispose();
            });
        }
        catch (Exception e)
        {
            Log.Error("Banner image error: " + e.Message);
        }
    }
}
