/*
 * Drives MSFSVariableServices end to end against the in-process simulator. It connects, waits for
 * the first variable list, reads and sets LVars and HVars, and sees a simulator-side change arrive
 * by polling. It then creates a variable, runs calculator code, reloads and logs. The event
 * handlers only count calls or collect log text, so the test follows progress by polling those
 * counters with Simulator.WaitFor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace FSUIPC.Tests
{
    public class VariableServicesTests
    {
        [Fact]
        public void VariablesAreListedReadSetCreatedAndReloadedThroughTheSimulator()
        {
            using (var sim = new Simulator())
            {
                var vs = new MSFSVariableServices { LVARUpdateFrequency = 20 };
                var log = new List<string>();
                int listChanged = 0, valuesChanged = 0;
                // Log entries are added and read under the same lock, because the handler may run
                // on a thread other than the test's.
                vs.OnLogEntryReceived += (s, e) => { lock (log) log.Add(e.LogEntry); };
                vs.OnVariableListChanged += (s, e) => listChanged++;
                vs.OnValuesChanged += (s, e) => valuesChanged++;
                Assert.True(vs.DLLExists);
                vs.Init(IntPtr.Zero);
                vs.Start();
                try
                {
                    Assert.True(vs.IsRunning);
                    Simulator.WaitFor(() => listChanged > 0, "the variable list");
                    lock (log) Assert.Contains(log, l => l.Contains("Connected"));
                    Assert.Equal(new[] { "A32NX_PARK_BRAKE_LEVER_POS", "XMLVAR_Baro1_Mode" }, vs.LVars.Names.OrderBy(n => n));
                    Assert.Contains("A320_Neo_CDU_1_BTN_INIT", vs.HVars.Names);
                    // Lookups accept names with or without the L: or H: prefix, as the mixed uses
                    // here show.
                    Assert.Equal(1, vs.LVars["L:XMLVAR_Baro1_Mode"].Value);

                    vs.LVars["XMLVAR_Baro1_Mode"].SetValue(2.5);
                    // The value is read back from the simulator state without waiting, so SetValue
                    // must have reached it before returning.
                    Assert.Equal(2.5, sim.Host.State.LVars["XMLVAR_Baro1_Mode"]);
                    vs.HVars["H:A320_Neo_CDU_1_BTN_INIT"].Set();
                    Assert.Equal(1, sim.Host.State.HVarActivations["A320_Neo_CDU_1_BTN_INIT"]);

                    // a value changed in the simulator arrives with the next poll
                    sim.Host.State.SetLVar("A32NX_PARK_BRAKE_LEVER_POS", 0, false);
                    // WaitFor retries until a poll brings the new value in; by then
                    // OnValuesChanged must have fired at least once.
                    Simulator.WaitFor(() => vs.LVars["A32NX_PARK_BRAKE_LEVER_POS"].Value == 0, "the new value");
                    Assert.True(valuesChanged > 0);

                    int lists = listChanged;
                    vs.CreateLVar("NEW_VAR", 3.5);
                    Assert.True(vs.LVars.Exists("NEW_VAR"));
                    Assert.Equal(3.5, vs.LVars["NEW_VAR"].Value);
                    // Creating a variable raises OnVariableListChanged, which is checked against
                    // the count taken just before.
                    Assert.True(listChanged > lists);

                    // The calculator code multiplies 2 by 3, stores the 6 in L:CALC_VAR and
                    // activates the H: event once.
                    vs.ExecuteCalculatorCode("2 3 * (>L:CALC_VAR, number) (>H:A320_Neo_MFD_BTN_CSTR_1)");
                    Assert.Equal(6, sim.Host.State.LVars["CALC_VAR"]);
                    Assert.Equal(1, sim.Host.State.HVarActivations["A320_Neo_MFD_BTN_CSTR_1"]);

                    sim.Host.State.AddHVar("NEW_HVAR");
                    // An HVar added on the simulator side only shows up after Reload.
                    vs.Reload();
                    Assert.True(vs.HVars.Exists("NEW_HVAR"));
                    // Activating an HVar the simulator does not know throws
                    // InvalidOperationException.
                    Assert.Throws<InvalidOperationException>(() => vs.ExecuteCalculatorCode("(>H:UNKNOWN)"));

                    lock (log) log.Clear();
                    vs.LogLVars();
                    lock (log) Assert.Contains("LVar: NEW_VAR = 3.5", log);
                }
                finally
                {
                    vs.Stop();
                }
                Assert.False(vs.IsRunning);
                // After Stop, the variable can still be looked up, but setting it throws
                // FSUIPCException.
                Assert.Throws<FSUIPCException>(() => vs.LVars["NEW_VAR"].SetValue(1));
            }
        }
    }
}
