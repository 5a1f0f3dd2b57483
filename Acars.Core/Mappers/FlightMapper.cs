using Riok.Mapperly.Abstractions;

namespace Acars.Models.Client.Mappers;

/// <summary>
/// Registered by the client for its flight mappings; no caller maps through it yet.
/// </summary>
[Mapper]
public partial class FlightMapper;
