using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using Acars.Configuration;
using Acars.Models;
using Acars.Models.Remote;
using License = Acars.Configuration.License;

namespace Acars;

/// <summary>
/// The client's configuration: the settings and the profiles, kept as JSON files in the data folder; the active
/// profile, whose airline server and database the API clients and the database context use; the airline's
/// configuration and licence of that profile; and the values of appsettings.json.
/// </summary>
public class AppConfig : INotifyPropertyChanged
{
    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = true,
        Converters = { new JsonStringEnumConverter() }
    };

    private Profile? _profile;
    private Settings? _settings;
    private AirlineConfig? _airlineConfig;
    private License? _license;
    private AppValues? _values;

    public static AppConfig Instance { get; } = new();

    public event PropertyChangedEventHandler? PropertyChanged;

    public Profile? Profile
    {
        get => _profile;
        set => Set(ref _profile, value);
    }

    public Settings? Settings
    {
        get => _settings;
        set => Set(ref _settings, value);
    }

    /// <summary>
    /// The airline's configuration for the client, from the active profile's airline server.
    /// </summary>
    public AirlineConfig? AirlineConfig
    {
        get => _airlineConfig;
        set => Set(ref _airlineConfig, value);
    }

    public License? License
    {
        get => _license;
        set => Set(ref _license, value);
    }

    /// <summary>
    /// The "Values" section of the appsettings.json in the installation folder, read on first use.
    /// </summary>
    public AppValues Values => _values ??= AppValues.Load(Files.RootPath / "appsettings.json");

    /// <summary>
    /// Loads the settings, creating the default ones on a first start, and the profile they name as the active one.
    /// </summary>
    public async Task Init()
    {
        var settings = await ReadJson<Settings>(Files.SettingsFilePath);
        if (settings == null)
            await SaveSettings(settings = new Settings());
        else
            Settings = settings;

        Profile = string.IsNullOrEmpty(settings.Profile)
            ? null
            : await ReadJson<Profile>(Files.ProfileFilePath(settings.Profile));
    }

    public async Task SaveSettings(Settings settings)
    {
        Settings = settings;
        await WriteJson(Files.SettingsFilePath, settings);
    }

    /// <summary>
    /// Saves the profile into its folder. A new profile is named after the host of its URL (its folder), which is also its id.
    /// With <paramref name="active"/> it becomes the active profile, the one the settings name.
    /// </summary>
    public async Task SaveProfile(Profile profile, bool active)
    {
        if (string.IsNullOrEmpty(profile.Domain))
            profile.Domain = new Uri(profile.Url).Host;
        if (string.IsNullOrEmpty(profile.Id))
            profile.Id = profile.Domain;
        if (string.IsNullOrEmpty(profile.Name))
            profile.Name = profile.Domain;

        await WriteJson(Files.ProfileFilePath(profile.Domain), profile);
        if (!active)
            return;

        Profile = profile;
        if (Settings != null)
            Settings.Profile = profile.Id;
    }

    /// <summary>
    /// The object in the JSON file, or null when there is no file.
    /// </summary>
    public static async Task<T?> ReadJson<T>(string path)
    {
        if (!File.Exists(path))
            return default;
        await using var stream = File.OpenRead(path);
        return await JsonSerializer.DeserializeAsync<T>(stream, JsonOptions);
    }

    private static async Task WriteJson<T>(string path, T value)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        await using var stream = File.Create(path);
        await JsonSerializer.SerializeAsync(stream, value, JsonOptions);
    }

    private void Set<T>(ref T field, T value, [CallerMemberName] string name = "")
    {
        field = value;
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
}
