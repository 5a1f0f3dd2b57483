namespace Acars.Database.Interfaces;

/// <summary>
/// The local store of reports; the client registers it, and the reports are read and written through
/// <see cref="Context.MainDbContext"/>.
/// </summary>
public interface IPirepRepository;
