using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using FlightSimulator;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FSUIPCWebSocketServer.Tests
{
    /// <summary>
    /// The stand-in simulator, and the server's three services started as ServerContext starts them, on free
    /// 127.0.0.1 ports.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public SimulatorHost Simulator;
        public string Url;

        public ServerFixture()
        {
            // The simulator and its environment variable are in place before any service is
            // created or started.
            StartSimulator();
            Properties.Settings.Default.ListenIP = "127.0.0.1";
            // Listener address and port are set before the services are created and started.
            Properties.Settings.Default.ListenPort = FreePort();
            ServerContext.fsuipcServices = new FSUIPCServices();
            ServerContext.webServices = new WebServices();
            ServerContext.variableServices = new VariableServices();
            StartServices();
            WaitForSimulator();
            // The URL is built only after the services are up and connected.
            Url = Utils.GetWebSocketURL("ws");
        }

        public void StartServices()
        {
            ServerContext.fsuipcServices.Start();
            ServerContext.webServices.Start();
            ServerContext.variableServices.Start();
            // Only the web service is awaited here; WaitForSimulator waits for the simulator
            // connections separately.
            WaitFor(() => ServerContext.webServices.ServiceRunning);
        }

        public void WaitForSimulator()
        {
            WaitFor(() => ServerContext.fsuipcServices.IsConnected && ServerContext.variableServices.IsConnected);
        }

        /// <summary>Serves the stand-in's scenario at the port (a free one when 0) and points the FSUIPC library at it</summary>
        public void StartSimulator(int port = 0)
        {
            Simulator = new SimulatorHost(SimulatorState.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scenario.txt")), IPAddress.Loopback, port);
            // Only the port of the endpoint is used, joined to the literal 127.0.0.1.
            Environment.SetEnvironmentVariable("FSUIPC_SIMULATOR", "127.0.0.1:" + Simulator.EndPoint.Port);
        }

        public static int FreePort()
        {
            // Binding port 0 lets the operating system choose; the port number is read and the
            // listener released before returning it.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Polls every 50 ms and throws TimeoutException once the limit (15 s by default) has
        /// passed.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int milliseconds = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds) throw new TimeoutException();
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            ServerContext.webServices.Stop();
            ServerContext.fsuipcServices.Stop();
            ServerContext.variableServices.Stop();
            // The simulator host is disposed only after all three services have been stopped.
            Simulator.Dispose();
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }

    /// <summary>A WebSocket client of the server's "fsuipc" sub-protocol; replies are queued as they arrive.</summary>
    public class Client : IDisposable
    {
        public ClientWebSocket Socket = new ClientWebSocket();
        /// <summary>
        /// The receive thread adds messages and Receive takes them, so the two threads hand off
        /// through this blocking collection.
        /// </summary>
        private BlockingCollection<JObject> received = new BlockingCollection<JObject>();

        public Client(string url)
        {
            Socket.Options.AddSubProtocol("fsuipc");
            Socket.ConnectAsync(new Uri(url), CancellationToken.None).Wait();
            // A background thread does not keep the test process alive after the tests finish.
            new Thread(receive) { IsBackground = true }.Start();
        }

        private void receive()
        {
            // A message longer than the 64 KB buffer arrives in several parts; the text is
            // appended until EndOfMessage and only then parsed and queued.
            byte[] buffer = new byte[65536];
            StringBuilder message = new StringBuilder();
            try
            {
                // The loop ends on a Close frame or when the socket leaves Open, and any
                // exception, for example during Dispose, ends the thread through the empty catch.
                while (Socket.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult result = Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None).Result;
                    if (result.MessageType == WebSocketMessageType.Close) break;
                    message.Append(Encoding.UTF8.GetString(buffer, 0, result.Count));
                    if (!result.EndOfMessage) continue;
                    received.Add(JObject.Parse(message.ToString()));
                    message.Clear();
                }
            }
            catch (Exception) { }
        }

        public void Send(object request)
        {
            // A string is sent as it stands, and any other object is serialized to JSON with
            // Json.NET.
            string json = request as string ?? JsonConvert.SerializeObject(request);
            Socket.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(json)), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
        }

        /// <summary>The next message, or null when none comes within the time</summary>
        public JObject Receive(int milliseconds = 5000)
        {
            JObject message;
            return received.TryTake(out message, milliseconds) ? message : null;
        }

        /// <summary>
        /// The returned message is the reply only if nothing else was queued first, such as pushes
        /// from an interval read.
        /// </summary>
        public JObject Request(object request)
        {
            Send(request);
            return Receive();
        }

        public void Dispose()
        {
            // The close handshake is attempted only on an open socket and waited on for at most 5
            // s before the socket is disposed.
            if (Socket.State == WebSocketState.Open)
                Socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None).Wait(5000);
            Socket.Dispose();
        }
    }
}
