namespace BRILEVIO.Utilities;

/// <summary>
/// The client's DispatcherHelper without WPF: with no application running it runs the work at once, as the client's does.
/// </summary>
public static class DispatcherHelper
{
    public static void RunOnMainThread(Action action) => action();
}
