// Stand-in for the Reinforced.Typings generator, written from the callers in TypescriptGenerator:
// the attributes that mark the types Exporter writes and the methods that name their own generator.
namespace Reinforced.Typings.Attributes;

public abstract class TsAttributeBase : Attribute
{
    /// <summary>The generator that writes the marked element; null takes the default one.</summary>
    public virtual Type CodeGeneratorType { get; set; }
}

public abstract class TsDeclarationAttributeBase : TsAttributeBase
{
    public virtual string Namespace { get; set; }
}

[AttributeUsage(AttributeTargets.Enum)]
public class TsEnumAttribute : TsDeclarationAttributeBase
{
}

[AttributeUsage(AttributeTargets.Interface)]
public class TsInterfaceAttribute : TsDeclarationAttributeBase
{
}

/// <summary>Marks a method of an exported type; its CodeGeneratorType writes that method.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class TsFunctionAttribute : TsAttributeBase
{
}
