using FSUIPC;
using FSUIPCWebSocketServer.CommandProcessors;
using FSUIPCWebSocketServer.JSONDataStructures;
using Newtonsoft.Json;
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace FSUIPCWebSocketServer
{
    public class ClientListener
    {
        private WebSocket webSocket;
        private FSUIPCServices fsuipc;
        private FSUIPCWebSocketServer.Properties.Settings settings;
        private CancellationTokenSource cancelTokenSource;
        private CancellationToken cancelToken;
        private OffsetsProcessor offsetsProcessor;
        private AboutProcessor aboutProcessor;
        private PayloadProcessor payloadProcessor;
        private VarsProcessor varsProcessor;
        private int stopped = 0;
        //replies and timer pushes are sent from different threads; a web socket takes one send at a time
        private SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);

        public event EventHandler SocketClosed;

        public ClientListener(WebSocket WebSocket)
        {
            webSocket = WebSocket;
            
            //get the instance of the fsuipc service (timer) object
            fsuipc = ServerContext.fsuipcServices;

            //get the system settings
            settings = FSUIPCWebSocketServer.Properties.Settings.Default;

            //create a unique ID for this connection
            ID = Guid.NewGuid().ToString();

            offsetsProcessor = new OffsetsProcessor(this);
            aboutProcessor = new AboutProcessor(this);
            payloadProcessor = new PayloadProcessor(this);
            varsProcessor = new VarsProcessor(this);
        }

        public string ID { get; private set; }

        /// <summary>
        /// start listening for requests
        /// </summary>
        public void Start()
        {
            cancelTokenSource = new CancellationTokenSource();
            cancelToken = cancelTokenSource.Token;
            Task.Run(() => listen(), cancelToken);
        }


        private async void listen()
        {
            StringBuilder json = new StringBuilder();

            while(webSocket.State == WebSocketState.Open && cancelToken.IsCancellationRequested == false)
            {
                //create a buffer to store the incoming bytes
                var receiveBuffer = new Byte[settings.DecodeBufferSize];

                try
                {
                    WebSocketReceiveResult incoming = await webSocket.ReceiveAsync(new ArraySegment<byte>(receiveBuffer), CancellationToken.None);
                    if (incoming.MessageType == WebSocketMessageType.Close)
                    {
                        try
                        {
                            await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                        }
                        finally
                        {
                            Stop();
                        }
                    }
                    else if (incoming.MessageType == WebSocketMessageType.Text)
                    {
                        //append the received data to the total.
                        json.Append(Encoding.UTF8.GetString(receiveBuffer, 0, incoming.Count));

                        if (incoming.EndOfMessage == true)
                        {
                            //now we have all of the JSON data in the string, so convert to the request object
                            JSONResponseBase sendBack = null;
                            try
                            {
                                JSONRequestBase baseRequest = JSONParser.DecodeRequest(json.ToString());

                                //do things based on the command
                                //the command is structured as class.command, i.e. offsets.read
                                //split on the '.'
                                //the first half is telling it what processor to use
                                //the second half is telling it what method to call
                                if(baseRequest.command == "about.read")
                                {
                                    sendBack = aboutProcessor.Process(baseRequest, "read");
                                }
                                else
                                {
                                    //default to an error response
                                    sendBack = new JSONResponseBase(baseRequest.command, baseRequest.name);
                                    sendBack.errorCode = "UnknownRequest";
                                    sendBack.errorMessage = "'" + baseRequest.command + "' is not a valid request";

                                    string[] commandparts = baseRequest.command.Split('.');
                                    if (commandparts.Length == 2)
                                    {
                                        if(commandparts[0] == "offsets")
                                        {
                                            //offsets commands
                                            sendBack = offsetsProcessor.Process(baseRequest, commandparts[1]);
                                        }
                                        else if(commandparts[0] == "payload")
                                        {
                                            //to allow for binary payloads, they're encoded as a string
                                            sendBack = payloadProcessor.Process(baseRequest, commandparts[1]);
                                        }
                                        else if(commandparts[0] == "vars")
                                        {
                                            //variable services commands
                                            sendBack = varsProcessor.Process(baseRequest, commandparts[1]);
                                        }

                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                sendBack = new JSONResponseBase("Unknown", "Unknown");
                                sendBack.errorCode = "BadMessage";
                                sendBack.errorMessage = ex.Message;
                            }

                            if(sendBack != null)
                            {
                                sendMessageToClient(sendBack);
                            }

                            //clear it for the next message
                            json.Clear();
                        }
                    }
                    else
                    {
                        await webSocket.CloseAsync(WebSocketCloseStatus.InvalidMessageType,
                                           "Cannot accept binary frame",
                                           CancellationToken.None);
                        Stop();
                    }
                }
                catch 
                {
                    //stop the loop on the first error
                    //close the socket, no need to verify
                    //we're exiting anyway
                    Stop();
                }
            }
        }

        internal async void sendMessageToClient(JSONResponseBase sendBack)
        {
            string jsonResponse = JsonConvert.SerializeObject(sendBack, settings.FormatJSON == true ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);
            byte[] encodedData = UnicodeEncoding.UTF8.GetBytes(jsonResponse);
            ArraySegment<byte> data = new ArraySegment<byte>(encodedData, 0, encodedData.Length);
            await sendLock.WaitAsync();
            try
            {
                await webSocket.SendAsync(data, WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception)
            {
                Stop();
            }
            finally
            {
                sendLock.Release();
            }

        }
        
        public async void Stop()
        {
            //the receive loop and a failed send can both get here; only the first one closes
            if (Interlocked.Exchange(ref stopped, 1) == 1)
            {
                return;
            }

            //tell any processors to cleanup since the client is closing
            offsetsProcessor.ClientListenerClosing();
            payloadProcessor.ClientListenerClosing();
            varsProcessor.ClientListenerClosing();

            //cancel the token
            cancelTokenSource.Cancel();

            //and close the socket, unless the client has already closed it
            if (webSocket.State == WebSocketState.Open || webSocket.State == WebSocketState.CloseReceived)
            {
                try
                {
                    await webSocket.CloseAsync(WebSocketCloseStatus.EndpointUnavailable, "Connection Closed", CancellationToken.None);
                }
                catch (Exception)
                {
                    //the connection is gone already
                }
            }
            
            //and notify whoever is listening that this client is no longer active
            SocketClosed?.Invoke(this, new EventArgs());
        }

    }

}
