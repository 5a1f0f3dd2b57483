/*
 * Reuses the base method generator's output and only rewrites the function node's name before
 * returning it.
 */
using System.Reflection;
using Reinforced.Typings;
using Reinforced.Typings.Ast;
using Reinforced.Typings.Generators;

namespace TypescriptGenerator;

public class FunctionMethodGenerator : MethodCodeGenerator
{
    public override RtFunction GenerateNode(MethodInfo element, RtFunction result, TypeResolver resolver)
    {
        var func = base.GenerateNode(element, result, resolver);
        
        // A method named foo is printed as function foo.
        func.Identifier = new RtIdentifier($"function {func.Identifier.IdentifierName}");
        
        return func;
    }
}
