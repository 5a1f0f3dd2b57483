using Acars.Models.Client;
using Acars.Models.Client.Enums;
using Acars.Models.SimClient;

namespace Acars.StateMachine;

/// <summary>
/// Moves a session's report through the flight phases.
/// </summary>
public interface IStateMachine
{
    /// <summary>
    /// Called after each change of phase, with the phases before and after.
    /// </summary>
    Func<PirepState, PirepState, Task>? Transitioned { get; set; }

    /// <summary>
    /// Follows the report from the phase it is in.
    /// </summary>
    void Start(Pirep pirep);

    /// <summary>
    /// Fires the trigger; a trigger the current phase does not allow leaves the state as it is.
    /// </summary>
    Task Fire(Triggers trigger);

    /// <summary>
    /// Moves the report on as far as the sample from the simulator shows the flight has gone.
    /// </summary>
    Task Update(AcarsDataRequest data);
}
