/*
 * Enum node that hides the base Values with a settable list that starts empty.
 */
using System.Collections.Generic;
using Reinforced.Typings.Ast;

namespace TypescriptGenerator.RtTypes;

public class RtEnumUpdateable : RtEnum
{
    public RtEnumUpdateable()
    {
        Values = new List<RtEnumValue>();
    }

    public new List<RtEnumValue> Values { get; set; }
}
