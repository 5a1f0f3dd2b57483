// Stand-in for the Reinforced.Typings generator, written from the callers in TypescriptGenerator:
// maps .NET types to the TypeScript types the generators write.
using Reinforced.Typings.Attributes;

namespace Reinforced.Typings;

public class TypeResolver
{
    public virtual string ResolveTypeName(Type type)
    {
        type = Nullable.GetUnderlyingType(type) ?? type;
        if (type == typeof(void)) return "void";
        if (type == typeof(string) || type == typeof(char) || type == typeof(Guid)) return "string";
        if (type == typeof(bool)) return "boolean";
        if (type == typeof(DateTime) || type == typeof(DateTimeOffset)) return "Date";
        // Exported types are written under their own name.
        if (type.IsDefined(typeof(TsDeclarationAttributeBase), false)) return type.Name;
        if (type.IsPrimitive || type.IsEnum || type == typeof(decimal)) return "number";
        if (type == typeof(Task)) return "Promise<void>";
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
        {
            return $"Promise<{ResolveTypeName(type.GetGenericArguments()[0])}>";
        }
        if (type.IsArray) return ResolveTypeName(type.GetElementType()!) + "[]";
        var sequence = type.GetInterfaces().Append(type)
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
        return sequence == null ? "any" : ResolveTypeName(sequence.GetGenericArguments()[0]) + "[]";
    }
}
