using Acars.ApiClient.Dto;
using Riok.Mapperly.Abstractions;

namespace Acars.Models.Client.Mappers;

/// <summary>
/// What the airline server is sent of a report when it is prefiled and when it is filed.
/// </summary>
[Mapper(RequiredMappingStrategy = RequiredMappingStrategy.Target)]
public partial class PirepMapper
{
    /// <summary>
    /// The airline's and flight's ids, the aircraft, the airports, route and fares.
    /// </summary>
    public partial PrefileDto ToPrefile(Pirep pirep);

    [MapProperty(nameof(Pirep.ActualDistance), nameof(FileDto.Distance))]
    [MapProperty(nameof(Pirep.ElapsedTime), nameof(FileDto.FlightTime), Use = nameof(Minutes))]
    public partial FileDto ToFile(Pirep pirep);

    private static int Minutes(TimeSpan time) => (int)time.TotalMinutes;
}
