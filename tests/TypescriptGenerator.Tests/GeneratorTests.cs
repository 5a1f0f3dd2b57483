using Reinforced.Typings;
using Reinforced.Typings.Ast;
using Xunit;

namespace TypescriptGenerator.Tests;

public class GeneratorTests
{
    private static readonly string Exported = Exporter.Export(typeof(FlightPhase).Assembly);

    [Fact]
    public void StringEnumValuesAreTheDescriptions()
    {
        Assert.Contains("""
            export enum FlightPhase {
              Boarding = "boarding",
              Cruise = "en route",
              Arrived = 2,
            }
            """, Exported);
    }

    [Fact]
    public void GlobalNamespaceHoldsTheInterfaceFunctions()
    {
        Assert.Contains("""
            declare global {
              namespace Acars {
                function SendPosition(latitude: number, longitude: number, phase: FlightPhase): Promise<boolean>;
                function Airports(icao: string): string[];
              }
            }
            """, Exported);
        Assert.Contains("""
              namespace Fms {
                function LoadRoute(route: string): void;
            """, Exported);
        Assert.DoesNotContain("interface", Exported);
    }

    [Fact]
    public void FunctionMethodGeneratorWritesAFunction()
    {
        var @namespace = new RtNamespace();
        @namespace.CompilationUnits.Add(new FunctionMethodGenerator { Context = new ExportContext() }
            .GenerateNode(typeof(IFmsBridge).GetMethod(nameof(IFmsBridge.LoadRoute)), new RtFunction(), new TypeResolver()));

        Assert.StartsWith("function LoadRoute(route: string): void;", TypeScriptWriter.Write(@namespace));
    }
}
