// Stand-in for the NetEscapades.EnumGenerators package (not served here): only its marker attribute.
// No source generator runs; the ToStringFast extension methods the code calls are written by hand in the projects that call them.
namespace NetEscapades.EnumGenerators;

/// <summary>
/// Marks an enum for the generator of fast extension methods.
/// </summary>
[AttributeUsage(AttributeTargets.Enum)]
public sealed class EnumExtensionsAttribute : Attribute
{
}
