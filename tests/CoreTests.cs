/*
 * Tests the core I/O path against DconBus modules: return codes from Protocol.Query and CIO.Send,
 * checksum handling, EventCenter config events, the log files under Document.logPath, and the text
 * conversions in LANNOTRA.Utility. Each bus test opens its own DconBus on port 0 and disposes of
 * it at the end. Tests that change static state put it back in a finally block, so later tests on
 * the one test thread start clean.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DconModule;
using LANNOTRA;
using Utility;
using Xunit;

namespace Tests
{
    public class CoreTests
    {
        /// <summary>
        /// Sends a raw command through a CmdDebug titled "test". That title is what the EventCenter
        /// messages and CSV rows below expect.
        /// </summary>
        static short Ask(CIO io, string command, ref string response)
        {
            CmdDebug cmd = new CmdDebug("test");
            return io.Send(ref cmd, command, ref response);
        }

        [Fact]
        public void TwoModulesOnOneBusAnswerTheirNameAndFirmware()
        {
            using (DconBus bus = new DconBus(0, "01=DL110", "02=TSL"))
            {
                CIO io = Ui.Io(bus, 1, "");
                CmdDebug cmd = new CmdDebug("GetName");
                string data = string.Empty;
                // Query puts the reply without its "!01" prefix into data, while cmd keeps the
                // command and the full reply. The same io later reaches module 02 because the
                // address travels inside the command string.
                Assert.Equal(0, Protocol.Query(io, ref cmd, "$01M", ref data));
                Assert.Equal("DL110", data);
                Assert.Equal("$01M", cmd.command);
                Assert.Equal("!01DL110", cmd.response);
                Assert.Equal(0, Protocol.Query(io, ref cmd, "$02M", ref data));
                Assert.Equal("TSL", data);
                Assert.Equal(0, Protocol.Query(io, ref cmd, "$02F", ref data));
                // ToFirmware gives 0 for text it cannot parse, so a nonzero value means $02F
                // returned a readable firmware string.
                Assert.NotEqual(0, LANNOTRA.Utility.ToFirmware(data));
            }
        }

        [Fact]
        public void ChecksumIsAddedAndCheckedBothWays()
        {
            using (DconBus bus = new DconBus(0, "01=DL110"))
            {
                CIO io = Ui.Io(bus, 1, "DL110");
                string response = string.Empty;
                // Host on, module off: the answer carries no checksum.
                io.checksum = true;
                Assert.Equal(-3, Ask(io, "$01M", ref response));
                // The module's FF bit 6 turns its checksum on.
                io.checksum = false;
                // %0101000640 keeps address 01 and sets FF to 0x40, and 0 means the module
                // accepted it.
                Assert.Equal(0, Ask(io, "%0101000640", ref response));
                // Once its checksum is on, the module does not answer a command sent without one,
                // so the host gets -1, the code for no reply.
                Assert.Equal(-1, Ask(io, "$01M", ref response));
                io.checksum = true;
                Assert.Equal(0, Ask(io, "$01M", ref response));
                Assert.Equal("!01DL110", response);
            }
        }

        [Fact]
        public void ErrorPaths()
        {
            List<string> events = new List<string>();
            // EventCenter.doConfigEvent is static, so this handler is removed in finally, or it
            // would keep collecting events from later tests.
            EventCenter.ConfigEventHandler handler = (grade, title, message) => events.Add(grade + " " + title + " " + message);
            EventCenter.doConfigEvent += handler;
            try
            {
                using (DconBus bus = new DconBus(0, "01=DL110"))
                {
                    CIO io = Ui.Io(bus, 1, "DL110");
                    string response = string.Empty;
                    // No module is at 05, so there is no reply and the code is -1. $01Z draws ?01,
                    // which gives -2. Each raises a grade-0 event whose message is the command,
                    // then ==>, then the reply (empty when nothing came back).
                    Assert.Equal(-1, Ask(io, "$05M", ref response));
                    Assert.Equal(-2, Ask(io, "$01Z", ref response));
                    Assert.Equal(new[] { "0 test $05M ==> ", "0 test $01Z ==> ?01" }, events);

                    events.Clear();
                    // Offline, Send gives -4 and raises no event. An unopenable port gives the
                    // same -4 plus a grade-2 event.
                    io.isOffline = true;
                    Assert.Equal(-4, Ask(io, "$01M", ref response));
                    Assert.Empty(events);

                    io.isOffline = false;
                    io.port = "127.0.0.1:1";
                    Assert.Equal(-4, Ask(io, "$01M", ref response));
                    Assert.Equal("2 test 127.0.0.1:1 cannot be opened", Assert.Single(events));
                }
            }
            finally
            {
                EventCenter.doConfigEvent -= handler;
            }
        }

        [Fact]
        public void CommandLogIsSavedAndListedAndTextLogAppends()
        {
            string saved = Document.logPath;
            // A fresh folder keeps the expected file contents exact.
            Document.logPath = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid().ToString("N"));
            try
            {
                using (DconBus bus = new DconBus(0, "01=DL110"))
                {
                    CIO io = Ui.Io(bus, 1, "DL110");
                    string response = string.Empty;
                    // $01F is sent with LogProtocol off and $01M with it on. The CSV then holds
                    // only the $01M row, as module, title, command, reply.
                    Ask(io, "$01F", ref response);
                    LANNOTRA.Utility.LogProtocol = true;
                    Ask(io, "$01M", ref response);
                    LANNOTRA.Utility.LogProtocol = false;
                    io.SaveServiceCmd(Document.logPath, "DL110_0102.csv", "DL110");
                    Assert.Equal(new[] { "DL110,test,$01M,!01DL110" }, File.ReadAllLines(Path.Combine(Document.logPath, "DL110_0102.csv")));
                    ModTable.UpdateModbusRegisterSupportModuleList();
                    Assert.Equal(new[] { "DL110" }, File.ReadAllLines(Path.Combine(Document.logPath, "ModbusRegisterSupportModuleList.txt")));
                    // TLog appends one line per call, with the text after a leading part, hence
                    // EndsWith.
                    Document.TLog("DL110", "first");
                    Document.TLog("DL110", "second");
                    string[] lines = File.ReadAllLines(Path.Combine(Document.logPath, "DL110.log"));
                    Assert.Equal(2, lines.Length);
                    Assert.EndsWith(" second", lines[1]);
                }
            }
            finally
            {
                LANNOTRA.Utility.LogProtocol = false;
                Document.logPath = saved;
            }
        }

        [Fact]
        public void Conversions()
        {
            // The integer part is padded to 3 digits and the decimals rounded to 2, with the sign
            // ahead of the padding: 23.456 gives 023.46 and -5.2 gives -005.20.
            Assert.Equal("023.46", LANNOTRA.Utility.Float2Str(23.456f, 3, 2));
            Assert.Equal("-005.20", LANNOTRA.Utility.Double2Str(-5.2, 3, 2));
            Assert.Equal(12.5f, LANNOTRA.Utility.Str2Float("12.5"));
            Assert.Equal(0f, LANNOTRA.Utility.Str2Float("abc"));
            // The digits 1 and 02 go to the high and low byte, giving 0x0102.
            Assert.Equal(0x0102, LANNOTRA.Utility.ToFirmware("A1.02"));
            Assert.Equal(0, LANNOTRA.Utility.ToFirmware("??"));
            byte[] bits = new byte[6];
            // Bits are written least significant first: 0x25 is 100101, so bits[0], bits[2] and
            // bits[5] are 1.
            Protocol.toBinary(0x25, 6, bits);
            Assert.Equal(new byte[] { 1, 0, 1, 0, 0, 1 }, bits);
        }
    }
}
