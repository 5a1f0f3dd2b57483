// Stand-in for the SimBrief flight-planning site (not the real service): see SimBriefServer.cs.
// dotnet SimBrief.dll --urls http://127.0.0.1:5100 [--plans folder]
await SimBrief.SimBriefServer.Build(args).RunAsync();
