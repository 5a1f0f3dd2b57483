using System.ComponentModel;
using Acars.Models.Client;
using Acars.SimClient.Events;
using Acars.StateMachine;
using Microsoft.VisualStudio.Threading;

namespace Acars.Managers;

/// <summary>
/// One flight being flown: its report, the state machine that moves the report through the flight phases, and the
/// StateChanged event the views wait on (Cleared, Deassigned, End, FLIGHT_ENDED).
/// </summary>
public class Session : INotifyPropertyChanged
{
    private Pirep? _pirep;

    public event PropertyChangedEventHandler? PropertyChanged;

    public event AsyncEventHandler<SessionStateChangedEventArgs>? StateChanged;

    public Pirep? Pirep
    {
        get => _pirep;
        set
        {
            _pirep = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Pirep)));
        }
    }

    public IStateMachine StateMachine { get; set; } = null!;

    /// <summary>
    /// Raises StateChanged and waits for every handler.
    /// </summary>
    public Task OnStateChanged(SessionStateChange state) =>
        StateChanged?.InvokeAsync(this, new SessionStateChangedEventArgs { State = state }) ?? Task.CompletedTask;
}
