namespace Acars.Models.Client.Enums;

/// <summary>
/// What the main action button does now.
/// </summary>
public enum ActionButton
{
    None,
    New,
    Connect,
    FlightLoad,
    Cancel,
    Stop,
    File
}

public static class ActionButtonExtensions
{
    public static string ToStringFast(this ActionButton button) => button.ToString();
}
