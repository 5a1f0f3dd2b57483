using Acars.ApiClient.Dto;
using Acars.Models.Client;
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

    [Get("/api/user")]
    Task<IApiResponse<DataContainer<User>>> GetUser();

    /// <summary>
    /// The subfleets the user may fly, with their aircraft and fares.
    /// </summary>
    [Get("/api/user/fleet")]
    Task<IApiResponse<DataContainer<List<Subfleet>>>> GetUserFleet();

    [Get("/api/airlines")]
    Task<IApiResponse<DataContainer<List<Airline>>>> GetAirlines();

    /// <summary>
    /// The airline's news, newest first.
    /// </summary>
    [Get("/api/news")]
    Task<IApiResponse<DataContainer<List<News>>>> GetNews();

    [Get("/api/airports/{icao}")]
    Task<IApiResponse<DataContainer<AirportDto>>> GetAirport(string icao);

    /// <summary>
    /// One of the airline's images for the client (splash, splash_logo, dashboard_banner, dashboard_banner_dark).
    /// </summary>
    [Get("/api/acars/images/{name}")]
    Task<HttpResponseMessage> GetImage(string name);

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

    [Post("/api/pireps/prefile")]
    Task<IApiResponse<DataContainer<RemotePirep>>> PrefilePirep([Body] PrefileDto prefile);

    [Post("/api/pireps/{pirepId}/file")]
    Task<IApiResponse<DataContainer<RemotePirep>>> FilePirep(string pirepId, [Body] FileDto file);

    [Delete("/api/pireps/{pirepId}/cancel")]
    Task<IApiResponse> CancelPirep(string pirepId);

    [Get("/api/pireps/{pirepId}")]
    Task<IApiResponse<DataContainer<RemotePirep>>> GetPirep(string pirepId);
}
