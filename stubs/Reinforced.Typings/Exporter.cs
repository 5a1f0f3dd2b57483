// Stand-in for the Reinforced.Typings generator, written from the callers in TypescriptGenerator:
// finds the marked types of an assembly and runs their generators into one namespace.
using System.Reflection;
using Reinforced.Typings.Ast;
using Reinforced.Typings.Attributes;
using Reinforced.Typings.Generators;

namespace Reinforced.Typings;

public enum AccessModifier
{
    Private,
    Protected,
    Public
}

public class Location
{
    /// <summary>The namespace being built; generators may add units to it themselves.</summary>
    public RtNamespace CurrentNamespace { get; set; }
}

public class ExportContext
{
    public Location Location { get; } = new();
}

public static class Exporter
{
    /// <summary>Writes every type of <paramref name="assembly"/> marked with a Ts attribute as TypeScript.</summary>
    public static string Export(Assembly assembly)
    {
        var context = new ExportContext();
        var resolver = new TypeResolver();
        var @namespace = new RtNamespace();
        foreach (var type in assembly.GetTypes())
        {
            context.Location.CurrentNamespace = @namespace;
            if (type.GetCustomAttribute<TsEnumAttribute>() is { } enumAttribute)
            {
                Run<RtEnum>(type, enumAttribute.CodeGeneratorType ?? typeof(EnumGenerator), context, resolver);
            }
            else if (type.GetCustomAttribute<TsInterfaceAttribute>() is { } interfaceAttribute)
            {
                Run<RtInterface>(type, interfaceAttribute.CodeGeneratorType ?? typeof(InterfaceCodeGenerator), context, resolver);
            }
        }
        return TypeScriptWriter.Write(@namespace);
    }

    private static void Run<TNode>(Type type, Type generatorType, ExportContext context, TypeResolver resolver)
        where TNode : RtNode, new()
    {
        var generator = (TsCodeGeneratorBase<Type, TNode>)Activator.CreateInstance(generatorType)!;
        generator.Context = context;
        var node = generator.GenerateNode(type, new TNode(), resolver);
        if (node != null)
        {
            context.Location.CurrentNamespace.CompilationUnits.Add(node);
        }
    }
}
