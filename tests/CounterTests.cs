/*
 * Drives the 8-channel counter form opened by DCON_8K_84.Execute against an 8084W at address 05.
 * It reads the lvCounter list, where column 1 shows each channel's mode byte in hex and column 2
 * its count. The tests check that counts refresh, that Clear resets only the selected channel, and
 * how a null module and offline mode are handled.
 */
using System;
using System.Windows.Forms;
using DconModule;
using LANNOTRA;
using Xunit;

namespace Tests
{
    public class CounterTests
    {
        static string Cell(Form f, int ch, int col)
        {
            return Ui.Get<ListView>(f, "lvCounter").Items[ch].SubItems[col].Text;
        }

        [Fact]
        public void EightChannelsShowModeAndRefreshedValue()
        {
            using (DconBus bus = new DconBus(0, "05=8084W"))
            {
                bus[5].CounterConfig = new byte[] { 0, 1, 2, 3, 3, 2, 1, 0 };
                Ui.Run<frmRemote8K84>(() => new DCON_8K_84().Execute(Ui.Io(bus, 5, "8084W"), false), f =>
                {
                    // The form refreshes by itself while messages are pumped, and every count must
                    // have grown after a further 700 ms.
                    Ui.Pump(700);
                    long[] first = new long[8];
                    for (int ch = 0; ch < 8; ch++)
                    {
                        Assert.Equal(bus[5].CounterConfig[ch].ToString("X2"), Cell(f, ch, 1));
                        first[ch] = long.Parse(Cell(f, ch, 2));
                    }
                    Ui.Pump(700);
                    for (int ch = 0; ch < 8; ch++) Assert.True(long.Parse(Cell(f, ch, 2)) > first[ch]);
                });
            }
        }

        [Fact]
        public void ClearZeroesTheSelectedChannelOnly()
        {
            using (DconBus bus = new DconBus(0, "05=8084W"))
            {
                Ui.Run<frmRemote8K84>(() => new DCON_8K_84().Execute(Ui.Io(bus, 5, "8084W"), false), f =>
                {
                    Ui.Pump(1000);
                    DateTime[] before = (DateTime[])bus[5].CounterCleared.Clone();
                    Ui.Get<ListView>(f, "lvCounter").Items[2].Selected = true;
                    Ui.Call(f, "btnClear_Click", null, EventArgs.Empty);
                    // Only channel 2's CounterCleared stamp may change. After the next refresh its
                    // count, restarted at the clear, must be below channel 1's.
                    for (int ch = 0; ch < 8; ch++) Assert.Equal(ch == 2, bus[5].CounterCleared[ch] != before[ch]);
                    Ui.Pump(700);
                    Assert.True(long.Parse(Cell(f, 2, 2)) < long.Parse(Cell(f, 1, 2)));
                });
            }
        }

        [Fact]
        public void ANullModuleIsReportedThroughEventCenter()
        {
            string raised = null;
            EventCenter.ExceptionHandler report = (s, m) => raised = s;
            EventCenter.ExceptionEvent += report;
            CIO io = new CIO();
            io.module = null;
            // With no module, Execute reports "Load Form Failed" through ExceptionEvent rather
            // than opening the form.
            new DCON_8K_84().Execute(io, false);
            EventCenter.ExceptionEvent -= report;
            Assert.Equal("Load Form Failed", raised);
        }

        [Fact]
        public void OfflineTheFormOpensWithNoIO()
        {
            int events = 0;
            EventCenter.ConfigEventHandler count = (g, t, m) => events++;
            EventCenter.doConfigEvent += count;
            CIO io = new CIO();
            io.port = "127.0.0.1:1";
            // Offline, neither opening the form nor Clear may try the unopenable port, which would
            // raise a config event as in CoreTests.ErrorPaths, so the count stays 0.
            Ui.Run<frmRemote8K84>(() => new DCON_8K_84().Execute(io, true), f =>
            {
                Ui.Pump(700);
                Ui.Get<ListView>(f, "lvCounter").Items[0].Selected = true;
                Ui.Call(f, "btnClear_Click", null, EventArgs.Empty);
            });
            EventCenter.doConfigEvent -= count;
            Assert.Equal(0, events);
        }
    }
}
