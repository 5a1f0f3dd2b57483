namespace Acars.Configuration;

/// <summary>
/// What the licence server granted the airline of the active profile; without its grant nothing is premium.
/// </summary>
public class License
{
    public bool Premium { get; set; }
}
