/*
 * Hands launch arguments to the running instance over UDP on the loopback address and forwards
 * them to the main window. GetHandler serializes every argument after the first as a JSON string
 * array and sends it as one datagram. Register registers the URI scheme, then loops receiving
 * datagrams, deserializing each and passing it to HandleUri. HandleUri runs on the main thread and
 * calls ParseArguments on MainWindow.
 */
using Serilog;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Acars.Client.Windows.Views;
using BRILEVIO.Utilities;
using Application = System.Windows.Application;

namespace Acars.Client.Windows;

public class UriHandler : IUriHandler, IDisposable
{
    /// <summary>
    /// Register and GetHandler must use the same port.
    /// </summary>
    private const int listenPort = 11023;

    public void Dispose()
    {
    }

    public bool HandleUri(string[] args)
    {
        Log.Information("Got app arguments: {@args}", args);
        DispatcherHelper.RunOnMainThread(() =>
        {
            if (Application.Current.MainWindow is not MainWindow mainWindow)
            {
                Log.Error("Could not find main window");
                return;
            }

            mainWindow.ParseArguments(args);
        });
        // Returns true whether or not a main window was found.
        return true;
    }

    public async Task Register()
    {
        Utils.RegisterUriScheme.Register();

        IPEndPoint iep = new (IPAddress.Loopback, listenPort);
        UdpClient listener = new (iep);

        try
        {
            while (true)
            {
                UdpReceiveResult receive = await listener.ReceiveAsync();
                string[]? args = JsonSerializer.Deserialize<string[]>(receive.Buffer);
                Log.Information("Launching with URI: {@args}", args);
                if (args == null)
                {
                    continue;
                }

                HandleUri(args);
                Thread.Sleep(TimeSpan.FromMilliseconds(50));
            }
        }
        catch (SocketException e)
        {
            // Socket errors during receive end the loop; the finally block still closes the
            // listener.
            Log.Error("URI listener stopped: {error}", e.Message);
        }
        finally
        {
            listener.Close();
        }
    }

    public void GetHandler(string[] args)
    {
        // args[0] is not forwarded, so a single argument sends nothing; for example, ["app", "x"]
        // sends ["x"].
        if (args.Length == 1)
        {
            return;
        }

        Log.Verbose("Calling IPC writer with {@args}", args);
        string message = JsonSerializer.Serialize(args[1..]);
        using Socket socket = new (AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        IPAddress serverAddr = IPAddress.Parse(IPAddress.Loopback.ToString());
        // The serializer's default encoder escapes non-ASCII characters, so the ASCII bytes still
        // form valid JSON for Register to deserialize.
        byte[] send_buffer = System.Text.Encoding.ASCII.GetBytes(message);
        IPEndPoint ep = new (serverAddr, listenPort);
        socket.SendTo(send_buffer, ep);
    }
}
