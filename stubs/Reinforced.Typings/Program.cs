// Stand-in for the Reinforced.Typings generator, written from the callers in TypescriptGenerator:
// prints the TypeScript of each assembly named on the command line.
using System.Reflection;
using Reinforced.Typings;

foreach (var path in args)
{
    Console.Write(Exporter.Export(Assembly.LoadFrom(Path.GetFullPath(path))));
}
