using Acars.Database.Interfaces;

namespace Acars.Database.Repositories;

public class PirepRepository : IPirepRepository;
