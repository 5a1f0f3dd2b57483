// Stand-in for the flight simulator host: a flight played into the SimulatorState, step by step at the times written
// in a script file, so that a client reading the offsets sees an aircraft board, taxi, take off, cruise, land and park.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace FlightSimulator
{
    /// <summary>
    /// Script lines: "&lt;seconds&gt; offset &lt;hex address&gt; &lt;type&gt; &lt;value&gt;" or "&lt;seconds&gt; lvar &lt;name&gt; &lt;value&gt;",
    /// '#' starts a comment. Types are the scenario's, plus gs (ground speed, knots), ias (knots) and vs (feet per
    /// minute) in the units FSUIPC keeps them in.
    /// </summary>
    public class FlightScript
    {
        private readonly List<KeyValuePair<double, string[]>> steps = new List<KeyValuePair<double, string[]>>();

        public static FlightScript Load(string path)
        {
            var script = new FlightScript();
            int n = 0;
            foreach (string raw in File.ReadAllLines(path))
            {
                n++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] p = line.Split(new[] { ' ', '\t' }, 5, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length < 4 || !double.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double at) || (p[1] != "offset" && p[1] != "lvar"))
                    throw new FormatException(path + " line " + n + ": expected '<seconds> offset <address> <type> <value>' or '<seconds> lvar <name> <value>'");
                script.steps.Add(new KeyValuePair<double, string[]>(at, p));
            }
            return script;
        }

        /// <summary>The script's length in seconds</summary>
        public double Duration => steps.Count == 0 ? 0 : steps[steps.Count - 1].Key;

        /// <summary>Plays the steps into the state, <paramref name="speed"/> times faster than written</summary>
        public Task Play(SimulatorState state, double speed = 1, CancellationToken cancellation = default) => Task.Run(async () =>
        {
            DateTime start = DateTime.UtcNow;
            foreach (var step in steps)
            {
                TimeSpan wait = start.AddSeconds(step.Key / speed) - DateTime.UtcNow;
                if (wait > TimeSpan.Zero) await Task.Delay(wait, cancellation);
                Apply(state, step.Value);
            }
        }, cancellation);

        private static void Apply(SimulatorState state, string[] p)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            if (p[1] == "lvar")
            {
                state.SetLVar(p[2], double.Parse(p[3], ci), true);
                return;
            }
            string type = p[3], value = p.Length > 4 ? p[4] : "";
            byte[] bytes;
            switch (type)
            {
                case "gs": bytes = BitConverter.GetBytes((int)Math.Round(double.Parse(value, ci) * 1852.0 / 3600.0 * 65536.0)); break;
                case "ias": bytes = BitConverter.GetBytes((int)Math.Round(double.Parse(value, ci) * 128.0)); break;
                case "vs": bytes = BitConverter.GetBytes((int)Math.Round(double.Parse(value, ci) * 0.3048 / 60.0 * 256.0)); break;
                default: bytes = SimulatorState.Encode(type, value); break;
            }
            state.Write(int.Parse(p[2], NumberStyles.HexNumber), bytes);
        }
    }
}
