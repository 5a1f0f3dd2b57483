namespace Acars.Services.Interfaces;

public interface IAudioService
{
    /// <summary>
    /// Copies the sounds shipped with the program to the data folder, where the user may replace them.
    /// </summary>
    void CopyResources();

    void PlayAppNotification(Acars.Services.AudioService.AudioType type);
}
