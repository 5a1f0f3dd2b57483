using System.ComponentModel;
using System.Reflection;

namespace BRILEVIO.Utilities;

public static class EnumHelper<T> where T : struct, Enum
{
    /// <summary>
    /// Every value of the enum under the text shown for it: its [Description], or its name without one.
    /// </summary>
    public static IEnumerable<KeyValuePair<string, T>> GetAllValuesAndDescriptions() =>
        Enum.GetValues<T>().Select(value => new KeyValuePair<string, T>(
            typeof(T).GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description
            ?? value.ToString(), value));
}
