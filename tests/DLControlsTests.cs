/*
 * Checks the configuration, BLE name, logger and host watchdog controls inside frmDL110 against
 * DconBus modules, calling their click handlers directly. Three tests build the form without
 * showing it, so each handler has finished before the next assertion. The watchdog test runs the
 * form through Ui.Run, so the form's ticks pass between steps.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using DconModule;
using LANNOTRA;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The configuration, BLE, logger and host watchdog controls as frmDL110 hosts them.
    /// </summary>
    public class DLControlsTests
    {
        /// <summary>
        /// Finds the field named control on owner, then the child named name inside it.
        /// </summary>
        static Control Part(object owner, string control, string name)
        {
            return Ui.Get<Control>(Ui.Get<object>(owner, control), name);
        }

        [Fact]
        public void ConfigurationShownAndSetKeepsTheFormTalking()
        {
            using (DconBus bus = new DconBus(0, "01=DL110"))
            {
                bus[1].ResponseDelay = 3;
                CIO io = Ui.Io(bus, 1, "DL110", 6);
                frmDL110 form = new frmDL110(io, false);
                // The constructor reads the module: address in two hex digits, baud as text, and
                // the response delay of 3.
                Assert.Equal("01", Part(form, "ioConfig", "txtAddress").Text);
                Assert.Equal("9600", Part(form, "ioConfig", "cboBaud").Text);
                Assert.Equal("3", Part(form, "ioConfig", "txtDelay").Text);

                Part(form, "ioConfig", "txtAddress").Text = "07";
                ((ComboBox)Part(form, "ioConfig", "cboBaud")).SelectedIndex = 4;
                ((ComboBox)Part(form, "ioConfig", "cboChecksum")).SelectedIndex = 1;
                ((ComboBox)Part(form, "ioConfig", "cboParity")).SelectedIndex = 1;
                Part(form, "ioConfig", "txtDelay").Text = "10";
                // After Set the module answers at 07 with CC 0x47, FF 0x40 (the checksum bit) and
                // delay 10. io follows to address 7, 19200 baud and checksum, so the ReadAI below
                // still gets the ambient 300.
                Ui.Call(form, "btnSetting_Click", null, EventArgs.Empty);
                DconDevice module = bus[7];
                Assert.Equal(0x47, module.CC);
                Assert.Equal(0x40, module.FF);
                Assert.Equal(10, module.ResponseDelay);
                Assert.True(io.address == 7 && io.baudRate == 19200 && io.checksum && io.CC == 0x47);
                Ui.Call(form, "ReadAI");
                Assert.Equal("300", Ui.Get<TextBox>(form, "txtAIAmbient").Text);
                form.Dispose();

                CIO offline = Ui.Io(bus, 7, "DL110", 6);
                offline.isOffline = true;
                form = new frmDL110(offline, true);
                // "22" is read as hex 0x22. Offline, only io changes: the form stays open and the
                // module keeps address 7.
                Part(form, "ioConfig", "txtAddress").Text = "22";
                Ui.Call(form, "btnSetting_Click", null, EventArgs.Empty);
                Assert.True(offline.address == 0x22 && !form.IsDisposed);
                Assert.Equal(7, module.Address);
                form.Dispose();
            }
        }

        [Fact]
        public void BleNameReadAndSetFromItsOwnButton()
        {
            using (DconBus bus = new DconBus(0, "07=DL302BLE:2"))
            {
                frmDL110 form = new frmDL110(Ui.Io(bus, 7, "DL302BLE", 6), false);
                Assert.Equal("DL302BLE", Part(form, "ble", "txtName").Text);
                Part(form, "ble", "txtName").Text = "Shed 2";
                // The BLE control's own Set handler writes the name, space included, to the
                // module.
                Ui.Call(Ui.Get<object>(form, "ble"), "btnSet_Click", null, EventArgs.Empty);
                Assert.Equal("Shed 2", bus[7].BleName);
                form.Dispose();
            }
        }

        [Fact]
        public void LoggerStatusRecordsPeriodStartStop()
        {
            using (DconBus bus = new DconBus(0, "01=DL110"))
            {
                frmDL110 form = new frmDL110(Ui.Io(bus, 1, "DL110", 6), false);
                object log = Ui.Get<object>(form, "log");
                Assert.Equal("Stopped 0 00:00:10", Part(form, "log", "txtStatus").Text + " " + Part(form, "log", "txtRecords").Text + " " + Part(form, "log", "txtPeriod").Text);
                Part(form, "log", "txtPeriod").Text = "00:00:01";
                Ui.Call(log, "btnSetPeriod_Click", null, EventArgs.Empty);
                Ui.Call(log, "btnStart_Click", null, EventArgs.Empty);
                Assert.Equal("Running", Part(form, "log", "txtStatus").Text);
                // With a 1-second period, 2.1 s allows exactly 2 records before Stop, one per full
                // second, and the module and txtRecords agree.
                Thread.Sleep(2100);
                Ui.Call(log, "btnStop_Click", null, EventArgs.Empty);
                Assert.Equal("Stopped", Part(form, "log", "txtStatus").Text);
                Assert.Equal(2u, bus[1].LoggerRecords);
                Assert.Equal("2", Part(form, "log", "txtRecords").Text);
                form.Dispose();
            }
        }

        [Fact]
        public void HostWatchdogSetFedWhileTheFormRunsAndStatusShown()
        {
            using (DconBus bus = new DconBus(0, "03=iSN301:2"))
            {
                DconDevice module = bus[3];
                Ui.Run<frmDL110>(() => new DL_302().Execute(Ui.Io(bus, 3, "iSN301", 6, 0, 1), false),
                    form => Ui.Call(form, "frmDL110_Activated", null, EventArgs.Empty),
                    form =>
                    {
                        ((CheckBox)Part(form, "wdt", "chkEnable")).Checked = true;
                        ((NumericUpDown)Part(form, "wdt", "nudTimeout")).Value = 0.5m;
                        Ui.Call(Ui.Get<object>(form, "wdt"), "btnSet_Click", null, EventArgs.Empty);
                        Assert.True(module.WdtEnabled && module.WdtTimeout == 5);
                    },
                    form => { },
                    form => { },
                    form =>
                    {
                        // Two empty steps let ticks pass first, and the module must still not have
                        // timed out while the form runs.
                        Assert.False(module.WdtTimedOut);
                        Assert.Equal("OK", Part(form, "wdt", "txtStatus").Text);
                        module.WdtTimedOut = true;
                    },
                    form =>
                    {
                        // The form shows the timed-out flag on the next tick, and after Clear the
                        // status reads OK as soon as the handler returns.
                        Assert.Equal("Timed out", Part(form, "wdt", "txtStatus").Text);
                        Ui.Call(Ui.Get<object>(form, "wdt"), "btnClear_Click", null, EventArgs.Empty);
                        Assert.Equal("OK", Part(form, "wdt", "txtStatus").Text);
                    });
            }
        }
    }
}
