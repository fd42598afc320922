/*
 * Tests the main form, the splash form and the path from the main form to each plugin. Main gives
 * every test a frmMain whose port field points at a DconBus on the loopback address; Set fills the
 * address and module fields that the Search and Open handlers read, and Last returns the newest
 * line of the message list, where errors and plugin failures are shown. Handlers are called
 * directly, and Ui.Run catches the form a handler opens so its type and CIO can be checked.
 */
using System;
using System.Windows.Forms;
using DCON_Utility;
using DconModule;
using LANNOTRA;
using Xunit;

namespace Tests
{
    public class MainTests
    {
        static frmMain Main(DconBus bus)
        {
            frmMain main = new frmMain();
            Ui.Get<TextBox>(main, "txtPort").Text = "127.0.0.1:" + bus.Port;
            return main;
        }

        static void Set(frmMain main, string address, string module)
        {
            Ui.Get<TextBox>(main, "txtAddress").Text = address;
            Ui.Get<ComboBox>(main, "cboModule").Text = module;
        }

        static string Last(frmMain main)
        {
            ListBox list = Ui.Get<ListBox>(main, "lstMessage");
            return list.Items[list.Items.Count - 1].ToString();
        }

        [Fact]
        public void SplashClosesItself()
        {
            // The splash form closes and disposes itself within 3 s of pumping, with no call from
            // the test.
            frmBMP splash = new frmBMP();
            splash.Show();
            Ui.Pump(3000);
            Assert.True(splash.IsDisposed);
        }

        [Fact]
        public void SearchFillsTheModuleOrSaysNoneAnswers()
        {
            using (DconBus bus = new DconBus(0, "02=iSN301:2"))
            using (frmMain main = Main(bus))
            {
                // The CC value set on the bus module is what the search is expected to read back
                // and show as the baud.
                bus[2].CC = 0x0A;
                Set(main, "02", "");
                Ui.Call(main, "btnSearch_Click", null, EventArgs.Empty);
                Assert.Equal("iSN301", Ui.Get<ComboBox>(main, "cboModule").Text);
                Assert.Equal("A1.02", Ui.Get<TextBox>(main, "txtFirmware").Text);
                Assert.Equal("2", Ui.Get<TextBox>(main, "txtProtocol").Text);
                Assert.Equal("115200", Ui.Get<ComboBox>(main, "cboBaud").Text);
                // Address 09 has no module, so the search reports it and also clears the module
                // name left by the search before.
                Set(main, "09", "");
                Ui.Call(main, "btnSearch_Click", null, EventArgs.Empty);
                Assert.Contains("No module answers at address 09", Last(main));
                Assert.Equal("", Ui.Get<ComboBox>(main, "cboModule").Text);
            }
        }

        [Fact]
        public void OpenRunsThePluginOfEachKind()
        {
            // Each entry is an address, a module ID and the form type expected, split on spaces;
            // the 8017H and 8012W entries use address 00 and have no module on the bus.
            string[] kinds = { "01 DL110 frmDL110", "03 TSL frmTSL", "04 TSLR6 frmTSLR6", "05 8084W frmRemote8K84", "00 8017H frmI8017H", "00 8012W frmI8012W" };
            using (DconBus bus = new DconBus(0, "01=DL110", "03=TSL", "04=TSLR6", "05=8084W"))
            using (frmMain main = Main(bus))
            {
                try
                {
                    foreach (bool offline in new bool[] { false, true })
                    {
                        // Offline, debug and protocol logging follow one flag, so the second pass
                        // shows each setting reaching the plugin's CIO and the static LogProtocol.
                        Ui.Get<CheckBox>(main, "ckOffline").Checked = offline;
                        Ui.Get<CheckBox>(main, "ckDebug").Checked = offline;
                        Ui.Get<CheckBox>(main, "ckLogProtocol").Checked = offline;
                        foreach (string kind in kinds)
                        {
                            string[] k = kind.Split(' ');
                            Set(main, k[0], k[1]);
                            Ui.Run<Form>(() => Ui.Call(main, "btnOpen_Click", null, EventArgs.Empty), f =>
                            {
                                Assert.Equal(k[2], f.GetType().Name);
                                CIO io = Ui.Get<CIO>(f, "gIO");
                                Assert.Equal(k[1], io.module.ID);
                                Assert.Equal(offline, io.isOffline);
                                Assert.Equal(offline ? 1 : 0, io.ifDebug);
                                Assert.Equal(offline, LANNOTRA.Utility.LogProtocol);
                            });
                        }
                    }
                }
                finally
                {
                    // LogProtocol is static, so it is reset whatever the outcome, keeping later
                    // tests from logging.
                    LANNOTRA.Utility.LogProtocol = false;
                }
            }
        }

        [Fact]
        public void UnknownModuleAndPluginFailureAreShown()
        {
            using (DconBus bus = new DconBus(0))
            using (frmMain main = Main(bus))
            {
                Set(main, "01", "XYZ");
                Ui.Call(main, "btnOpen_Click", null, EventArgs.Empty);
                Assert.Contains("Unknown module \"XYZ\"", Last(main));
                // Plugin failures come in through EventCenter and are listed as "title: message".
                EventCenter.Raise("8017H Load Form Failed", "no slot");
                Assert.Equal("8017H Load Form Failed: no slot", Last(main));
            }
        }

        [Fact]
        public void LoggerOpensTheLogger()
        {
            using (DconBus bus = new DconBus(0))
            using (frmMain main = Main(bus))
            {
                // The Logger button opens a frm_Logger.
                Ui.Run<Form>(() => Ui.Call(main, "btnLogger_Click", null, EventArgs.Empty), f => Assert.Equal("frm_Logger", f.GetType().Name));
            }
        }
    }
}
