// Stand-in for the flight simulator host: serves the SimulatorState to FSUIPC clients over loopback TCP.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace FlightSimulator
{
    /// <summary>
    /// Answers one text line per request (UTF-8, '\n'); every reply is "OK ..." or "ERR message":
    ///   HELLO                        -> OK &lt;wideclient 0|1&gt;
    ///   P op op ...                  -> OK tok tok ...   op: r&lt;hexaddr&gt;:&lt;length&gt; (read) or w&lt;hexaddr&gt;:&lt;hexbytes&gt; (write),
    ///                                   tok: the hex bytes read, or "-" for a write or an empty read
    ///   LVARS                        -> OK name=value ...     HVARS -> OK name ...
    ///   SETL name value / NEWL name value / SETH name / CALC code -> OK
    /// </summary>
    public sealed class SimulatorHost : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<TcpClient> clients = new List<TcpClient>();
        private readonly Thread acceptThread;

        public SimulatorState State { get; }
        public IPEndPoint EndPoint => (IPEndPoint)listener.LocalEndpoint;

        /// <summary>Starts listening at the address (port 0 picks a free port)</summary>
        public SimulatorHost(SimulatorState state, IPAddress address, int port)
        {
            State = state;
            listener = new TcpListener(address, port);
            listener.Start();
            acceptThread = new Thread(accept) { IsBackground = true, Name = "FlightSimulator accept" };
            acceptThread.Start();
        }

        private void accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    client.NoDelay = true;
                    lock (clients) clients.Add(client);
                    new Thread(() => serve(client)) { IsBackground = true, Name = "FlightSimulator client" }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            catch (InvalidOperationException) { }
        }

        private void serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    var reader = new StreamReader(stream, new UTF8Encoding(false));
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string reply;
                        try { reply = "OK" + Answer(line); }
                        catch (Exception ex) when (!(ex is IOException)) { reply = "ERR " + ex.Message.Replace('\n', ' '); }
                        // the whole line in one write, so the reply leaves at once (no Nagle wait for a last small piece)
                        byte[] bytes = Encoding.UTF8.GetBytes(reply + "\n");
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            finally { lock (clients) clients.Remove(client); }
        }

        /// <summary>The reply to one request, after "OK"</summary>
        public string Answer(string line)
        {
            int space = line.IndexOf(' ');
            string command = space < 0 ? line : line.Substring(0, space);
            string rest = space < 0 ? "" : line.Substring(space + 1);
            CultureInfo ci = CultureInfo.InvariantCulture;
            switch (command)
            {
                case "HELLO":
                    return " " + (State.WideClient ? "1" : "0");
                case "P":
                    var tokens = new StringBuilder();
                    foreach (string op in rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int colon = op.IndexOf(':');
                        int address = int.Parse(op.Substring(1, colon - 1), NumberStyles.HexNumber);
                        string arg = op.Substring(colon + 1);
                        if (op[0] == 'w')
                        {
                            State.Write(address, arg == "-" ? new byte[0] : Enumerable.Range(0, arg.Length / 2).Select(i => Convert.ToByte(arg.Substring(i * 2, 2), 16)).ToArray());
                            tokens.Append(" -");
                        }
                        else if (op[0] == 'r')
                        {
                            byte[] data = State.Read(address, int.Parse(arg, ci));
                            tokens.Append(' ').Append(data.Length == 0 ? "-" : string.Concat(data.Select(b => b.ToString("X2"))));
                        }
                        else throw new FormatException("bad offset operation '" + op + "'");
                    }
                    return tokens.ToString();
                case "LVARS":
                    return string.Concat(State.LVars.Select(v => " " + v.Key + "=" + v.Value.ToString("R", ci)));
                case "HVARS":
                    return string.Concat(State.HVars.Select(h => " " + h));
                case "SETL":
                case "NEWL":
                    string[] nv = rest.Split(' ');
                    if (!State.SetLVar(nv[0], double.Parse(nv[1], ci), command == "NEWL"))
                        throw new ArgumentException("unknown L: variable '" + nv[0] + "'");
                    return "";
                case "SETH":
                    if (!State.ActivateHVar(rest)) throw new ArgumentException("unknown H: variable '" + rest + "'");
                    return "";
                case "CALC":
                    State.Calculate(rest);
                    return "";
                default:
                    throw new ArgumentException("unknown command '" + command + "'");
            }
        }

        /// <summary>Stops listening and drops every connected client</summary>
        public void Dispose()
        {
            listener.Stop();
            lock (clients)
            {
                foreach (TcpClient c in clients) c.Close();
                clients.Clear();
            }
        }
    }
}
