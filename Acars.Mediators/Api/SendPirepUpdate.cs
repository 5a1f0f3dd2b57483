/*
 * MediatR request with no response value, carrying one Pirep.
 */
using Acars.Models.Client;
using MediatR;

namespace Acars.Mediators.Api;

public record SendPirepUpdate(Pirep pirep) : IRequest;
