/*
 * Two scan modes, with enum extension methods generated for them.
 */
namespace BRILEVIO.Scenery.Scenery;

[NetEscapades.EnumGenerators.EnumExtensions]
public enum MsFsScanMode
{
#pragma warning disable CS1591
    Native,
    MakeRwys
#pragma warning restore CS1591
}
