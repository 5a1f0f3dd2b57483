// Stand-in for the flight simulator host: a console program that serves a scenario until it is stopped.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace FlightSimulator
{
    public static class Program
    {
        /// <summary>
        /// FlightSimulator.exe [--address host:port] [--scenario file] [--flight script [--speed factor]]. The address defaults to the FSUIPC_SIMULATOR
        /// environment variable, else 127.0.0.1:7400 (the FSUIPC library's default); the scenario to scenario.txt beside the program.
        /// A flight script (flight.txt flies a short flight) is played once into the scenario, speed times faster than written.
        /// </summary>
        public static int Main(string[] args)
        {
            string address = Environment.GetEnvironmentVariable("FSUIPC_SIMULATOR") ?? "127.0.0.1:7400";
            string scenario = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scenario.txt");
            string flight = null, speed = "1";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--address") address = args[i + 1];
                else if (args[i] == "--scenario") scenario = args[i + 1];
                else if (args[i] == "--flight") flight = args[i + 1];
                else if (args[i] == "--speed") speed = args[i + 1];
                else { Console.Error.WriteLine("usage: FlightSimulator.exe [--address host:port] [--scenario file] [--flight script [--speed factor]]"); return 2; }
            }
            int colon = address.LastIndexOf(':');
            using (var host = new SimulatorHost(SimulatorState.Load(scenario), IPAddress.Parse(address.Substring(0, colon)), int.Parse(address.Substring(colon + 1))))
            {
                Console.WriteLine("Flight simulator stand-in serving " + scenario + " at " + host.EndPoint + " (Ctrl+C stops it)");
                if (flight != null) FlightScript.Load(flight).Play(host.State, double.Parse(speed, System.Globalization.CultureInfo.InvariantCulture));
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
