using System.Xml.Linq;

namespace Acars.Services.Interfaces;

public interface ISimBriefService
{
    /// <summary>
    /// The flight plan (OFP XML) SimBrief holds under the id.
    /// </summary>
    Task<XDocument> GetFlightPlan(string simBriefId);

    /// <summary>
    /// The latest flight plan (OFP XML) of the SimBrief user.
    /// </summary>
    Task<XDocument> GetLatestFlightPlan(string username);
}
