/*
 * Exports the types in the test assembly to TypeScript once and checks that the text holds the
 * expected snippets for string enums, global namespace functions and a custom function generator.
 */
using Reinforced.Typings;
using Xunit;

namespace TypescriptGenerator.Tests;

public class GeneratorTests
{
    /// <summary>
    /// Being static, the export runs once and every test reads the same text.
    /// </summary>
    private static readonly string Exported = Exporter.Export(typeof(FlightPhase).Assembly);

    [Fact]
    public void StringEnumValuesAreTheDescriptions()
    {
        // Arrived has no Description, so it keeps its number 2 as the third member.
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
        // Namespace = "Fms" on IFmsBridge sets the namespace name.
        Assert.Contains("""
              namespace Fms {
                function LoadRoute(route: string): void;
            """, Exported);
        Assert.DoesNotContain("Bridge {", Exported);
    }

    /// <summary>
    /// IFlightLog stays an interface, but its member is written with the function keyword.
    /// </summary>
    [Fact]
    public void FunctionMethodGeneratorWritesAFunction()
    {
        // IFlightLog.Record names FunctionMethodGenerator through [TsFunction].
        Assert.Contains("""
            interface IFlightLog {
              function Record(message: string): void;
            }
            """, Exported);
    }
}
