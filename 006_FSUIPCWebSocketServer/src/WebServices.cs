using System.IO;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Text;

namespace FSUIPCWebSocketServer
{
    public class WebServices
    {
        private List<ClientListener> clients = new List<ClientListener>();
        private bool serviceRunning = false;
        private FSUIPCServices fsuipc;
        private HttpListener httpListener;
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

            Task.Run(() =>
            {
                listen();
            }, cancelToken);
        }

        private async void listen()
        {
            try
            {
                this.serviceException = null;
                this.httpListener = new HttpListener();
                string protocol = "http";
                string listenIP = settings.ListenIP;
                string listenURL = Utils.GetWebSocketURL(protocol);
                this.httpListener.Prefixes.Add(listenURL);
                this.httpListener.Start();

                this.serviceRunning = true;
                this.StatusChanged?.Invoke(this, new EventArgs());

                bool disposed = false;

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
                            }
                        }
                        else
                        {
                            string msg = "FSUIPC WebServices only accepts WebSocket requests.";
                            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(msg);
                            response.ContentLength64 = bytes.Length;
                            Stream stream = response.OutputStream;
                            stream.Write(bytes, 0, bytes.Length);
                            stream.Close();
                        }
                    }
                    catch (System.ObjectDisposedException)
                    {
                        disposed = true; 
                    }
                }
            }
            catch (System.Exception e)
            {
                this.serviceException = e;
                serviceRunning = false;
                this.StatusChanged?.Invoke(this, new EventArgs());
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
            cancelTokenSource.Cancel(false);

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
            this.serviceRunning = false;
            this.StatusChanged?.Invoke(this, new EventArgs());
        }
    }
}
