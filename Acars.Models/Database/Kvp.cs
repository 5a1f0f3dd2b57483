using System.ComponentModel;

namespace Acars.Models.Database;

/// <summary>
/// A named value shown in a grid; the value notifies when it changes.
/// </summary>
public class Kvp(string name, string value) : INotifyPropertyChanged
{
    private string _value = value;

    public event PropertyChangedEventHandler? PropertyChanged;

    public string Name { get; } = name;

    public string Value
    {
        get => _value;
        set
        {
            if (_value == value) return;
            _value = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
        }
    }
}
