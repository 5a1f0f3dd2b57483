// Stand-in for the download site of the FSUIPC WebSocket Server (fsuipcwebsockets.example; not the real site). It serves
// the versions file that the server's version check reads at /download/versions.txt from a file the user edits (read at
// each request): the first line `~FSUIPCWebSockets~`, the second `Server:<major>.<minor>.<build>` of the latest version.
// The server asks it as its HTTP proxy (Mono's WebRequest takes the proxy from http_proxy and sends it the full URL,
// `GET http://fsuipcwebsockets.example/download/versions.txt`, which is answered here as that path).
// dotnet VersionServer.dll --urls http://127.0.0.1:5110 [--versions file]
await VersionServer.VersionServerApp.Build(args).RunAsync();

namespace VersionServer
{
    public static class VersionServerApp
    {
        /// <summary>
        /// The server, listening where --urls says (127.0.0.1:5110 by default), serving the file of --versions (the
        /// versions.txt beside the program by default).
        /// </summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateSlimBuilder(args);
            if (builder.Configuration["urls"] is null)
                builder.WebHost.UseUrls("http://127.0.0.1:5110");
            var file = Path.GetFullPath(builder.Configuration["versions"] ?? Path.Combine(AppContext.BaseDirectory, "versions.txt"));

            var app = builder.Build();
            app.MapGet("/download/versions.txt", () =>
                File.Exists(file) ? Results.Text(File.ReadAllText(file), "text/plain") : Results.NotFound());
            return app;
        }
    }
}
