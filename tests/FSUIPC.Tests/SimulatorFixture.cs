/*
 * Hosts the scenario in process on loopback and publishes its endpoint in the FSUIPC_SIMULATOR
 * environment variable. Dispose closes the FSUIPC connection before disposing the host. WaitFor
 * polls a condition every 20 ms and fails the test after ten seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using FlightSimulator;
using Xunit;

namespace FSUIPC.Tests
{
    /// <summary>Starts the flight simulator stand-in on a free loopback port and points the FSUIPC setting at it</summary>
    internal sealed class Simulator : IDisposable
    {
        public SimulatorHost Host { get; }

        public Simulator()
        {
            // Port 0 lets the operating system choose, and scenario.txt is read from the test
            // output folder.
            Host = new SimulatorHost(SimulatorState.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scenario.txt")), IPAddress.Loopback, 0);
            Environment.SetEnvironmentVariable("FSUIPC_SIMULATOR", Host.EndPoint.ToString());
        }

        public void Dispose()
        {
            FSUIPCConnection.Close();
            Host.Dispose();
        }

        public static void WaitFor(Func<bool> condition, string what)
        {
            var sw = Stopwatch.StartNew();
            while (!condition())
            {
                // A false condition fails the test here, which ends the loop about 10 s after it
                // starts.
                Assert.True(sw.ElapsedMilliseconds < 10000, "timed out waiting for " + what);
                Thread.Sleep(20);
            }
        }
    }
}
