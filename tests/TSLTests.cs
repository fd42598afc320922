/*
 * Opens the TSL and TSLR6 forms through the TSL plugin against a DconBus module and compares their
 * check boxes with the module's DI and DO bits. States reads the boxes from prefix0 upward into a
 * string, so box 0, bit 0, comes first. Each check first pumps 700 ms so the form has time to poll
 * the bus.
 */
using System;
using System.Windows.Forms;
using DconModule;
using LANNOTRA;
using Xunit;

namespace Tests
{
    public class TSLTests
    {
        static string States(Form f, string prefix, int count)
        {
            string s = "";
            for (int i = 0; i < count; i++) s += Ui.Get<CheckBox>(f, prefix + i).Checked ? "1" : "0";
            return s;
        }

        [Fact]
        public void FourDIShowTheirStatesAndFollowAChange()
        {
            using (DconBus bus = new DconBus(0, "02=TSL"))
            {
                // 0x5 sets bits 0 and 2, shown as "1010"; changing it to 0xA flips every box.
                bus[2].DI = 0x5;
                Ui.Run<frmTSL>(() => new TSL().Execute(Ui.Io(bus, 2, "TSL", 0, 4), false),
                    f => { Ui.Pump(700); Assert.Equal("1010", States(f, "chkDI", 4)); bus[2].DI = 0xA; },
                    f => { Ui.Pump(700); Assert.Equal("0101", States(f, "chkDI", 4)); });
            }
        }

        [Fact]
        public void OtherDICountShowsRelaysAndAClickSwitchesOnlyThatRelay()
        {
            using (DconBus bus = new DconBus(0, "03=TSLR6"))
            {
                // 0x21 sets bits 0 and 5, shown as "100001".
                bus[3].DO = 0x21;
                Ui.Run<frmTSLR6>(() => new TSL().Execute(Ui.Io(bus, 3, "TSLR6", 0, 0, 6), false), f =>
                {
                    Ui.Pump(700);
                    Assert.Equal("100001", States(f, "chkDO", 6));
                    CheckBox ch2 = Ui.Get<CheckBox>(f, "chkDO2");
                    ch2.Checked = true;
                    // Clicking box 2 checked sets bit 2, 0x21 to 0x25, and clicking it unchecked
                    // clears just that bit again.
                    Ui.Call(f, "chkDO_Click", ch2, EventArgs.Empty);
                    Assert.Equal(0x25, bus[3].DO);
                    ch2.Checked = false;
                    Ui.Call(f, "chkDO_Click", ch2, EventArgs.Empty);
                    Assert.Equal(0x21, bus[3].DO);
                });
            }
        }

        [Fact]
        public void OfflineTheFormsOpenAndDoNoIO()
        {
            int events = 0;
            // Counts every config event while the offline forms run; none may be raised, not even
            // by a relay click.
            EventCenter.ConfigEventHandler count = (g, t, m) => events++;
            EventCenter.doConfigEvent += count;
            try
            {
                CIO io = new CIO();
                io.port = "127.0.0.1:1";
                io.module.diCh = 4;
                // A diCh of 4 opens frmTSL and a diCh of 0 opens frmTSLR6; there is no bus behind
                // loopback port 1.
                Ui.Run<frmTSL>(() => new TSL().Execute(io, true), f => Ui.Pump(700));
                io.module.diCh = 0;
                Ui.Run<frmTSLR6>(() => new TSL().Execute(io, true), f =>
                {
                    Ui.Pump(700);
                    Ui.Call(f, "chkDO_Click", Ui.Get<CheckBox>(f, "chkDO1"), EventArgs.Empty);
                });
            }
            finally
            {
                EventCenter.doConfigEvent -= count;
            }
            Assert.Equal(0, events);
        }

        [Fact]
        public void AModuleThatStopsAnsweringLeavesTheStatesShown()
        {
            using (DconBus bus = new DconBus(0, "02=TSL"))
            {
                bus[2].DI = 0x6;
                // Once the module stops answering, 1200 ms of polling still shows 0x6 as "0110".
                Ui.Run<frmTSL>(() => new TSL().Execute(Ui.Io(bus, 2, "TSL", 0, 4), false),
                    f => { Ui.Pump(700); bus[2].Silent = true; },
                    f => { Ui.Pump(1200); Assert.Equal("0110", States(f, "chkDI", 4)); });
            }
        }
    }
}
