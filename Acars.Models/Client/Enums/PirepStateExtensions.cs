/*
 * Gives each report state's name as text, through ToString.
 */
namespace Acars.Models.Client.Enums;

public static class PirepStateExtensions
{
    public static string ToStringFast(this PirepState state) => state.ToString();
}
