/*
 * Declares the IsAtAirport class, which has no members or behaviour.
 */
namespace Acars.Mediators.Location;

public class IsAtAirport
{
    
}
