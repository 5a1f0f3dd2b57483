using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.Windows.Forms;
using FSUIPCWebSocketServer.GUI;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSUIPCWebSocketServer.Tests
{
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

        private static IEnumerable<Control> all(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(all(c)));

        [Fact]
        public void FormShowsTheServicesAndStopsAndStartsThem()
        {
            using (frmMain form = new frmMain())
            {
                form.Show();
                List<string> texts = all(form).Select(c => c.Text).ToList();
                Assert.Contains("Running at " + server.Url, texts);
                Assert.Equal(2, texts.Count(t => t == "Connected"));

                Button web = all(form).OfType<Button>().First(b => b.Parent is TableLayoutPanel);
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
                    Assert.Contains("1", all(form).Select(c => c.Text));
                }
            }
            // a web service that never started stops without error
            new WebServices().Stop();
        }
    }
}
