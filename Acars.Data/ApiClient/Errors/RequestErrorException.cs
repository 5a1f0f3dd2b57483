using Flurl.Http;

namespace Acars.ApiClient.Errors;

/// <summary>
/// A failed request to the airline server: its method, URL, status and, if asked for, the answer's body.
/// </summary>
public class RequestErrorException(string message, Exception inner) : Exception(message, inner)
{
    public static async Task<RequestErrorException> Create(FlurlHttpException ex, bool includeBody)
    {
        var body = includeBody ? await ex.GetResponseStringAsync() : null;
        var message = $"{ex.Call.HttpRequestMessage.Method} {ex.Call.Request.Url} -> {ex.StatusCode?.ToString() ?? "no response"}"
                      + (string.IsNullOrEmpty(body) ? "" : $": {body}");
        return new RequestErrorException(message, ex);
    }

    public override string ToString() => Message;
}
