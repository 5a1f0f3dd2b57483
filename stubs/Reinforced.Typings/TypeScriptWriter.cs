// Stand-in for the Reinforced.Typings generator, written from the callers in TypescriptGenerator:
// turns the syntax nodes into TypeScript text.
using System.Text;
using Reinforced.Typings.Ast;

namespace Reinforced.Typings;

public static class TypeScriptWriter
{
    /// <summary>Writes the units of <paramref name="namespace"/> as one TypeScript module.</summary>
    public static string Write(RtNamespace @namespace)
    {
        var text = new StringBuilder();
        foreach (var unit in @namespace.CompilationUnits)
        {
            Write(text, unit, "");
        }
        // "declare global" is allowed in a module only, and a file without exports is no module.
        if (@namespace.CompilationUnits.Count > 0 && !@namespace.CompilationUnits.OfType<RtCompilationUnit>().Any(u => u.Export))
        {
            text.AppendLine("export {};");
        }
        return text.ToString();
    }

    private static void Write(StringBuilder text, RtNode node, string indent)
    {
        switch (node)
        {
            case RtRaw raw:
                text.Append(raw.RawContent);
                break;
            case RtFunction function:
                var modifier = function.AccessModifier is { } access ? access.ToString().ToLowerInvariant() + " " : "";
                var arguments = string.Join(", ", function.Arguments.Select(a => $"{a.Name}: {a.Type}"));
                var body = function.Body == null ? ";" : $" {{{function.Body.RawContent}}}";
                text.AppendLine($"{indent}{modifier}{function.Identifier.IdentifierName}({arguments}): {function.ReturnType}{body}");
                break;
            case RtEnum @enum:
                text.AppendLine($"{(@enum.Export ? "export " : "")}enum {@enum.Name} {{");
                foreach (var value in @enum.Values)
                {
                    text.AppendLine($"  {value.EnumValueName} = {value.EnumValue},");
                }
                text.AppendLine("}");
                break;
            case RtInterface @interface:
                text.AppendLine($"{(@interface.Export ? "export " : "")}interface {@interface.Name} {{");
                foreach (var member in @interface.Members)
                {
                    Write(text, member, indent + "  ");
                }
                text.AppendLine("}");
                break;
        }
    }
}
