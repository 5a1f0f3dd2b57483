using Acars.Models.Client;

namespace Acars.Services.Interfaces;

public interface IFlightService
{
    /// <summary>
    /// The plan of an MSFS/FSX .pln, an X-Plane .fms or a SimBrief OFP .xml file; null when the file is not one.
    /// </summary>
    Task<FlightPlan?> LoadFlightPlanFromFile(string path);

    /// <summary>
    /// The SimBrief plan of a flight, with its briefing; null when SimBrief's answer is not a plan.
    /// </summary>
    Task<FlightPlan?> LoadFromSimbrief(SimBrief simBrief);
}
