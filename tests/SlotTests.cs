/*
 * Opens the slot-module forms frmI8017H and frmI8012W through their plugins with a CIO that gives
 * the module ID, its channel count and its slot, and checks the channel lines in lstAI. Values
 * follow the same slot and channel fraction rule as the PAC tests, at a full scale of 0.1 by
 * default and 10 at gain index 2. Each check first pumps 700 ms so the form can refresh.
 */
using System;
using System.Windows.Forms;
using LANNOTRA;
using pac_i9017Net;
using Xunit;

namespace Tests
{
    public class SlotTests
    {
        static CIO Io(string id, short aiCh, int slot)
        {
            CIO io = new CIO();
            io.module.ID = id;
            io.module.aiCh = aiCh;
            io.slotLocate = slot;
            return io;
        }

        static ListBox.ObjectCollection Items(Form f)
        {
            return Ui.Get<ListBox>(f, "lstAI").Items;
        }

        [Fact]
        public void I8017HShowsTheModulesChannelsInTheChosenRange()
        {
            // Slot 2 is single-ended and slot 3 differential, so the same 8-channel module lists
            // 16 lines on slot 2 and 8 on slot 3.
            Pac9017Module.EnableSingleEnd(2, 1);
            Pac9017Module.EnableSingleEnd(3, 0);
            // On slot 2, CH15 is 0.3 + 0.15 = 0.45 of 0.1; after gain index 2, CH0 is 0.3 of 10,
            // shown as 2.99997.
            Ui.Run<frmI8017H>(() => new I8017H().Execute(Io("8017H", 8, 2), false),
                f => { Ui.Pump(700); Assert.Equal(16, Items(f).Count); Assert.Equal("CH15: 0.04500", Items(f)[15]); Ui.Get<ComboBox>(f, "cboGain").SelectedIndex = 2; },
                f => { Ui.Pump(700); Assert.Equal("CH0: 2.99997", Items(f)[0]); });
            using (frmI8017H f = new frmI8017H(Io("8017H", 8, 3)))
            {
                Assert.Equal(8, Items(f).Count);
            }
        }

        [Fact]
        public void I8012WShowsItsChannelsInTheChosenRange()
        {
            // On slot 2, CH3 is 0.33: 0.033 by default and 3.29997 at gain index 2.
            Ui.Run<frmI8012W>(() => new I8012W().Execute(Io("8012W", 4, 2), false),
                f => { Ui.Pump(700); Assert.Equal(4, Items(f).Count); Assert.Equal("CH3: 0.03300", Items(f)[3]); Ui.Get<ComboBox>(f, "cboGain").SelectedIndex = 2; },
                f => { Ui.Pump(700); Assert.Equal("CH3: 3.29997", Items(f)[3]); });
        }

        [Fact]
        public void I8012WAnswersTheHostWhileOpen()
        {
            I8012W p = new I8012W();
            CIO io = Io("8012W", 4, 2);
            Ui.Run<frmI8012W>(() => p.Execute(io, false), f =>
            {
                Ui.Pump(700);
                Assert.True(p.CanUpdate());
                Assert.Same(io, p.GetIO());
                Ui.Get<ComboBox>(f, "cboGain").SelectedIndex = 2;
                // Update refreshes at once with the new gain: CH1 is 0.31 of 10, shown as 3.10007.
                p.Update();
                Assert.Equal("CH1: 3.10007", Items(f)[1]);
                // Group 4 goes to the status bar as "title==>message"; group 1 and exception
                // messages become message boxes, caught in Ui.Messages.
                p.OnConfigEvent(4, "Read", "done");
                Assert.Equal("Read==>done", Ui.Get<StatusBar>(f, "statusBar").Text);
                p.OnConfigEvent(1, "Note", "boxed");
                p.OnExceptionMessage("Src", "oops");
                Assert.Equal(new[] { "Note: boxed", "Src: oops" }, Ui.Messages);
                // Shutdown closes and disposes the form.
                p.Shutdown();
                Assert.True(f.IsDisposed);
            });
        }

        [Fact]
        public void ASlotWithoutTheModuleReportsInitsErrorAndReadsNothing()
        {
            // Init fails on slot 8, so no channels are listed; the 8017H form shows the raw -1
            // while the 8012W form names ID_ERROR and CanUpdate then returns false.
            Ui.Run<frmI8017H>(() => new I8017H().Execute(Io("8017H", 8, 8), false), f =>
            {
                Ui.Pump(700);
                Assert.Equal("Init of slot 8 failed: -1", Ui.Get<Label>(f, "lblStatus").Text);
                Assert.Empty(Items(f));
            });
            I8012W p = new I8012W();
            Ui.Run<frmI8012W>(() => p.Execute(Io("8012W", 4, 8), false), f =>
            {
                Ui.Pump(700);
                Assert.Equal("Init of slot 8 failed: ID_ERROR", Ui.Get<StatusBar>(f, "statusBar").Text);
                Assert.Empty(Items(f));
                Assert.False(p.CanUpdate());
            });
        }
    }
}
