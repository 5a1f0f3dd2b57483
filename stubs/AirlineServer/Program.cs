// Stand-in for the airline web server (not the real server): see AirlineServerApp.cs.
// dotnet AirlineServer.dll --urls http://127.0.0.1:5080 [--data airline.json]
var app = AirlineServer.AirlineServerApp.Build(args);
AirlineServer.RealtimeRoutes.Map(app);
AirlineServer.PirepFilingRoutes.Map(app);
AirlineServer.ProfileRoutes.Map(app);
await app.RunAsync();
