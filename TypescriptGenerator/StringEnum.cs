using System;
using System.ComponentModel;
using System.Linq;
using Reinforced.Typings;
using Reinforced.Typings.Ast;
using Reinforced.Typings.Attributes;
using Reinforced.Typings.Generators;

namespace TypescriptGenerator;

/// <summary>
/// Apply this attribute to your enums to set the string value to that of the <see cref="DescriptionAttribute"/>
/// </summary>
[AttributeUsage(AttributeTargets.Enum)]
public sealed class TsStringEnumAttribute : TsEnumAttribute
{
    /// <summary>
    /// Directs <see cref="ReinforcedTypings"/> to use built-in <see cref="CodeGenerator"/> extensions for strings
    /// </summary>
    public TsStringEnumAttribute()
    {
        CodeGeneratorType = typeof(StringEnumGenerator);
    }
}

/// <summary>
/// Code generator that gives your enums string values
/// </summary>
public class StringEnumGenerator : EnumGenerator
{
    /// <inheritdoc />
    public override RtEnum GenerateNode(Type element, RtEnum result, TypeResolver resolver)
    {
        result.Export = true;
        
        var res = base.GenerateNode(element, result, resolver);
        foreach (var value in res.Values)
        {
            // When a value has no name or no matching field, it keeps the value the base generator
            // gave it.
            var field = value.EnumValueName == null ? null : element.GetField(value.EnumValueName);
            // DescriptionAttribute cannot be applied more than once, so SingleOrDefault finds at
            // most one.
            var attribute = field?.GetCustomAttributes(false).OfType<DescriptionAttribute>().SingleOrDefault();
            if (attribute != null)
            {
                var desc = attribute.Description;
                // A member marked [Description("red")] gets "red" as its value in TypeScript.
                value.EnumValue = $"\"{desc}\"";
            }
        }

        return res;
    }
}
