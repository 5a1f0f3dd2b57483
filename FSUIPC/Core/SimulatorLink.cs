using System;
using System.Configuration;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace FSUIPC
{
    /// <summary>
    /// One TCP link to the flight simulator's FSUIPC interface. The protocol is one line of text per request and one
    /// per reply, "OK ..." or "ERR message" (see stubs/FlightSimulator). The address is host:port from the environment
    /// variable FSUIPC_SIMULATOR, else the appSettings key of the same name, else 127.0.0.1:7400.
    /// </summary>
    internal sealed class SimulatorLink : IDisposable
    {
        internal const string AddressSetting = "FSUIPC_SIMULATOR";
        private readonly TcpClient client;
        private readonly StreamReader reader;
        private readonly NetworkStream stream;
        private readonly object sync = new object();

        internal static string Address =>
            Environment.GetEnvironmentVariable(AddressSetting) ?? ConfigurationManager.AppSettings[AddressSetting] ?? "127.0.0.1:7400";

        private SimulatorLink(TcpClient client)
        {
            this.client = client;
            client.ReceiveTimeout = 10000;
            client.NoDelay = true;
            stream = client.GetStream();
            reader = new StreamReader(stream, new UTF8Encoding(false));
        }

        /// <summary>Connects to the simulator; FSUIPCException FSUIPC_ERR_NOFS when nothing answers there</summary>
        internal static SimulatorLink Connect()
        {
            string address = Address;
            int colon = address.LastIndexOf(':');
            TcpClient client = new TcpClient();
            try
            {
                client.Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
                SimulatorLink link = new SimulatorLink(client);
                link.Request("HELLO");
                return link;
            }
            catch (Exception ex) when (ex is SocketException || ex is IOException || ex is FormatException || ex is ArgumentException)
            {
                client.Close();
                throw new FSUIPCException(FSUIPCError.FSUIPC_ERR_NOFS, "No flight simulator found at " + address + ": " + ex.Message, ex);
            }
        }

        /// <summary>Sends one request line and returns the text after "OK"; IOException when the link is lost</summary>
        internal string Request(string line)
        {
            lock (sync)
            {
                // the whole line in one write, so the request leaves at once
                byte[] bytes = Encoding.UTF8.GetBytes(line + "\n");
                stream.Write(bytes, 0, bytes.Length);
                string reply = reader.ReadLine();
                if (reply == null)
                    throw new IOException("The flight simulator closed the connection");
                if (reply.StartsWith("ERR", StringComparison.Ordinal))
                    throw new InvalidOperationException("The flight simulator refused '" + line + "': " + reply.Substring(3).Trim());
                return reply.Length > 3 ? reply.Substring(3) : "";
            }
        }

        internal static string ToHex(byte[] bytes)
        {
            if (bytes.Length == 0) return "-";
            StringBuilder sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes) sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        internal static byte[] FromHex(string hex)
        {
            if (hex == "-") return new byte[0];
            byte[] b = new byte[hex.Length / 2];
            for (int i = 0; i < b.Length; i++) b[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return b;
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
