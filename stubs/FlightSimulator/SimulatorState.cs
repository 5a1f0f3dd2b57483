// Stand-in for the flight simulator host: the state it exposes through FSUIPC (offset memory, MSFS L:/H: variables).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace FlightSimulator
{
    /// <summary>The FSUIPC offset memory (0x0000-0xFFFF) and the MSFS variables, seeded from a scenario file</summary>
    public class SimulatorState
    {
        /// <summary>
        /// Offsets that no scenario or script line wrote read as zeros here, whereas FSUIPC fills
        /// its offsets from the running simulator.
        /// </summary>
        private readonly byte[] memory = new byte[0x10000];
        private readonly Dictionary<string, double> lvars = new Dictionary<string, double>();
        private readonly List<string> hvars = new List<string>();

        public bool WideClient { get; set; }

        /// <summary>How often each H: variable was activated</summary>
        public Dictionary<string, int> HVarActivations { get; } = new Dictionary<string, int>();

        public static SimulatorState Load(string scenarioPath)
        {
            var state = new SimulatorState();
            int n = 0;
            foreach (string raw in File.ReadAllLines(scenarioPath))
            {
                n++;
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] p = line.Split(new[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    switch (p[0])
                    {
                        case "wideclient": state.WideClient = p[1] == "1"; break;
                        case "lvar": state.SetLVar(p[1], double.Parse(p[2], CultureInfo.InvariantCulture), true); break;
                        case "hvar": state.AddHVar(p[1]); break;
                        case "offset": state.Write(int.Parse(p[1], NumberStyles.HexNumber), Encode(p[2], p.Length > 3 ? p[3] : "")); break;
                        default: throw new FormatException("unknown setting '" + p[0] + "'");
                    }
                }
                catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is OverflowException || ex is ArgumentException)
                {
                    throw new FormatException(scenarioPath + " line " + n + ": " + ex.Message, ex);
                }
            }
            return state;
        }

        /// <summary>The bytes of a scenario value of the given type</summary>
        public static byte[] Encode(string type, string value)
        {
            CultureInfo ci = CultureInfo.InvariantCulture;
            long integer() => value.StartsWith("0x") ? (long)ulong.Parse(value.Substring(2), NumberStyles.HexNumber) : long.Parse(value, ci);
            double real() => double.Parse(value, ci);
            if (type.StartsWith("string"))
            {
                byte[] text = Encoding.UTF8.GetBytes(value);
                byte[] b = new byte[type.Length > 7 ? int.Parse(type.Substring(7), ci) : text.Length + 1];
                Array.Copy(text, b, Math.Min(text.Length, b.Length - 1));
                return b;
            }
            switch (type)
            {
                case "byte": case "sbyte": return new[] { (byte)integer() };
                case "short": case "ushort": return BitConverter.GetBytes((short)integer());
                case "int": case "uint": return BitConverter.GetBytes((int)integer());
                case "long": case "ulong": return BitConverter.GetBytes(integer());
                case "float": return BitConverter.GetBytes((float)real());
                case "double": return BitConverter.GetBytes(real());
                case "lat": return BitConverter.GetBytes((long)Math.Round(real() * 10001750.0 * 65536.0 * 65536.0 / 90.0));
                case "lon": return BitConverter.GetBytes((long)Math.Round(real() * 65536.0 * 65536.0 * 65536.0 * 65536.0 / 360.0));
                case "deg32": return BitConverter.GetBytes((uint)Math.Round((real() % 360 + 360) % 360 * 65536.0 * 65536.0 / 360.0));
                case "deg16": return BitConverter.GetBytes((short)Math.Round(real() * 65536.0 / 360.0));
                case "alt": return BitConverter.GetBytes((long)Math.Round(real() * 65536.0 * 65536.0));
                default: throw new FormatException("unknown type '" + type + "'");
            }
        }

        public byte[] Read(int address, int length)
        {
            check(address, length);
            byte[] b = new byte[length];
            lock (memory) Array.Copy(memory, address, b, 0, length);
            return b;
        }

        public void Write(int address, byte[] data)
        {
            check(address, data.Length);
            lock (memory) Array.Copy(data, 0, memory, address, data.Length);
        }

        private static void check(int address, int length)
        {
            if (address < 0 || length < 0 || address + length > 0x10000)
                throw new ArgumentException("offset 0x" + address.ToString("X") + " length " + length + " lies outside the offset memory");
        }

        public Dictionary<string, double> LVars { get { lock (lvars) return new Dictionary<string, double>(lvars); } }
        public List<string> HVars { get { lock (lvars) return hvars.ToList(); } }

        /// <summary>Sets an L: variable; false when it does not exist and may not be created</summary>
        public bool SetLVar(string name, double value, bool create)
        {
            lock (lvars)
            {
                if (!create && !lvars.ContainsKey(name)) return false;
                lvars[name] = value;
                return true;
            }
        }

        public void AddHVar(string name)
        {
            lock (lvars) if (!hvars.Contains(name)) hvars.Add(name);
        }

        /// <summary>Activates an H: variable; false when it does not exist</summary>
        public bool ActivateHVar(string name)
        {
            lock (lvars)
            {
                if (!hvars.Contains(name)) return false;
                // Activating an H: variable here only counts the activation and changes no other
                // state, whereas in the simulator it triggers the aircraft's own event code.
                HVarActivations[name] = HVarActivations.TryGetValue(name, out int n) ? n + 1 : 1;
                return true;
            }
        }

        /// <summary>
        /// Runs calculator code in reverse Polish notation: numbers, + - * /, (L:name[, unit]) pushes a value,
        /// (&gt;L:name[, unit]) pops into an L: variable (creating it), (&gt;H:name) activates an H: variable.
        /// </summary>
        public void Calculate(string code)
        {
            var stack = new Stack<double>();
            // Only numbers, the four arithmetic operators and L:/H: variables are understood here,
            // and any other token, such as an A: variable or a comparison, throws, whereas the
            // simulator's calculator code accepts those.
            foreach (Match m in Regex.Matches(code, @"\([^)]*\)|\S+"))
            {
                string t = m.Value;
                if (double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)) { stack.Push(number); continue; }
                if (t.Length == 1 && "+-*/".Contains(t))
                {
                    double b = stack.Pop(), a = stack.Pop();
                    stack.Push(t == "+" ? a + b : t == "-" ? a - b : t == "*" ? a * b : a / b);
                    continue;
                }
                Match v = Regex.Match(t, @"^\((>?)([LH]):([^,)]+)(,[^)]*)?\)$");
                if (!v.Success) throw new FormatException("unsupported calculator token '" + t + "'");
                string name = v.Groups[3].Value.Trim();
                if (v.Groups[2].Value == "H")
                {
                    if (v.Groups[1].Value != ">" || !ActivateHVar(name)) throw new FormatException("unknown H: variable '" + name + "'");
                }
                else if (v.Groups[1].Value == ">")
                    SetLVar(name, stack.Pop(), true);
                else
                    stack.Push(LVars.TryGetValue(name, out double value) ? value : 0);
            }
        }
    }
}
