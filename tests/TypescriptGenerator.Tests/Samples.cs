/*
 * Each attribute picks how its type is exported: enum values from Description texts, bridge
 * interfaces as global namespace functions with a default or explicit name, and a member by a
 * custom generator.
 */
using System.ComponentModel;
using Reinforced.Typings.Attributes;
using TypescriptGenerator;

namespace TypescriptGenerator.Tests;

// The sample types the example exports (README) and the tests read.

[TsStringEnum]
public enum FlightPhase
{
    [Description("boarding")] Boarding,
    [Description("en route")] Cruise,
    Arrived
}

[TsGlobalNamespace]
public interface IAcarsBridge
{
    Task<bool> SendPosition(double latitude, double longitude, FlightPhase phase);
    string[] Airports(string icao);
}

[TsGlobalNamespace(Namespace = "Fms")]
public interface IFmsBridge
{
    void LoadRoute(string route);
}

[TsInterface]
public interface IFlightLog
{
    [TsFunction(CodeGeneratorType = typeof(FunctionMethodGenerator))]
    void Record(string message);
}
