/*
 * Checks the WebSocket server's main window against the shared server fixture. The window must
 * show the service states, toggle the web service with its button, and report the result of the
 * version check. Clicks go through the protected OnClick via reflection, and controls are found by
 * walking the whole control tree rather than by name. The version check reaches a local HTTP site
 * through WebRequest.DefaultWebProxy, which the test saves and restores.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using FSUIPCWebSocketServer.GUI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSUIPCWebSocketServer.Tests
{
    /// <summary>
    /// Membership in the server collection means one ServerFixture is shared with PayloadTests, and
    /// xUnit does not run tests of one collection in parallel.
    /// </summary>
    [Collection("server")]
    public class FormTests
    {
        private ServerFixture server;

        public FormTests(ServerFixture server)
        {
            this.server = server;
        }

        // PerformClick needs a running message loop
        private static void click(Button button) => typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });

        /// <summary>
        /// Depth-first: each control is followed by all of its descendants, so texts nested inside
        /// panels are found too.
        /// </summary>
        private static IEnumerable<Control> all(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(all(c)));

        /// <summary>The version line after a check against the stand-in site serving these versions file lines</summary>
        private static string versionLine(frmMain form, string versionsFile, params string[] lines)
        {
            // Each line, including the last, ends with a newline.
            File.WriteAllText(versionsFile, string.Join("\n", lines) + "\n");
            bool complete = false;
            EventHandler done = (s, e) => complete = true;
            // The handler is attached before start so an early completion is not missed, and it is
            // detached afterwards so handlers do not pile up across calls.
            versionChecker.checkComplete += done;
            versionChecker.start();
            // the check completes on the form's thread
            ServerFixture.WaitFor(() => { Application.DoEvents(); return complete; });
            versionChecker.checkComplete -= done;
            // configureForm refreshes the labels after the check, and the first control text that
            // begins with "Version " is returned.
            form.configureForm();
            return all(form).Select(c => c.Text).First(t => t.StartsWith("Version "));
        }

        /// <summary>stubs/VersionServer, built and started on a free port, as the HTTP proxy of WebRequest</summary>
        private static Process startVersionServer(string versionsFile)
        {
            // Five levels above the test output folder is taken as the root that holds
            // stubs/VersionServer.
            string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
            // This call blocks until the build process exits, before the built DLL is started.
            Process.Start(new ProcessStartInfo("dotnet", "build stubs/VersionServer -c Release") { WorkingDirectory = root, UseShellExecute = false, RedirectStandardOutput = true }).WaitForExit();
            int port = ServerFixture.FreePort();
            Process site = Process.Start(new ProcessStartInfo("dotnet", $"stubs/VersionServer/bin/Release/net10.0/VersionServer.dll --urls http://127.0.0.1:{port} --versions \"{versionsFile}\"") { WorkingDirectory = root, UseShellExecute = false, RedirectStandardOutput = true });
            // Each attempt opens a TCP connection, so the wait ends once the site accepts
            // connections.
            ServerFixture.WaitFor(() => { try { new TcpClient("127.0.0.1", port).Close(); return true; } catch (SocketException) { return false; } });
            // From here on, every WebRequest is sent to the local site as its proxy, which is how
            // the version checker's request reaches it.
            WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
            return site;
        }

        [Fact]
        public void FormShowsTheServicesAndStopsAndStartsThem()
        {
            using (frmMain form = new frmMain())
            {
                form.Show();
                List<string> texts = all(form).Select(c => c.Text).ToList();
                Assert.Contains("Running at " + server.Url, texts);
                // Exactly two labels must read Connected.
                Assert.Equal(2, texts.Count(t => t == "Connected"));

                // The web service's button is taken to be the first button whose parent is a
                // TableLayoutPanel.
                Button web = all(form).OfType<Button>().First(b => b.Parent is TableLayoutPanel);
                // The first click stops the service at once; the second click restarts it, and the
                // restart is awaited before connecting a client.
                click(web);
                Assert.False(ServerContext.webServices.ServiceRunning);
                Assert.Contains("Stopped", all(form).Select(c => c.Text));
                Assert.Equal("Start", web.Text);

                click(web);
                ServerFixture.WaitFor(() => ServerContext.webServices.ServiceRunning);
                using (Client client = new Client(server.Url))
                {
                    Assert.True((bool)client.Request(new { command = "about.read", name = "about" })["success"]);
                    form.configureForm();
                    // After one client has connected and made a request, a refreshed form must
                    // show the text 1 somewhere.
                    Assert.Contains("1", all(form).Select(c => c.Text));
                }

                // the version check, through the stand-in of the download site (as with http_proxy)
                string versionsFile = Path.GetTempFileName();
                IWebProxy proxy = WebRequest.DefaultWebProxy;
                Process site = startVersionServer(versionsFile);
                try
                {
                    // A newer Server version than V1.0.0 is reported with its number, an equal
                    // version is reported as the latest, and a file without the ~FSUIPCWebSockets~
                    // line is reported as an error.
                    Assert.Equal("Version V1.0.0. A newer version of this FSUIPC WebSocket Server program is available (V1.2.0)",
                        versionLine(form, versionsFile, "~FSUIPCWebSockets~", "Server:1.2.0"));
                    Assert.Equal("Version V1.0.0. This is the latest version of the FSUIPC WebSocket Server",
                        versionLine(form, versionsFile, "~FSUIPCWebSockets~", "Server:1.0.0"));
                    Assert.Equal("Version V1.0.0. Error: Could not check for latest version of the FSUIPC WebSocket Server",
                        versionLine(form, versionsFile, "Server:1.2.0"));
                }
                finally
                {
                    // The proxy is restored, the site killed and the file deleted even when an
                    // assertion above fails.
                    WebRequest.DefaultWebProxy = proxy;
                    site.Kill();
                    File.Delete(versionsFile);
                }
            }
            // a web service that never started stops without error
            new WebServices().Stop();
        }
    }
}
