using System.ComponentModel;
using Acars.Configuration;

namespace Acars;

/// <summary>
/// The client's configuration; <see cref="Profile"/> is the active profile, whose airline server and database
/// the API clients and the database context use.
/// </summary>
public class AppConfig : INotifyPropertyChanged
{
    private Profile? _profile;

    public static AppConfig Instance { get; } = new();

    public event PropertyChangedEventHandler? PropertyChanged;

    public Profile? Profile
    {
        get => _profile;
        set
        {
            _profile = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Profile)));
        }
    }
}
