/*
 * Configures one Jot tracker, backed by a JSON file at the state path, that saves window placement
 * and the live map's FollowFlight flag. The static constructor applies this configuration before
 * Tracker is first used through this class.
 */
using Jot;
using Jot.Storage;
using System.Windows;
using System.Windows.Forms;
using Acars.Client.Windows.ViewModels.Controls;
using Acars.Client.Windows.Views;
using Acars.Configuration;

namespace Acars.Client.Windows;

public static class WindowStatePersistence
{
    public static readonly Tracker Tracker = new (new JsonFileStore(Files.StatePath));

    static WindowStatePersistence()
    {
        Configure();
    }

    private static void Configure()
    {
        // These rules apply to every Window. The screen-size key keeps separate saved placement
        // for each monitor layout.
        Tracker.Configure<Window>()
            .Id(_ => "win", SystemInformation.VirtualScreen.Size, false)
            .Properties(w => new {w.Top, w.Width, w.Height, w.Left, w.WindowState})
            .PersistOn("Closing")
            .StopTrackingOn("Closing");
        
        Tracker.Configure<MainWindow>()
            .Id(_ => "mw");
        
        Tracker.Configure<DataWindow>()
            .Id(_ => "dw");
        
        // FollowFlight is saved on every PropertyChanged rather than on close.
        Tracker.Configure<LiveMapViewModel>()
            .Id(_ => "map", null, false)
            .Property(p => p.FollowFlight, false)
            .PersistOn("PropertyChanged");
    }
}
