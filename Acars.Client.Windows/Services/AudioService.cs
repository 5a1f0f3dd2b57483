using System.Media;
using Acars.Configuration;
using Acars.Services.Interfaces;
using Serilog;

namespace Acars.Services;

public class AudioService : IAudioService
{
    public enum AudioType
    {
        Notification,
        NotificationIn
    }

    private static bool? _audioEnabled;

    /// <summary>
    /// Sound on or off; until the Settings screen sets it, the saved setting decides.
    /// </summary>
    public static bool AudioEnabled
    {
        get => _audioEnabled ?? AppConfig.Instance.Settings?.AudioNotifications ?? true;
        set => _audioEnabled = value;
    }

    private static string ShippedSounds => Path.Combine(AppContext.BaseDirectory, "Resources", "Sounds");
    private static string SoundsPath => Files.DataPath / "sounds";

    public void CopyResources()
    {
        try
        {
            if (Directory.Exists(ShippedSounds))
                Files.CopyDirectory(ShippedSounds, SoundsPath, false);
        }
        catch (Exception e)
        {
            Log.Error("Error copying sounds: {error}", e.Message);
        }
    }

    public void PlayAppNotification(AudioType type)
    {
        if (!AudioEnabled)
            return;

        var file = Path.Combine(SoundsPath, type == AudioType.NotificationIn ? "notification_in.wav" : "notification.wav");
        if (!File.Exists(file))
            file = Path.Combine(ShippedSounds, Path.GetFileName(file));

        try
        {
            new SoundPlayer(file).Play();
        }
        catch (Exception e)
        {
            Log.Error("Error playing {file}: {error}", file, e.Message);
        }
    }
}
