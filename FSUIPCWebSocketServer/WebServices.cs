/*
 * Runs the WebSocket server. Start launches an accept loop on a worker task, using HttpListener on
 * .NET and, under Mono, a TcpListener with a hand-made RFC 6455 handshake. Both loops hand each
 * accepted socket to a ClientListener, which stays in the shared clients list until its
 * SocketClosed event removes it, and both answer plain HTTP requests with a short text reply.
 * ServiceRunning, Exception and StatusChanged report whether a loop started or failed. Stop
 * cancels the shared token, then stops the clients and the listener, which makes the pending
 * accept throw and ends the loop.
 */
using System.IO;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Text;

namespace FSUIPCWebSocketServer
{
    public class WebServices
    {
        /// <summary>
        /// Holds each connected client from acceptance until its SocketClosed event fires; it is
        /// changed both by the accept loops and by those events, and clientsConnected reports its
        /// count.
        /// </summary>
        private List<ClientListener> clients = new List<ClientListener>();
        private bool serviceRunning = false;
        private FSUIPCServices fsuipc;
        private HttpListener httpListener;
        private TcpListener tcpListener;
        private System.Exception serviceException;
        private FSUIPCWebSocketServer.Properties.Settings settings;
        private CancellationTokenSource cancelTokenSource;
        private CancellationToken cancelToken;

        public bool ServiceRunning { get { return serviceRunning; } }
        public Exception Exception => serviceException;

        /// <summary>
        /// Indicates that a state change has occured in the web services (started or stopped).
        /// </summary>
        public event EventHandler<EventArgs> StatusChanged;

        /// <summary>
        /// The number of Web Socket clients currently connected.
        /// </summary>
        public int clientsConnected { get { return this.clients.Count; } }

        public WebServices()
        {
            this.fsuipc = ServerContext.fsuipcServices;
            this.settings = FSUIPCWebSocketServer.Properties.Settings.Default;
        }

        /// <summary>
        /// Starts the Web Services.
        /// </summary>
        public void Start()
        {
            this.cancelTokenSource = new CancellationTokenSource();
            this.cancelToken = cancelTokenSource.Token;

            // Start returns at once; ServiceRunning becomes true only after the loop has started
            // its listener, and StatusChanged announces that. A token that is already cancelled
            // here keeps the task from running at all.
            Task.Run(() =>
            {
                // Mono's HttpListener cannot accept WebSockets (IsWebSocketRequest is always false)
                if (Type.GetType("Mono.Runtime") == null)
                {
                    listen();
                }
                else
                {
                    listenTcp();
                }
            }, cancelToken);
        }

