namespace Acars.Configuration;

/// <summary>
/// The flight a link asks the client to load: a link such as scheme://bid/{id} or scheme://flight/{id}, given on
/// the command line (with or without the program's path first) or forwarded by a second instance.
/// </summary>
public class AppArgs
{
    public string? BidId { get; private set; }
    public string? FlightId { get; private set; }

    public bool IsFilled => !string.IsNullOrEmpty(BidId) || !string.IsNullOrEmpty(FlightId);

    public static AppArgs ParseUriArgs(string[] args)
    {
        var result = new AppArgs();
        foreach (var arg in args)
        {
            if (!Uri.TryCreate(arg, UriKind.Absolute, out var uri) || uri.IsFile)
                continue;

            var id = Uri.UnescapeDataString(uri.AbsolutePath.Trim('/'));
            if (id.Length == 0)
                continue;

            switch (uri.Host.ToLowerInvariant())
            {
                case "bid" or "bids":
                    result.BidId = id;
                    break;
                case "flight" or "flights":
                    result.FlightId = id;
                    break;
            }
        }

        return result;
    }
}
