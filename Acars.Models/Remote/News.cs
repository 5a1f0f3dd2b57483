namespace Acars.Models.Remote;

/// <summary>
/// An airline news item; the body is HTML.
/// </summary>
public class News
{
    public string Subject { get; set; } = "";
    public string Body { get; set; } = "";
}
