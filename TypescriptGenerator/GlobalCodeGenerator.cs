/*
 * Turns an interface type into a TypeScript declare global block. The base generator builds the
 * interface, and its function members are stripped of access modifier and body and renamed as
 * indented function declarations. Raw opening text, those functions and raw closing text are
 * appended, in that order, to the current namespace's compilation units. Null is returned on every
 * path instead of the interface node.
 */
using System;
using System.Reflection;
using System.Text;
using Reinforced.Typings;
using Reinforced.Typings.Ast;
using Reinforced.Typings.Generators;

namespace TypescriptGenerator;

public class GlobalCodeGenerator : InterfaceCodeGenerator
{
    public override RtInterface GenerateNode(Type element, RtInterface result, TypeResolver resolver)
    {
        var iface = base.GenerateNode(element, result, resolver);
        if (iface == null)
        {
            return null;
        }
        
        // Without a current namespace there is nowhere to append the pieces, so nothing is
        // emitted.
        if (Context.Location.CurrentNamespace == null)
        {
            return null;
        }
        
        var @namespace = "Acars";
        var attr = element.GetCustomAttribute<TsGlobalNamespaceAttribute>();
        // A namespace set on the attribute replaces the default, and a null one keeps it.
        if (attr?.Namespace != null)
        {
            @namespace = attr.Namespace;
        }
        
        var sb = new StringBuilder();
        
        sb.AppendLine("declare global {");
        sb.AppendLine($"  namespace {@namespace} {{");
        
        Context.Location.CurrentNamespace.CompilationUnits.Add(new RtRaw(sb.ToString()));
        
        foreach (var child in iface.Children)
        {
            if (child is RtFunction rtFunction)
            {
                rtFunction.AccessModifier = null;
                
                rtFunction.Identifier = new RtIdentifier($"    function {rtFunction.Identifier.IdentifierName}");
                
                rtFunction.Body = null;

                Context.Location.CurrentNamespace.CompilationUnits.Add(rtFunction);
            }
        }
        
        var ending = new StringBuilder();
        
        ending.AppendLine("  }");
        ending.AppendLine("}");
        
        Context.Location.CurrentNamespace.CompilationUnits.Add(new RtRaw(ending.ToString()));
        
        return null;
    }
}
