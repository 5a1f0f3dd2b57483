/*
 * Base for sim scenery readers that also expose an LVar module folder.
 */
using Acars.Models.SimObjects;
using Nuke.Common.IO;

namespace BRILEVIO.Scenery.Sources;

public abstract class MsFsSceneryReader : ISceneryReader
{
    public abstract AbsolutePath LVarModulePath { get; }
}
