using Acars.ApiClient.Dto;
using Acars.Models.Remote;
using Refit;

namespace Acars.ApiClient.Clients;

/// <summary>
/// The airline server's API (phpVMS routes); every call carries the x-api-key header.
/// </summary>
public interface IPhpvmsClient
{
    [Get("/api/acars/config")]
    Task<IApiResponse<DataContainer<AirlineConfig>>> GetAirlineConfig();

    [Get("/api/flights/search")]
    Task<IApiResponse<FlightSearchResponseDto>> GetFlights([Query] FlightQueryDto query);

    [Get("/api/user/bids")]
    Task<IApiResponse<UserBidsDto>> GetUserBids([Query] FlightQueryDto query);

    [Get("/api/user/bids/{bidId}")]
    Task<IApiResponse<DataContainer<UserBid>>> GetBid(string bidId);

    [Post("/api/pireps/{pirepId}/update")]
    Task<IApiResponse> UpdatePirep(string pirepId, [Body] PirepUpdateDto update);

    [Post("/api/pireps/{pirepId}/acars/position")]
    Task<IApiResponse> SendPositions(string pirepId, [Body] PositionsDto positions);
}
