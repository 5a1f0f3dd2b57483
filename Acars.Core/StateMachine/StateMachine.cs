using Acars.Models.Client;
using Acars.Models.Client.Enums;
using Acars.Models.SimClient;
using Serilog;

namespace Acars.StateMachine;

/// <summary>
/// The flight phases of a report, kept in <see cref="Pirep.State"/>: Prefiled, Connecting (while the simulator link is
/// made), Boarding (the simulator answers), Departing (engines running and moving on the ground), EnRoute (airborne),
/// Arrived (on the ground again), Stopped (parked with the engines off, or the pilot stops on the ground),
/// PIREP_ENDED (at once after Stopped: the flight is over, its summary shows until it is filed), Filed; Cancelled
/// from any phase until the report is filed. Resumed (a report carried on, until the first sample) and Paused (while
/// the simulator is paused) return to the phase the report was in.
/// </summary>
public class StateMachine : IStateMachine
{
    private const double MovingKnots = 1;
    private readonly SemaphoreSlim _firing = new(1, 1);
    private Stateless.StateMachine<PirepState, Triggers> _machine = null!;
    private Pirep _pirep = null!;
    private PirepState _phase;

    public Func<PirepState, PirepState, Task>? Transitioned { get; set; }

    public void Start(Pirep pirep)
    {
        _pirep = pirep;
        _phase = IsLink(pirep.State) ? PirepState.Prefiled : pirep.State;
        _machine = new Stateless.StateMachine<PirepState, Triggers>(() => pirep.State, state => pirep.State = state);
        _machine.Configure(PirepState.Initialized).Permit(Triggers.Prefiled, PirepState.Prefiled);
        _machine.Configure(PirepState.Prefiled).Permit(Triggers.Boarding, PirepState.Boarding)
            .Permit(Triggers.Connecting, PirepState.Connecting);
        _machine.Configure(PirepState.Connecting).Permit(Triggers.Boarding, PirepState.Boarding);
        _machine.Configure(PirepState.Boarding).Permit(Triggers.Departing, PirepState.Departing);
        _machine.Configure(PirepState.Departing).Permit(Triggers.TakeOff, PirepState.EnRoute);
        _machine.Configure(PirepState.EnRoute).Permit(Triggers.Landed, PirepState.Arrived);
        var flying = new[] { PirepState.Boarding, PirepState.Departing, PirepState.EnRoute, PirepState.Arrived };
        foreach (var state in flying)
            _machine.Configure(state).Permit(Triggers.Paused, PirepState.Paused);
        foreach (var state in flying.Append(PirepState.Connecting).Append(PirepState.Resumed).Append(PirepState.Paused))
            _machine.Configure(state).PermitIf(Triggers.Stopped, PirepState.Stopped,
                () => pirep.AcarsData?.OnGround == true, "on the ground");
        foreach (var state in flying.Append(PirepState.Prefiled).Append(PirepState.Stopped).Append(PirepState.PIREP_ENDED))
            _machine.Configure(state).Permit(Triggers.Resumed, PirepState.Resumed);
        _machine.Configure(PirepState.Resumed).PermitDynamic(Triggers.Continued, () => _phase);
        _machine.Configure(PirepState.Paused).PermitDynamic(Triggers.Continued, () => _phase);
        _machine.Configure(PirepState.Stopped).Permit(Triggers.Filing, PirepState.PIREP_ENDED);
        _machine.Configure(PirepState.PIREP_ENDED).Permit(Triggers.Filed, PirepState.Filed);
        foreach (var open in new[]
                 {
                     PirepState.Initialized, PirepState.Prefiled, PirepState.Connecting, PirepState.Boarding,
                     PirepState.Departing, PirepState.EnRoute, PirepState.Arrived, PirepState.Resumed,
                     PirepState.Paused, PirepState.Stopped, PirepState.PIREP_ENDED
                 })
            _machine.Configure(open).Permit(Triggers.Cancelled, PirepState.Cancelled);
        _machine.OnTransitionedAsync(t =>
        {
            if (!IsLink(t.Destination))
                _phase = t.Destination;
            return Transitioned?.Invoke(t.Source, t.Destination) ?? Task.CompletedTask;
        });
    }

    /// <summary>
    /// Connecting, Resumed and Paused: states of the simulator link, not phases of the flight.
    /// </summary>
    public static bool IsLink(PirepState state) =>
        state is PirepState.Connecting or PirepState.Resumed or PirepState.Paused;

    public async Task Fire(Triggers trigger)
    {
        await _firing.WaitAsync();
        try
        {
            await FireIfAllowed(trigger);
        }
        finally
        {
            _firing.Release();
        }
    }

    public async Task Update(AcarsDataRequest data)
    {
        await _firing.WaitAsync();
        try
        {
            // One sample may show several phases gone by (a flight resumed in the air).
            while (NextTrigger(data) is { } trigger && await FireIfAllowed(trigger))
            {
            }
        }
        finally
        {
            _firing.Release();
        }
    }

    private Triggers? NextTrigger(AcarsDataRequest data) => _pirep.State switch
    {
        PirepState.Prefiled or PirepState.Connecting => Triggers.Boarding,
        PirepState.Resumed => Triggers.Continued,
        PirepState.Paused => data.Paused ? null : Triggers.Continued,
        PirepState.Boarding or PirepState.Departing or PirepState.EnRoute or PirepState.Arrived when data.Paused =>
            Triggers.Paused,
        PirepState.Boarding when !data.OnGround || (data.EnginesRunning && data.GroundSpeed > MovingKnots) =>
            Triggers.Departing,
        PirepState.Departing when !data.OnGround => Triggers.TakeOff,
        PirepState.EnRoute when data.OnGround => Triggers.Landed,
        PirepState.Arrived when data.OnGround && data.GroundSpeed < MovingKnots && !data.EnginesRunning =>
            Triggers.Stopped,
        _ => null
    };

    private async Task<bool> FireIfAllowed(Triggers trigger)
    {
        if (!_machine.CanFire(trigger))
        {
            Log.Warning("{trigger} is not allowed in {state}", trigger, _pirep.State);
            return false;
        }

        await _machine.FireAsync(trigger);
        if (_pirep.State == PirepState.Stopped)
            await _machine.FireAsync(Triggers.Filing);
        return true;
    }
}
