using Acars.ApiClient.Clients;
using MediatR;

namespace Acars.Mediators.Api;

public sealed partial class SavePirepHandler : IRequestHandler<SendPirepUpdate>
{
    private readonly IPhpvmsClient apiClient;

    public SavePirepHandler(IPhpvmsClient apiClient)
    {
        this.apiClient = apiClient;
    }
}
