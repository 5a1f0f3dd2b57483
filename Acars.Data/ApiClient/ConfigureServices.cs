using System.Text.Json;
using System.Text.Json.Serialization;
using Acars.ApiClient.Clients;
using Acars.ApiClient.Clients.Handlers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Refit;

namespace Acars.ApiClient;

public static class ConfigureServices
{
    /// <summary>
    /// The airline server's JSON: snake_case names, ids that may come as numbers or strings.
    /// </summary>
    public static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web)
    {
        PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower,
        Converters = { new NumberOrStringConverter() }
    };

    /// <summary>
    /// Registers the clients of the airline server; they follow the active profile.
    /// </summary>
    public static IServiceCollection AddApiClients(this IServiceCollection services, HostBuilderContext ctx) =>
        services.AddSingleton(_ => RestService.For<IPhpvmsClient>(
            new HttpClient(new PhpvmsRequestHandler()) { BaseAddress = new Uri("http://airline.invalid") },
            new RefitSettings(new SystemTextJsonContentSerializer(JsonOptions))));

    private sealed class NumberOrStringConverter : JsonConverter<string>
    {
        public override string? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            reader.TokenType == JsonTokenType.Number
                ? System.Text.Encoding.UTF8.GetString(reader.ValueSpan)
                : reader.GetString();

        public override void Write(Utf8JsonWriter writer, string value, JsonSerializerOptions options) =>
            writer.WriteStringValue(value);
    }
}
