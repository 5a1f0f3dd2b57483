using Microsoft.Extensions.Logging;
using Velopack;
using Velopack.Locators;
using Velopack.Logging;

namespace Acars.Domain.Updater;

/// <summary>
/// Velopack's locator for this platform, with Velopack's own log written to the app's logger.
/// </summary>
public class CustomVelopackLocator : IVelopackLocator
{
    private readonly IVelopackLocator _locator;

    public CustomVelopackLocator(ILogger logger)
    {
        var log = new LoggerAdapter(logger);
        _locator = VelopackLocator.CreateDefaultForPlatform(new DefaultProcessImpl(log), log);
    }

    public string? AppId => _locator.AppId;
    public string? RootAppDir => _locator.RootAppDir;
    public string? PackagesDir => _locator.PackagesDir;
    public string? AppContentDir => _locator.AppContentDir;
    public string? AppTempDir => _locator.AppTempDir;
    public string? UpdateExePath => _locator.UpdateExePath;
    public SemanticVersion? CurrentlyInstalledVersion => _locator.CurrentlyInstalledVersion;
    public string? ThisExeRelativePath => _locator.ThisExeRelativePath;
    public string? Channel => _locator.Channel;
    public string? AppUserModelId => _locator.AppUserModelId;
    public IVelopackLogger Log => _locator.Log;
    public bool IsPortable => _locator.IsPortable;
    public IProcessImpl Process => _locator.Process;

    public void AddLogger(IVelopackLogger logger) => _locator.AddLogger(logger);
    public List<VelopackAsset> GetLocalPackages() => _locator.GetLocalPackages();
    public VelopackAsset? GetLatestLocalFullPackage() => _locator.GetLatestLocalFullPackage();
    public Guid? GetOrCreateStagedUserId() => _locator.GetOrCreateStagedUserId();

    private sealed class LoggerAdapter(ILogger logger) : IVelopackLogger
    {
        public void Log(VelopackLogLevel logLevel, string? message, Exception? exception) =>
            logger.Log((LogLevel)logLevel, exception, "{message}", message);
    }
}