        private async void listen()
        {
            try
            {
                // Clears any failure from a previous run before the listener is created and
                // started.
                this.serviceException = null;
                this.httpListener = new HttpListener();
                string protocol = "http";
                string listenURL = Utils.GetWebSocketURL(protocol);
                this.httpListener.Prefixes.Add(listenURL);
                this.httpListener.Start();

                this.serviceRunning = true;
                this.StatusChanged?.Invoke(this, new EventArgs());

                bool disposed = false;

                // Each pass waits for one request; Stop closing the listener makes that wait
                // throw, and the catches below turn that into leaving the loop rather than into a
                // service failure.
                while (!this.cancelToken.IsCancellationRequested && !disposed)
                {
                    try
                    {
                        HttpListenerContext listenerContext = await this.httpListener.GetContextAsync();
                        HttpListenerRequest request = listenerContext.Request;
                        HttpListenerResponse response = listenerContext.Response;

                        // Get rid of CORS error
                        if (request.HttpMethod == "OPTIONS")
                        {
                            response.AddHeader("Access-Control-Allow-Headers", "*");
                        }

                        // Make sure it works across origins (see above line).
                        response.AppendHeader("Access-Control-Allow-Origin", "*");

                        // The ClientListener is started and left to run on its own, so this loop
                        // goes straight back to waiting for the next request.
                        if (request.IsWebSocketRequest)
                        {
                            try
                            {
                                HttpListenerWebSocketContext wsListenerContext =
                                    await listenerContext.AcceptWebSocketAsync("fsuipc");

                                ClientListener client = new ClientListener(wsListenerContext.WebSocket);
                                client.SocketClosed += client_SocketClosed;
                                clients.Add(client);
                                client.Start();
                            } catch (Exception)
                            {
                                //e.g. the client asked for another sub-protocol: drop its connection
                                response.Abort();
                            }
                        }
                        else
                        {
                            string msg = "FSUIPC WebServices only accepts WebSocket requests.";
                            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(msg);
                            response.ContentLength64 = bytes.Length;
                            Stream stream = response.OutputStream;
                            try
                            {
                                stream.Write(bytes, 0, bytes.Length);
                                stream.Close();
                            }
                            catch (Exception)
                            {
                                //the client went away before its reply; go on serving the others
                                response.Abort();
                            }
                        }
                    }
                    catch (System.ObjectDisposedException)
                    {
                        disposed = true; 
                    }
                    catch (HttpListenerException) when (this.cancelToken.IsCancellationRequested)
                    {
                        //Stop stopped the listener while it waited for a request
                        disposed = true;
                    }
                }
            }
            catch (System.Exception e)
            {
                // Any other exception, during setup or inside the loop, ends the service and is
                // kept for the Exception property.
                this.serviceException = e;
                serviceRunning = false;
                this.StatusChanged?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// Serves the same URL as listen() on a TcpListener, doing the WebSocket handshake itself.
        /// </summary>
        private async void listenTcp()
        {
            try
            {
                // a Start right after a Stop replaces the fields, so this loop keeps its own
                CancellationToken token = this.cancelToken;
                // Binds the address from getListenAddress and the configured port; a host name
                // that cannot be resolved throws here and is reported through the outer catch.
                TcpListener listener = new TcpListener(getListenAddress(settings.ListenIP), settings.ListenPort);
                this.serviceException = null;
                this.tcpListener = listener;
                listener.Start();

                this.serviceRunning = true;
                this.StatusChanged?.Invoke(this, new EventArgs());

                while (!token.IsCancellationRequested)
                {
                    TcpClient tcpClient;
                    try
                    {
                        tcpClient = await listener.AcceptTcpClientAsync();
                    }
                    catch (Exception) when (token.IsCancellationRequested)
                    {
                        break;
                    }
                    // The handshake is not awaited, so a slow client cannot hold up the next
                    // accept; acceptTcpClient catches its own errors and closes that connection.
                    _ = acceptTcpClient(tcpClient);
                }
            }
            catch (System.Exception e)
            {
                this.serviceException = e;
                serviceRunning = false;
                this.StatusChanged?.Invoke(this, new EventArgs());
            }
        }

        private static IPAddress getListenAddress(string listenIP)
        {
            IPAddress address;
            if (listenIP == "+" || listenIP == "*")
            {
                return IPAddress.Any;
            }
            if (IPAddress.TryParse(listenIP, out address))
            {
                return address;
            }
            IPAddress[] addresses = Dns.GetHostAddresses(listenIP);
            return addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses[0];
        }

        /// <summary>
        /// Reads the HTTP request and either upgrades it to a WebSocket (RFC 6455) handed to a
        /// ClientListener, or answers it as listen() answers a plain request.
        /// </summary>
        private async Task acceptTcpClient(TcpClient tcpClient)
        {
            try
            {
                NetworkStream stream = tcpClient.GetStream();

                // the request line and headers, read byte by byte so no frame data is consumed
                List<byte> head = new List<byte>();
                byte[] one = new byte[1];
                // Stops once the last byte is '\n' and the byte two before it is also '\n', which
                // is the blank line ("\r\n\r\n") that ends the headers. A header block past 16384
                // bytes, or a connection closed early, is dropped without a reply.
                while (head.Count < 4 || head[head.Count - 1] != '\n' || head[head.Count - 3] != '\n')
                {
                    if (head.Count > 16384 || await stream.ReadAsync(one, 0, 1) == 0)
                    {
                        tcpClient.Close();
                        return;
                    }
                    head.Add(one[0]);
                }
                // Lines after the request line become headers keyed case-insensitively; a repeated
                // header keeps its last value, and lines without a colon are ignored. A head made
                // only of blank lines leaves no lines[0], which throws and closes the connection
                // through the catch.
                string[] lines = Encoding.ASCII.GetString(head.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string line in lines.Skip(1))
                {
                    int colon = line.IndexOf(':');
                    if (colon > 0)
                    {
                        headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                }
                string[] requestLine = lines[0].Split(' ');
                // For "GET /fsuipc/vars?x=1 HTTP/1.1" the target loses its query and its outer
                // slashes, giving "fsuipc/vars". That passes the route check for BaseRoute
                // "fsuipc", while "fsuipcx" gets a 404.
                string path = requestLine.Length > 1 ? requestLine[1].Split('?')[0].Trim('/') : "";
                string upgrade, key, protocols;
                headers.TryGetValue("Upgrade", out upgrade);
                headers.TryGetValue("Sec-WebSocket-Key", out key);
                headers.TryGetValue("Sec-WebSocket-Protocol", out protocols);

                string reply;
                if (path != settings.BaseRoute && !path.StartsWith(settings.BaseRoute + "/"))
                {
                    reply = "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n";
                }
                else if ("websocket".Equals(upgrade, StringComparison.OrdinalIgnoreCase) && key != null)
                {
                    // The client's comma-separated Sec-WebSocket-Protocol list must contain
                    // fsuipc, the same sub-protocol that listen() requires; otherwise the upgrade
                    // is refused with a 400.
                    if (protocols == null || !protocols.Split(',').Select(p => p.Trim()).Contains("fsuipc"))
                    {
                        reply = "HTTP/1.1 400 Bad Request\r\nContent-Length: 0\r\nConnection: close\r\n\r\n";
                    }
                    else
                    {
                        // Sec-WebSocket-Accept is the Base64 SHA-1 of the client's key joined with
                        // the fixed RFC 6455 GUID, and the client checks it before treating the
                        // connection as a WebSocket.
                        byte[] accept = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\n"
                            + "Sec-WebSocket-Accept: " + Hash(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11") + "\r\n"
                            + "Sec-WebSocket-Protocol: fsuipc\r\n\r\n");
                        await stream.WriteAsync(accept, 0, accept.Length);

                        // Wraps the same stream as the server end of the socket, with a 30-second
                        // keep-alive.
                        WebSocket webSocket = WebSocketProtocol.CreateFromStream(stream, true, "fsuipc", TimeSpan.FromSeconds(30));
                        ClientListener client = new ClientListener(webSocket);
                        client.SocketClosed += client_SocketClosed;
                        // On close, the client is first taken out of the list and then its TCP
                        // connection is closed; returning here leaves the connection open for the
                        // ClientListener.
                        client.SocketClosed += (s, e) => tcpClient.Close();
                        clients.Add(client);
                        client.Start();
                        return;
                    }
                }
                else
                {
                    string msg = "FSUIPC WebServices only accepts WebSocket requests.";
                    // Gives the same plain-text answer as listen(), with the CORS headers and an
                    // exact UTF-8 byte count in Content-Length; the connection is closed once it
                    // is sent.
                    reply = "HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: " + Encoding.UTF8.GetByteCount(msg) + "\r\n"
                        + (requestLine[0] == "OPTIONS" ? "Access-Control-Allow-Headers: *\r\n" : "")
                        + "Access-Control-Allow-Origin: *\r\nConnection: close\r\n\r\n" + msg;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                await stream.WriteAsync(bytes, 0, bytes.Length);
                tcpClient.Close();
            }
            catch (Exception)
            {
                tcpClient.Close();
            }
        }

        private void client_SocketClosed(object sender, EventArgs e)
        {
            clients.Remove((ClientListener)sender);
        }


        /// <summary>
        /// From MDN: Verify the acceptance of the WebSocket connection by making a hash of the value
        /// of the Sec-WebSocket-Key header and a magic string and returning the result to the client.
        /// </summary>
        private string Hash(string input)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                return Convert.ToBase64String(sha1.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input)));
                    
            }
        }

        public void Stop()
        {
            // Cancelling first means the loops read the listener errors that follow as a shutdown,
            // not as a failure; the null check allows Stop to be called before any Start.
            cancelTokenSource?.Cancel(false);

            // Only the HttpListener path enters here; stopping and closing the listener makes the
            // pending GetContextAsync throw, which ends listen().
            if (this.httpListener != null && this.httpListener.IsListening)
            {
                // Disconnect all clients
                for (int i = 0; i < this.clients.Count; i++)
                {
                    this.clients[i].Stop();
                }

                this.httpListener.Stop();
                this.httpListener.Close();
            }
            // The TCP path stops clients from a copy of the list, so the loop is not disturbed if
            // a client is removed while stopping. Stopping the listener ends the pending accept,
            // and clearing the field keeps a second Stop from repeating this.
            if (this.tcpListener != null)
            {
                // Disconnect all clients
                foreach (ClientListener client in this.clients.ToArray())
                {
                    client.Stop();
                }

                this.tcpListener.Stop();
                this.tcpListener = null;
            }
            // Runs whether or not a listener was active, so each Stop raises StatusChanged once.
            this.serviceRunning = false;
            this.StatusChanged?.Invoke(this, new EventArgs());
        }
    }
}
