using Reinforced.Typings.Attributes;

namespace TypescriptGenerator;

/// <summary>
/// Global namespace type
/// </summary>
public sealed class TsGlobalNamespaceAttribute : TsInterfaceAttribute
{
    /// <summary>
    /// Creates new instance
    /// </summary>
    public TsGlobalNamespaceAttribute()
    {
        // Types marked with this attribute are written by GlobalCodeGenerator and not as a plain
        // interface.
        CodeGeneratorType = typeof(GlobalCodeGenerator);
    }
}
