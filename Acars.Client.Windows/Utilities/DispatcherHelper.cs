using System.Windows;

namespace BRILEVIO.Utilities;

/// <summary>
/// Runs work on the WPF dispatcher: at once when already on its thread (or when no application runs), otherwise queued.
/// </summary>
public static class DispatcherHelper
{
    public static void RunOnMainThread(Action action)
    {
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher == null || dispatcher.CheckAccess())
        {
            action();
            return;
        }

        dispatcher.BeginInvoke(action);
    }

    public static Task RunOnMainThreadTask(Action action)
    {
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher == null || dispatcher.CheckAccess())
        {
            action();
            return Task.CompletedTask;
        }

        return dispatcher.InvokeAsync(action).Task;
    }
}
