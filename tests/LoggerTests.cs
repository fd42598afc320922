/*
 * Drives the logger form through its own fields and button handlers against a DconBus on the
 * loopback address, then checks the list of sent lines, the counters and the finished flag of the
 * form's logPtn state, and the files written under Utility.Document.logPath. Start is the one way
 * a run begins: it fills every field and then calls btnStart_Click, so each run sees a full set of
 * settings and none is left over from the run before. Runs go on in the background, so each check
 * after Start first waits on finished through Wait, which pumps the message loop between polls.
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
    public class LoggerTests
    {
        /// <summary>
        /// mode, save and saveInterval are combo box indexes, not values; the default-name box is
        /// ticked only when name is empty, so passing a name makes the run use it.
        /// </summary>
        static void Start(frm_Logger f, string port, string command, int loops, int interval, string compare, int mode, int save = 0, int saveInterval = 0, string name = "")
        {
            Ui.Get<TextBox>(f, "txtPort").Text = port;
            Ui.Get<TextBox>(f, "txtCommand").Text = command;
            Ui.Get<TextBox>(f, "txtLoop").Text = loops.ToString();
            Ui.Get<TextBox>(f, "txtInterval").Text = interval.ToString();
            Ui.Get<TextBox>(f, "txtCompare").Text = compare;
            Ui.Get<ComboBox>(f, "cboCompareMode").SelectedIndex = mode;
            Ui.Get<ComboBox>(f, "cboSaveMode").SelectedIndex = save;
            Ui.Get<ComboBox>(f, "cboSaveInterval").SelectedIndex = saveInterval;
            Ui.Get<CheckBox>(f, "chkDefaultName").Checked = name == "";
            Ui.Get<TextBox>(f, "txtFileName").Text = name;
            Ui.Call(f, "btnStart_Click", null, EventArgs.Empty);
        }

        static LogPattern State(frm_Logger f)
        {
            return Ui.Get<LogPattern>(f, "logPtn");
        }

        static string[] Lines(frm_Logger f)
        {
            return Ui.Get<ListBox>(f, "lstLog").Items.Cast<string>().ToArray();
        }

        static void Wait(Func<bool> done)
        {
            // Polls at most 500 times with 20 ms of pumping each, about 10 s, and returns quietly
            // when time runs out, leaving the caller's asserts to report it.
            for (int i = 0; i < 500 && !done(); i++) Ui.Pump(20);
        }

        static DateTime Time(string line)
        {
            // Every log line starts with a 23-character timestamp in this format, so the time of a
            // send can be read back from the list.
            return DateTime.ParseExact(line.Substring(0, 23), "yyyy-MM-dd HH:mm:ss.fff", null);
        }

        [Fact]
        public void SendsTheLoopAtTheIntervalCountsByCompareModeAndStops()
        {
            using (DconBus bus = new DconBus(0, "01=DL110"))
            {
                string port = "127.0.0.1:" + bus.Port;
                // The first lambda opens the form through the Logger plugin and each later one
                // gets that form, so each step starts the run that the following step waits on.
                Ui.Run<frm_Logger>(() => new Logger().Execute(new CIO(), false),
                    f => Start(f, port, "$01M", 3, 200, "!01DL110", 0),
                    f =>
                    {
                        Wait(() => State(f).finished);
                        string[] lines = Lines(f);
                        Assert.True(State(f).finished);
                        Assert.Equal(3, lines.Length);
                        Assert.EndsWith("$01M => !01DL110  Pass", lines[2]);
                        // Three sends 200 ms apart put two intervals, about 400 ms, between the
                        // first and third line; the 300 ms bound still needs the interval to be
                        // kept while leaving room for timer delay.
                        Assert.True((Time(lines[2]) - Time(lines[0])).TotalMilliseconds >= 300);
                        // Late stop: each wrong answer is sent once more, counted, and the run goes on.
                        Start(f, port, "$01M", 2, 0, "!01X", 1);
                    },
                    f =>
                    {
                        Wait(() => State(f).finished);
                        // Two loops and two misses give errorCnt 2 and, with each miss sent again,
                        // four lines.
                        Assert.Equal(2u, State(f).errorCnt);
                        Assert.Equal(4, Lines(f).Length);
                        // Early stop: the first error ends the run.
                        Start(f, port, "$01M", 5, 0, "!01X", 0);
                    },
                    f =>
                    {
                        Wait(() => State(f).finished);
                        Assert.Equal(1u, State(f).errorCnt);
                        Assert.Single(Lines(f));
                        // Address 02 has no module on the bus, so the first send times out; the
                        // empty compare string gives nothing to compare.
                        Start(f, port, "$02M", 5, 0, "", 0);
                    },
                    f =>
                    {
                        Wait(() => State(f).finished);
                        Assert.Equal(1u, State(f).timeoutCnt);
                        Assert.EndsWith("Timeout", Lines(f)[0]);
                        // A run of 1000 sends at 50 ms, far longer than the next step lets it go.
                        Start(f, port, "$01M", 1000, 50, "", 0);
                    },
                    f =>
                    {
                        Ui.Call(f, "btnStop_Click", null, EventArgs.Empty);
                        // Lines are counted just after the stop; 200 more ms of pumping, four
                        // intervals, must add none, and a count below 1000 shows the run ended
                        // early.
                        int sent = Lines(f).Length;
                        Ui.Pump(200);
                        Assert.True(State(f).finished);
                        Assert.InRange(sent, 1, 999);
                        Assert.Equal(sent, Lines(f).Length);
                    });
            }
        }

        [Fact]
        public void SavesByModeUnderTheDefaultOrGivenNameAndStartsANewFileBySize()
        {
            string saved = Utility.Document.logPath;
            // A unique temporary folder keeps this test's files apart; the finally block deletes
            // it and puts the shared path back for other tests.
            Utility.Document.logPath = Path.Combine(Path.GetTempPath(), "LoggerTests" + Guid.NewGuid().ToString("N"));
            try
            {
                using (DconBus bus = new DconBus(0, "01=DL110"))
                using (frm_Logger f = new frm_Logger())
                {
                    string port = "127.0.0.1:" + bus.Port;
                    Func<bool> run = () => State(f).finished;
                    Start(f, port, "$01M", 3, 0, "", 0);
                    Wait(run);
                    // Save mode 0 writes nothing, so not even the folder is made.
                    Assert.False(Directory.Exists(Utility.Document.logPath));
                    // 60 lines of 48 bytes, a new file once one passes 1K: 22 + 22 + 16 lines.
                    Start(f, port, "$01M", 60, 0, "", 0, 1, 3);
                    Wait(run);
                    string[] files = Directory.GetFiles(Utility.Document.logPath).OrderBy(n => n).ToArray();
                    // With 48-byte lines, 21 lines come to 1008 bytes and 22 to 1056, which is why
                    // each full file holds 22.
                    Assert.Equal(3, files.Length);
                    // The default name is built from the start time, the host and the bus port.
                    Assert.Matches(@"^\d\d-\d\d-\d{4}_\d\d-\d\d-\d\d-\d{3}_127\.0\.0\.1_\d+\.log$", Path.GetFileName(files[0]));
                    Assert.Equal(new[] { 22, 22, 16 }, files.Select(n => File.ReadAllLines(n).Length));
                    // The file holds the same text as the list, line for line from the start.
                    Assert.Equal(Lines(f)[0], File.ReadAllLines(files[0])[0]);
                    // Save mode 2 with a given name puts every line of the run into that one file.
                    Start(f, port, "$01M", 2, 0, "", 0, 2, 0, "run.log");
                    Wait(run);
                    Assert.Equal(Lines(f), File.ReadAllLines(Path.Combine(Utility.Document.logPath, "run.log")));
                }
            }
            finally
            {
                if (Directory.Exists(Utility.Document.logPath)) Directory.Delete(Utility.Document.logPath, true);
                Utility.Document.logPath = saved;
            }
        }

        [Fact]
        public void EmptyCommandAndPortThatDoesNotOpenAreReported()
        {
            Ui.Run<frm_Logger>(() => new Logger().Execute(new CIO(), false),
                f => Start(f, "127.0.0.1:1", "", 1, 0, "", 0),
                f =>
                {
                    // An empty command is refused with a message before any port is opened.
                    Assert.Contains(Ui.Messages, m => m.Contains("Type the command"));
                    Start(f, "127.0.0.1:1", "$01M", 1, 0, "", 0);
                },
                f =>
                {
                    // Nothing answers on loopback port 1, so opening fails, is reported, and the
                    // run still ends with finished set.
                    Wait(() => Ui.Messages.Any(m => m.Contains("127.0.0.1:1 cannot be opened")));
                    Assert.Contains(Ui.Messages, m => m.Contains("127.0.0.1:1 cannot be opened"));
                    Assert.True(State(f).finished);
                });
        }
    }
}
