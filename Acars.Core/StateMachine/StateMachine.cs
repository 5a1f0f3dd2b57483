using Acars.Models.Client;
using Acars.Models.Client.Enums;
using Acars.Models.SimClient;
using Serilog;

namespace Acars.StateMachine;

/// <summary>
/// The flight phases of a report, kept in <see cref="Pirep.State"/>: Prefiled, Boarding (the simulator answers),
/// Departing (engines running and moving on the ground), EnRoute (airborne), Arrived (on the ground again), Stopped
/// (parked with the engines off, or the pilot stops on the ground), PIREP_ENDED while filing, Filed; Cancelled from
/// any phase until the report is filed.
/// </summary>
public class StateMachine : IStateMachine
{
    private const double MovingKnots = 1;
    private readonly SemaphoreSlim _firing = new(1, 1);
    private Stateless.StateMachine<PirepState, Triggers> _machine = null!;
    private Pirep _pirep = null!;

    public Func<PirepState, PirepState, Task>? Transitioned { get; set; }

    public void Start(Pirep pirep)
    {
        _pirep = pirep;
        _machine = new Stateless.StateMachine<PirepState, Triggers>(() => pirep.State, state => pirep.State = state);
        _machine.Configure(PirepState.Initialized).Permit(Triggers.Prefiled, PirepState.Prefiled);
        _machine.Configure(PirepState.Prefiled).Permit(Triggers.Boarding, PirepState.Boarding);
        _machine.Configure(PirepState.Boarding).Permit(Triggers.Departing, PirepState.Departing);
        _machine.Configure(PirepState.Departing).Permit(Triggers.TakeOff, PirepState.EnRoute);
        _machine.Configure(PirepState.EnRoute).Permit(Triggers.Landed, PirepState.Arrived);
        foreach (var flying in new[] { PirepState.Boarding, PirepState.Departing, PirepState.EnRoute, PirepState.Arrived })
            _machine.Configure(flying).PermitIf(Triggers.Stopped, PirepState.Stopped,
                () => pirep.AcarsData?.OnGround == true, "on the ground");
        _machine.Configure(PirepState.Stopped).Permit(Triggers.Filing, PirepState.PIREP_ENDED);
        _machine.Configure(PirepState.PIREP_ENDED).Permit(Triggers.Filed, PirepState.Filed);
        foreach (var open in new[]
                 {
                     PirepState.Initialized, PirepState.Prefiled, PirepState.Boarding, PirepState.Departing,
                     PirepState.EnRoute, PirepState.Arrived, PirepState.Stopped, PirepState.PIREP_ENDED
                 })
            _machine.Configure(open).Permit(Triggers.Cancelled, PirepState.Cancelled);
        _machine.OnTransitionedAsync(t => Transitioned?.Invoke(t.Source, t.Destination) ?? Task.CompletedTask);
    }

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
        PirepState.Prefiled => Triggers.Boarding,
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
        return true;
    }
}
