// Stand-in for the Reinforced.Typings generator, written from the callers in TypescriptGenerator:
// the default generators, which build the syntax nodes from reflection.
using System.Globalization;
using System.Reflection;
using Reinforced.Typings.Ast;
using Reinforced.Typings.Attributes;

namespace Reinforced.Typings.Generators;

public abstract class TsCodeGeneratorBase<T, TNode> where TNode : RtNode, new()
{
    public ExportContext Context { get; set; }

    /// <summary>Fills <paramref name="result"/> from <paramref name="element"/>; null writes nothing.</summary>
    public abstract TNode GenerateNode(T element, TNode result, TypeResolver resolver);
}

public class MethodCodeGenerator : TsCodeGeneratorBase<MethodInfo, RtFunction>
{
    public override RtFunction GenerateNode(MethodInfo element, RtFunction result, TypeResolver resolver)
    {
        result.Identifier = new RtIdentifier(element.Name);
        foreach (var parameter in element.GetParameters())
        {
            result.Arguments.Add(new RtArgument(parameter.Name, resolver.ResolveTypeName(parameter.ParameterType)));
        }
        result.ReturnType = resolver.ResolveTypeName(element.ReturnType);
        // Interface members take no modifier in TypeScript.
        result.AccessModifier = element.DeclaringType!.IsInterface ? null
            : element.IsPublic ? AccessModifier.Public
            : element.IsFamily ? AccessModifier.Protected : AccessModifier.Private;
        return result;
    }
}

public class InterfaceCodeGenerator : TsCodeGeneratorBase<Type, RtInterface>
{
    public override RtInterface GenerateNode(Type element, RtInterface result, TypeResolver resolver)
    {
        result.Name = element.Name;
        // Only methods become members in this stub; Reinforced.Typings also writes an exported
        // interface's properties, which are skipped here.
        foreach (var method in element.GetMethods().Where(m => !m.IsSpecialName))
        {
            // [TsFunction(CodeGeneratorType = ...)] names the generator of one method.
            var generator = (TsCodeGeneratorBase<MethodInfo, RtFunction>)Activator.CreateInstance(
                method.GetCustomAttribute<TsFunctionAttribute>()?.CodeGeneratorType ?? typeof(MethodCodeGenerator))!;
            generator.Context = Context;
            result.Members.Add(generator.GenerateNode(method, new RtFunction(), resolver));
        }
        return result;
    }
}

public class EnumGenerator : TsCodeGeneratorBase<Type, RtEnum>
{
    public override RtEnum GenerateNode(Type element, RtEnum result, TypeResolver resolver)
    {
        result.Name = element.Name;
        foreach (var field in element.GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            result.Values.Add(new RtEnumValue
            {
                EnumValueName = field.Name,
                EnumValue = Convert.ToString(field.GetRawConstantValue(), CultureInfo.InvariantCulture)
            });
        }
        return result;
    }
}
