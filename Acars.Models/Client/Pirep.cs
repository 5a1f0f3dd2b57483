using System.ComponentModel;
using Acars.Models.Client.Enums;

namespace Acars.Models.Client;

/// <summary>
/// A flight report: stored in the local database while it is flown and sent to the airline server, where it is
/// known by <see cref="RemoteId"/>.
/// </summary>
public partial class Pirep : INotifyPropertyChanged
{
    private PirepState _state;

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// Local database key; 0 or int.MinValue while the report is not stored yet.
    /// </summary>
    public int Id { get; set; }

    public string RemoteId { get; set; } = "";

    public PirepState State
    {
        get => _state;
        set
        {
            if (_state == value) return;
            _state = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(State)));
        }
    }

    public string DepartureIcao { get; set; } = "";
    public string ArrivalIcao { get; set; } = "";
    public DateTime CreatedOn { get; set; }
    public DateTime? ModifiedOn { get; set; }

    /// <summary>
    /// The distance flown so far, in nautical miles.
    /// </summary>
    public double ActualDistance { get; set; }

    public TimeSpan ElapsedTime { get; set; }

    /// <summary>
    /// The order number of the last telemetry point taken.
    /// </summary>
    public int TelemetryCounter { get; set; }

    public List<AcarsTelemetryPoint> Acars { get; set; } = [];

    /// <summary>
    /// Advances the telemetry counter and returns the order number of the next point.
    /// </summary>
    public int IncrementTelemetryCounter() => ++TelemetryCounter;
}
