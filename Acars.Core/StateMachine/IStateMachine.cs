using Acars.Models.Client.Enums;

namespace Acars.StateMachine;

/// <summary>
/// Moves a session's report through the flight phases.
/// </summary>
public interface IStateMachine
{
    /// <summary>
    /// Fires the trigger; a trigger the current phase does not allow leaves the state as it is.
    /// </summary>
    Task Fire(Triggers trigger);
}
