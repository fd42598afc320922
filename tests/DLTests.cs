/*
 * Opens frmDL110 and related forms through the DL_302 plug-in against DconBus modules and checks
 * what they show and write. The areas covered are form choice by model ID, readings in both units,
 * offset steps, iSN301 alarms and digital output, the WiFi page, and the event and command logs.
 * Most tests go through Run, whose steps fall on successive ticks of the shown form. So a change
 * made in one step reaches the form's monitor loop and is checked in a later step.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DconModule;
using LANNOTRA;
using Xunit;

namespace Tests
{
    public class DLTests
    {
        static string T(Form f, string name)
        {
            return Ui.Get<Control>(f, name).Text;
        }

        static void Do(Form f, string handler)
        {
            Ui.Call(f, handler, null, EventArgs.Empty);
        }

        static void Check(Form f, string radio)
        {
            Ui.Get<RadioButton>(f, radio).Checked = true;
        }

        /// <summary>
        /// Opens the module's form through the plug-in; the first step activates it (a window
        /// manager does so on a desktop), which starts its monitor loop, the second waits a tick.
        /// A step after a long one comes at once, so such a step is followed by an empty one.
        /// </summary>
        static void Run(CIO io, params Action<frmDL110>[] steps)
        {
            // The activation and wait steps take slots 0 and 1, and the caller's steps are copied
            // in from index 2.
            Action<frmDL110>[] all = new Action<frmDL110>[steps.Length + 2];
            all[0] = f => Do(f, "frmDL110_Activated");
            all[1] = f => { };
            steps.CopyTo(all, 2);
            Ui.Run<frmDL110>(() => new DL_302().Execute(io, false), all);
        }

        [Fact]
        public void EachModelOpensItsFormAndAFailureIsReported()
        {
            // Pairs of a module ID and the form type it must open. The unknown ID XYZ gets
            // frmDL302.
            string[] ids = { "CL212", "frmCL212", "DL10", "frmDL10", "iSN301", "frmDL110", "DL120E", "frmDL110", "CL204E", "frmCL204", "XYZ", "frmDL302" };
            for (int i = 0; i < ids.Length; i += 2)
            {
                // Offline (true) on a bare CIO with no bus, the form is still chosen and opened.
                CIO io = new CIO();
                io.module.ID = ids[i];
                string shown = null, about = null;
                Ui.Run<frmDL110>(() => new DL_302().Execute(io, true), f => { shown = f.GetType().Name; about = Ui.Get<ListBox>(f, "lstAbout").Items[0].ToString(); });
                Assert.Equal(ids[i + 1], shown);
                Assert.StartsWith("DL_302 1.", about);
            }
            string source = null;
            EventCenter.ExceptionHandler h = (s, m) => source = s;
            EventCenter.ExceptionEvent += h;
            CIO bad = new CIO();
            bad.module.ID = null;
            // A null ID makes Execute report "Load Form Failed" through ExceptionEvent instead of
            // opening a form.
            new DL_302().Execute(bad, true);
            EventCenter.ExceptionEvent -= h;
            Assert.Equal("Load Form Failed", source);
        }

        [Fact]
        public void ReadingsShowTheSameInBothUnitsAtProtocol0And2()
        {
            using (DconBus bus = new DconBus(0, "01=DL110", "02=DL110:2"))
            {
                string[] seen = new string[2];
                for (byte a = 1; a <= 2; a++)
                {
                    // Run finishes every step before the loop goes on, so the captured a still
                    // names the module in use.
                    Run(Ui.Io(bus, a, "DL110", 6), f => seen[a - 1] = T(f, "txtAIHumid") + " " + T(f, "txtAITemp") + " " + T(f, "txtAIDew") + " " + T(f, "txtAIAmbient"),
                        f => Ui.Get<RadioButton>(f, "rdoF").PerformClick(), f => seen[a - 1] += " " + T(f, "txtAITemp") + " " + T(f, "txtAIDew"));
                }
                // Both protocols must give the same text. In Fahrenheit, 25.00 × 1.8 + 32 = 77.00
                // and 12.24 × 1.8 + 32 = 54.03 after rounding.
                Assert.Equal("045.00 025.00 012.24 300 077.00 054.03", seen[0]);
                Assert.Equal(seen[0], seen[1]);
            }
        }

        [Fact]
        public void Dl120ShowsLightOnlyAndErrorWhenTheModuleStopsAnswering()
        {
            using (DconBus bus = new DconBus(0, "01=DL120"))
            {
                Run(Ui.Io(bus, 1, "DL120", 1), f =>
                {
                    Assert.Equal("300", T(f, "txtAIAmbient"));
                    Assert.Equal("", T(f, "txtAIHumid"));
                    // With the module silent, the form must show Error in place of the reading two
                    // ticks later.
                    bus[1].Silent = true;
                }, f => { }, f => { }, f => Assert.Equal("Error", T(f, "txtAIAmbient")));
            }
        }

        [Fact]
        public void OffsetsStepAndTheReadingsFollow()
        {
            using (DconBus bus = new DconBus(0, "01=DL110"))
            {
                DconDevice d = bus[1];
                Run(Ui.Io(bus, 1, "DL110", 6), f =>
                {
                    // The step starts at 1: Up adds 1.00, then 0.10 after rdo1th, giving 001.10.
                    // Temperature goes down 0.10, then 1.00 after rdo1, giving -001.10. Lux goes
                    // up 10 with rdoLux10 and down 1 with rdoLux1, giving 9.
                    Do(f, "btnHumidityUp_Click");
                    Check(f, "rdo1th");
                    Do(f, "btnHumidityUp_Click");
                    Do(f, "btnTemperatureDown_Click");
                    Check(f, "rdo1");
                    Do(f, "btnTemperatureDown_Click");
                    Check(f, "rdoLux10");
                    Do(f, "btnLux_Up_Offset_Click");
                    Check(f, "rdoLux1");
                    Do(f, "btnLux_Down_Offset_Click");
                    Assert.Equal("001.10 -001.10 009.00", T(f, "txtHumidityOffset") + " " + T(f, "txtTemperatureOffset") + " " + T(f, "txtLuxOffset"));
                    // The offset reaches the module, and two steps later the readings include it:
                    // 45 + 1.1 = 46.10, 25 - 1.1 = 23.90 and 300 + 9 = 309.
                    Assert.Equal(-1.1, d.OffsetTemperature, 6);
                }, f => { }, f => Assert.Equal("046.10 023.90 309", T(f, "txtAIHumid") + " " + T(f, "txtAITemp") + " " + T(f, "txtAIAmbient")));
            }
        }

        [Fact]
        public void Isn301AlarmsAreSetReadBackAndLightTheirLabels()
        {
            using (DconBus bus = new DconBus(0, "03=iSN301:2"))
            {
                DconDevice d = bus[3];
                Run(Ui.Io(bus, 3, "iSN301", 6, 0, 1), f =>
                {
                    // Combo indexes 2 and 1 become the humidity and temperature entries of
                    // AlarmMode. The typed limits and buzzer time reach the module as entered and
                    // are shown back.
                    Ui.Get<ComboBox>(f, "cboHumid").SelectedIndex = 2;
                    Ui.Get<ComboBox>(f, "cboTemp").SelectedIndex = 1;
                    Ui.Get<Control>(f, "txtHumH").Text = "40.5";
                    Ui.Get<Control>(f, "txtTempL").Text = "-5.25";
                    Ui.Get<Control>(f, "txtBuzzer").Text = "7";
                    Ui.Get<CheckBox>(f, "ckHHum").Checked = true;
                    Do(f, "btnSetAlarm_Click");
                    Assert.Equal(new[] { 2, 1, 0, 0, 0, 0 }, d.AlarmMode);
                    Assert.Equal("40.5 -5.25 7 1", d.AlarmHigh[0] + " " + d.AlarmLow[1] + " " + d.BuzzerTime + " " + d.BuzzerEnable);
                    Assert.Equal("40.5", T(f, "txtHumH"));
                }, f => { }, f =>
                {
                    // Humidity 45.00 is above the 40.5 high limit, so the label is red. The -10
                    // offset brings it to 35, so after the latch is cleared the label turns white
                    // on the next tick.
                    Assert.Equal("Red", Ui.Get<Label>(f, "lbHAlarmHumid").BackColor.Name);
                    d.OffsetHumidity = -10;
                    Ui.Call(f, "Clear_Hih_Latch", Ui.Get<Button>(f, "btnHClearHumid"), EventArgs.Empty);
                }, f =>
                {
                    Assert.Equal("White", Ui.Get<Label>(f, "lbHAlarmHumid").BackColor.Name);
                    Ui.Get<RadioButton>(f, "rdoF").PerformClick();
                    Assert.Equal("104", T(f, "txtTempH"));
                    Ui.Get<ComboBox>(f, "cboBuzzer").SelectedIndex = 1;
                    Do(f, "btnSetAlarm_Click");
                    Assert.Equal("251 104 30", d.BuzzerTime + " " + d.AlarmHigh[2] + " " + d.AlarmHigh[3]);
                });
            }
        }

        [Fact]
        public void Isn301DoFollowsItsCheckBoxAndSavesPowerOnAndSafeValues()
        {
            using (DconBus bus = new DconBus(0, "03=iSN301"))
            {
                DconDevice d = bus[3];
                Run(Ui.Io(bus, 3, "iSN301", 6, 0, 1), f =>
                {
                    // Each click toggles DO bit 0. Power-on and safe values are saved while the
                    // output is on, so both stay 1 after the second click turns DO back to 0.
                    CheckBox box = Ui.Get<CheckBox>(f, "cKDO0");
                    Ui.Call(box, "OnClick", EventArgs.Empty);
                    Assert.Equal(1, d.DO);
                    Do(f, "btnPowerOn_Click");
                    Do(f, "btnSafeValue_Click");
                    Ui.Call(box, "OnClick", EventArgs.Empty);
                    Assert.Equal("0 1 1", d.DO + " " + d.PowerOn + " " + d.Safe);
                });
            }
        }

        [Fact]
        public void SetWritesTheWiFiPage()
        {
            using (DconBus bus = new DconBus(0, "01=CL201WF:2"))
            using (frmDL110 f = new frmDL110(Ui.Io(bus, 1, "CL201WF", 6), false))
            {
                Ui.Get<TextBox>(Ui.Get<wifiConfig>(f, "wifiCtrl"), "txtSSID").Text = "Lab";
                // The form is built directly rather than through Run, so Set has written the SSID
                // under key SS by the time it returns.
                Do(f, "btnSetting_Click");
                Assert.Equal("Lab", bus[1].WiFi["SS"]);
            }
        }

        [Fact]
        public void EventLogListsSavesAndClearsCommandsAndClosingSavesTheCommandLog()
        {
            string keep = global::Utility.Document.logPath;
            // logPath is static, so it points at a fresh folder here. Both it and LogProtocol are
            // restored in finally, and the folder is deleted.
            string dir = Path.Combine(Path.GetTempPath(), "dltest" + Guid.NewGuid().ToString("N"));
            global::Utility.Document.logPath = dir;
            LANNOTRA.Utility.LogProtocol = true;
            try
            {
                using (DconBus bus = new DconBus(0, "01=DL110"))
                {
                    CIO io = Ui.Io(bus, 1, "DL110", 6);
                    io.ifDebug = 1;
                    Run(io, f => Ui.Get<CheckBox>(f, "ckLogOption").Checked = true, f =>
                    {
                        ListBox events = Ui.Get<ListBox>(f, "lstEvent");
                        // With ifDebug set and the option checked, lstEvent lists name==>command
                        // ==> reply, and #010 reads channel 0, humidity 45.00.
                        Assert.Contains("ReadAI==>#010 ==> >+045.00", events.Items.Cast<object>().Select(o => o.ToString()));
                        Do(f, "btnSaveEvent_Click");
                        Assert.Contains("#01", File.ReadAllText(Path.Combine(dir, "DL110.log")));
                        Ui.Get<CheckBox>(f, "ckLogOption").Checked = false;
                        Do(f, "btnClear_Click");
                        Assert.Equal(0, events.Items.Count);
                    });
                }
                // The CSV is read after Run returns and the form has closed, and it holds the
                // ReadAI of channel 5 with ambient 300.
                Assert.Contains("DL110,ReadAI,#015,>+00300", File.ReadAllText(Path.Combine(dir, "DL110_0102.csv")));
            }
            finally
            {
                LANNOTRA.Utility.LogProtocol = false;
                global::Utility.Document.logPath = keep;
                Directory.Delete(dir, true);
            }
        }
    }
}
