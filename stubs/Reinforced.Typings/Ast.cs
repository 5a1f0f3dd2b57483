// Stand-in for the Reinforced.Typings generator, written from the callers in TypescriptGenerator:
// the syntax nodes the generators build and TypeScriptWriter turns into text.
namespace Reinforced.Typings.Ast;

public abstract class RtNode
{
    public virtual IEnumerable<RtNode> Children => [];
}

/// <summary>Text written as it is.</summary>
public class RtRaw(string rawContent) : RtNode
{
    public string RawContent { get; set; } = rawContent;
}

public class RtIdentifier(string identifierName)
{
    public string IdentifierName { get; set; } = identifierName;
}

public abstract class RtMember : RtNode
{
    /// <summary>null writes no modifier.</summary>
    public AccessModifier? AccessModifier { get; set; }
}

public class RtArgument(string name, string type)
{
    public string Name { get; } = name;
    public string Type { get; } = type;
}

public class RtFunction : RtMember
{
    public RtIdentifier Identifier { get; set; }
    public List<RtArgument> Arguments { get; } = [];
    public string ReturnType { get; set; }
    /// <summary>null writes a declaration ending in ";".</summary>
    public RtRaw Body { get; set; }
}

public abstract class RtCompilationUnit : RtNode
{
    public string Name { get; set; }
    public bool Export { get; set; }
}

public class RtInterface : RtCompilationUnit
{
    public List<RtNode> Members { get; } = [];
    public override IEnumerable<RtNode> Children => Members;
}

public class RtEnumValue
{
    public string EnumValueName { get; set; }
    /// <summary>Written as it is after "=".</summary>
    public string EnumValue { get; set; }
}

public class RtEnum : RtCompilationUnit
{
    public List<RtEnumValue> Values { get; } = [];
}

/// <summary>The units of one output file, written at its top level.</summary>
public class RtNamespace
{
    public List<RtNode> CompilationUnits { get; } = [];
}
