using Acars.Models.Events;
using Microsoft.VisualStudio.Threading;

namespace Acars.Managers.Interfaces;

/// <summary>
/// The link to the flight simulator: once started it reads the aircraft's state and raises TelemetryEvent with
/// each sample.
/// </summary>
public interface ISimManager
{
    event AsyncEventHandler<TelemetryEventArgs>? TelemetryEvent;

    /// <summary>
    /// Connects to the simulator and starts reading; throws when no simulator answers.
    /// </summary>
    void Start();

    void Stop();

    /// <summary>
    /// The simulator signalled that new data is ready: reads a sample at once.
    /// </summary>
    void ReceiveSimConnectMessage();
}
