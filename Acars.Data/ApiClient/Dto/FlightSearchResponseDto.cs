using System.Text.Json.Serialization;
using Acars.Models.Client;

namespace Acars.ApiClient.Dto;

/// <summary>
/// One page of a flight search.
/// </summary>
public class FlightSearchResponseDto : DataContainer<List<Flight>>
{
    [JsonPropertyName("meta")]
    public MetaDto? MetaDto { get; set; }
}

public class MetaDto
{
    public int CurrentPage { get; set; }
    public int LastPage { get; set; }

    [JsonIgnore]
    public bool HasPreviousPage => CurrentPage > 1;

    [JsonIgnore]
    public bool HasNextPage => CurrentPage < LastPage;
}
