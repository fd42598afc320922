/*
 * Runs a repeated command test on one port. btnStart_Click checks the inputs, fills a fresh logPtn
 * and filePtn, and starts tmrLoop. Each tick that reaches the send time calls Exchange, which
 * returns an errType that indexes typeNames, and then WriteLog, which adds a line to the list and,
 * by the save settings, rolls log files under Document.logPath. Finish stops the timer, marks the
 * run finished and closes any open file. It is reached from the Stop button, from closing the
 * form, after the last loop or on an ending error.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Utility;

namespace LANNOTRA
{
    /// <summary>
    /// Sends one command on one port a number of times at an interval and logs each answer with
    /// its time; logPtn and filePtn hold the run's state as their comments define.
    /// </summary>
    public class frm_Logger : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label lbPort;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.Label lbCommand;
        private System.Windows.Forms.TextBox txtCommand;
        private System.Windows.Forms.Label lbLoop;
        private System.Windows.Forms.TextBox txtLoop;
        private System.Windows.Forms.Label lbInterval;
        private System.Windows.Forms.TextBox txtInterval;
        private System.Windows.Forms.Label lbCompare;
        private System.Windows.Forms.TextBox txtCompare;
        private System.Windows.Forms.ComboBox cboCompareMode;
        private System.Windows.Forms.Label lbSaveMode;
        private System.Windows.Forms.ComboBox cboSaveMode;
        private System.Windows.Forms.ComboBox cboSaveInterval;
        private System.Windows.Forms.CheckBox chkDefaultName;
        private System.Windows.Forms.TextBox txtFileName;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Label lbCounts;
        private System.Windows.Forms.ListBox lstLog;
        private System.Windows.Forms.Timer tmrLoop;

        /// <summary>
        /// Indexed by errType: 0 timeout, 1 port cannot be opened, 2 failed or wrong answer, 3
        /// passed only on the retry, 4 pass.
        /// </summary>
        private static readonly string[] typeNames = { "Timeout", "No respond", "Fail", "Warning", "Pass" };
        /// <summary>
        /// Sizes in KB for cboSaveInterval entries 3 to 7, read as sizeLimits[saveInterval - 3];
        /// entry 4 gives 8 * 1024 = 8192 bytes.
        /// </summary>
        private static readonly long[] sizeLimits = { 1, 8, 16, 32, 64 };
        private LogPattern logPtn;
        private FilePattern filePtn;
        /// <summary>
        /// Counts one per tick that sends, so a retry in compare mode 1 is not counted again; the
        /// run ends when it reaches sendLoopCnt.
        /// </summary>
        private uint sentCnt;
        /// <summary>
        /// Milliseconds from the start of one send to the next; 0 is accepted and sends on every
        /// timer tick.
        /// </summary>
        private uint cmdInterval;

        public frm_Logger()
        {
            InitializeComponent();
        }

        private void btnStart_Click(object sender, EventArgs e)
        {
            uint loops;
            // The interval is parsed straight into the field. A file name is needed only when
            // saving (save mode above 0) without the default name.
            if (this.txtCommand.Text.Length == 0 || !uint.TryParse(this.txtLoop.Text, out loops) || loops == 0
                || !uint.TryParse(this.txtInterval.Text, out this.cmdInterval) || (this.cboSaveMode.SelectedIndex > 0 && !this.chkDefaultName.Checked && this.txtFileName.Text.Length == 0))
            {
                MessageBox.Show("Type the command, a loop count above 0, the interval in ms and, when saving under a given name, the file name.", "Logger");
                return;
            }
            // Each start builds new patterns, so nothing from an earlier run's patterns is reused.
            this.logPtn = new LogPattern();
            this.logPtn.io = new CIO();
            this.logPtn.io.port = this.txtPort.Text;
            this.logPtn.cmdPtn = new CmdDebug("Logger");
            this.logPtn.cmdPtn.command = this.txtCommand.Text;
            this.logPtn.comparedStr = this.txtCompare.Text;
            this.logPtn.compareMode = (short)this.cboCompareMode.SelectedIndex;
            this.logPtn.sendLoopCnt = loops;
            this.filePtn = new FilePattern();
            this.filePtn.saveMode = (short)this.cboSaveMode.SelectedIndex;
            this.filePtn.saveInterval = (short)this.cboSaveInterval.SelectedIndex;
            this.filePtn.ifDefaultName = this.chkDefaultName.Checked;
            this.filePtn.fileName = this.txtFileName.Text;
            this.sentCnt = 0;
            this.lstLog.Items.Clear();
            ShowCounts();
            // Sending happens in tmrLoop_Tick; the buttons swap so only Stop works during a run.
            this.btnStart.Enabled = false;
            this.btnStop.Enabled = true;
            this.tmrLoop.Start();
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            Finish();
        }

        private void frm_Logger_FormClosing(object sender, FormClosingEventArgs e)
        {
            Finish();
        }

        /// <summary>
        /// Sends when nextCmdTicks has come. Compare mode 0 ends the run at the first timeout or
        /// error; mode 1 sends a failed command once more, counts it only when that fails too
        /// (a pass on the retry is a warning) and runs to the last loop.
        /// </summary>
        private void tmrLoop_Tick(object sender, EventArgs e)
        {
            // Whole milliseconds, the same unit as cmdInterval and nextCmdTicks.
            long now = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            // The timer ticks every 10 ms, so most ticks return here until the send time; finished
            // also stops a tick that was already queued when Finish ran.
            if (this.logPtn.finished || now < this.logPtn.nextCmdTicks)
            {
                return;
            }
            this.logPtn.preTicks = now;
            // The next send is timed from the start of this one, so a slow exchange shortens the
            // wait, and one longer than the interval makes the next tick send at once.
            this.logPtn.nextCmdTicks = now + this.cmdInterval;
            this.sentCnt++;
            this.logPtn.errType = Exchange();
            // Mode 1 example: a timeout (0) is logged and the command sent again; a pass then
            // becomes 3 and is not counted, while a second timeout is logged and counted once.
            if (this.logPtn.compareMode == 1 && (this.logPtn.errType == 0 || this.logPtn.errType == 2))
            {
                WriteLog();
                this.logPtn.errType = Exchange();
                if (this.logPtn.errType == 4)
                {
                    this.logPtn.errType = 3;
                }
            }
            WriteLog();
            // Only the final result of each send is counted.
            if (this.logPtn.errType == 0)
            {
                this.logPtn.timeoutCnt++;
            }
            else if (this.logPtn.errType == 2)
            {
                this.logPtn.errorCnt++;
            }
            ShowCounts();
            // errType 1 ends the run in either mode. Finish runs before the message box so the
            // timer does not keep sending while the box is open.
            if (this.logPtn.errType == 1)
            {
                Finish();
                MessageBox.Show(this.logPtn.io.port + " cannot be opened.", "Logger");
            }
            else if ((this.logPtn.compareMode == 0 && this.logPtn.errType < 3) || this.sentCnt >= this.logPtn.sendLoopCnt)
            {
                Finish();
            }
        }

        /// <summary>
        /// Sends the command once and returns its errType. With a compare string the answer must
        /// equal it; without one any valid answer passes.
        /// </summary>
        private short Exchange()
        {
            string response = string.Empty;
            // Status -1 is taken as a timeout and -4 as a port that cannot be opened; any other
            // status goes on to the answer check.
            short status = this.logPtn.io.Send(ref this.logPtn.cmdPtn, this.logPtn.cmdPtn.command, ref response);
            if (status == -1)
            {
                return 0;
            }
            if (status == -4)
            {
                return 1;
            }
            // Example: with compare string "OK" only an answer equal to "OK" passes, whatever the
            // status; with no compare string, status 0 passes.
            if (this.logPtn.comparedStr.Length > 0 ? response != this.logPtn.comparedStr : status != 0)
            {
                return 2;
            }
            return 4;
        }

        /// <summary>
        /// Adds the last exchange with its time to the list and, unless saveMode is 0, to the
        /// log file. A new file is started at the first line after the file's time stamp or
        /// size limit has passed.
        /// </summary>
        private void WriteLog()
        {
            DateTime now = DateTime.Now;
            // Time to the millisecond, command, answer and the result name from typeNames.
            string line = now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "  " + this.logPtn.cmdPtn.command + " => " + this.logPtn.cmdPtn.response + "  " + typeNames[this.logPtn.errType];
            this.lstLog.Items.Add(line);
            // Scrolls so the newest line stays in view.
            this.lstLog.TopIndex = this.lstLog.Items.Count - 1;
            if (this.filePtn.saveMode == 0)
            {
                return;
            }
            // Mode 1 follows the save interval; mode 2 starts a file each hour; mode 3 each hour
            // and also when the save interval's size is passed.
            short interval = this.filePtn.saveMode == 1 ? this.filePtn.saveInterval : (short)2;
            // The stamp names the period a file belongs to: a day, a quarter-day (the day plus
            // hour / 4, so 13:00 gives 3 and 12:00 to 15:59 share a file) or an hour. Size entries
            // get an empty stamp, so only the size starts a new file.
            string stamp = interval == 0 ? now.ToString("yyyyMMdd") : interval == 1 ? now.ToString("yyyyMMdd") + now.Hour / 4 : interval == 2 ? now.ToString("yyyyMMddHH") : "";
            // Size limits apply only in modes 1 and 3 with a size entry chosen; mode 2 and the
            // time entries never roll on size.
            long limit = this.filePtn.saveMode != 2 && this.filePtn.saveInterval >= 3 ? sizeLimits[this.filePtn.saveInterval - 3] * 1024 : long.MaxValue;
            // The length is checked before writing, so a file can pass its limit by one line. A
            // stamp change, as at the top of an hour, closes the file.
            if (this.filePtn.useLog != null && (stamp != this.filePtn.fileStamp || this.filePtn.useLog.BaseStream.Length > limit))
            {
                this.filePtn.useLog.Close();
                this.filePtn.useLog = null;
            }
            if (this.filePtn.useLog == null)
            {
                // A given name is used as is for the first file; after that fileStamp is set, so
                // each later file gets the open time before the extension, as in
                // log_MM-dd-yyyy_HH-mm-ss-fff.txt.
                string time = now.ToString("MM-dd-yyyy_HH-mm-ss-fff");
                string name = this.filePtn.fileName;
                if (this.filePtn.ifDefaultName)
                {
                    // The port's ':', '/' and '\' become '_' so it can be part of a file name;
                    // port COM1 gives a name ending _COM1.log.
                    name = time + "_" + this.logPtn.io.port.Replace(':', '_').Replace('/', '_').Replace('\\', '_') + ".log";
                }
                else if (this.filePtn.fileStamp != null)
                {
                    name = Path.GetFileNameWithoutExtension(name) + "_" + time + Path.GetExtension(name);
                }
                Directory.CreateDirectory(Document.logPath);
                // Opened for append, so an existing name is added to. AutoFlush puts each line in
                // the file at once, which also keeps BaseStream.Length current for the size check.
                this.filePtn.useLog = new StreamWriter(Path.Combine(Document.logPath, name), true);
                this.filePtn.useLog.AutoFlush = true;
                this.filePtn.fileStamp = stamp;
            }
            this.filePtn.useLog.WriteLine(line);
        }

        private void Finish()
        {
            this.tmrLoop.Stop();
            this.logPtn.finished = true;
            // The writer is set to null after closing, so a second call, as from Stop and then
            // closing the form, does not close it again.
            if (this.filePtn.useLog != null)
            {
                this.filePtn.useLog.Close();
                this.filePtn.useLog = null;
            }
            this.btnStart.Enabled = true;
            this.btnStop.Enabled = false;
        }

        private void ShowCounts()
        {
            // Timeout and Error count the final result of each send, as tmrLoop_Tick tallies them.
            this.lbCounts.Text = "Sent " + this.sentCnt + "/" + this.logPtn.sendLoopCnt + "   Timeout " + this.logPtn.timeoutCnt + "   Error " + this.logPtn.errorCnt;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// tmrLoop's 10 ms interval only sets how often the send time is checked; the spacing
        /// between sends comes from the interval box.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbPort = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.lbCommand = new System.Windows.Forms.Label();
            this.txtCommand = new System.Windows.Forms.TextBox();
            this.lbLoop = new System.Windows.Forms.Label();
            this.txtLoop = new System.Windows.Forms.TextBox();
            this.lbInterval = new System.Windows.Forms.Label();
            this.txtInterval = new System.Windows.Forms.TextBox();
            this.lbCompare = new System.Windows.Forms.Label();
            this.txtCompare = new System.Windows.Forms.TextBox();
            this.cboCompareMode = new System.Windows.Forms.ComboBox();
            this.lbSaveMode = new System.Windows.Forms.Label();
            this.cboSaveMode = new System.Windows.Forms.ComboBox();
            this.cboSaveInterval = new System.Windows.Forms.ComboBox();
            this.chkDefaultName = new System.Windows.Forms.CheckBox();
            this.txtFileName = new System.Windows.Forms.TextBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.lbCounts = new System.Windows.Forms.Label();
            this.lstLog = new System.Windows.Forms.ListBox();
            this.tmrLoop = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lbPort
            // 
            this.lbPort.Location = new System.Drawing.Point(9, 12);
            this.lbPort.Name = "lbPort";
            this.lbPort.Size = new System.Drawing.Size(90, 21);
            this.lbPort.Text = "Port";
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(100, 10);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(130, 23);
            this.txtPort.TabIndex = 0;
            this.txtPort.Text = "COM1";
            // 
            // lbCommand
            // 
            this.lbCommand.Location = new System.Drawing.Point(245, 12);
            this.lbCommand.Name = "lbCommand";
            this.lbCommand.Size = new System.Drawing.Size(90, 21);
            this.lbCommand.Text = "Command";
            // 
            // txtCommand
            // 
            this.txtCommand.Location = new System.Drawing.Point(336, 10);
            this.txtCommand.Name = "txtCommand";
            this.txtCommand.Size = new System.Drawing.Size(130, 23);
            this.txtCommand.TabIndex = 1;
            // 
            // lbLoop
            // 
            this.lbLoop.Location = new System.Drawing.Point(9, 41);
            this.lbLoop.Name = "lbLoop";
            this.lbLoop.Size = new System.Drawing.Size(90, 21);
            this.lbLoop.Text = "Loop count";
            // 
            // txtLoop
            // 
            this.txtLoop.Location = new System.Drawing.Point(100, 39);
            this.txtLoop.Name = "txtLoop";
            this.txtLoop.Size = new System.Drawing.Size(130, 23);
            this.txtLoop.TabIndex = 2;
            this.txtLoop.Text = "10";
            // 
            // lbInterval
            // 
            this.lbInterval.Location = new System.Drawing.Point(245, 41);
            this.lbInterval.Name = "lbInterval";
            this.lbInterval.Size = new System.Drawing.Size(90, 21);
            this.lbInterval.Text = "Interval (ms)";
            // 
            // txtInterval
            // 
            this.txtInterval.Location = new System.Drawing.Point(336, 39);
            this.txtInterval.Name = "txtInterval";
            this.txtInterval.Size = new System.Drawing.Size(130, 23);
            this.txtInterval.TabIndex = 3;
            this.txtInterval.Text = "1000";
            // 
            // lbCompare
            // 
            this.lbCompare.Location = new System.Drawing.Point(9, 70);
            this.lbCompare.Name = "lbCompare";
            this.lbCompare.Size = new System.Drawing.Size(90, 21);
            this.lbCompare.Text = "Compare";
            // 
            // txtCompare
            // 
            this.txtCompare.Location = new System.Drawing.Point(100, 68);
            this.txtCompare.Name = "txtCompare";
            this.txtCompare.Size = new System.Drawing.Size(130, 23);
            this.txtCompare.TabIndex = 4;
            // 
            // cboCompareMode
            // 
            this.cboCompareMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboCompareMode.Items.AddRange(new object[] { "Early stop", "Late stop, retry once" });
            this.cboCompareMode.Location = new System.Drawing.Point(245, 68);
            this.cboCompareMode.Name = "cboCompareMode";
            this.cboCompareMode.Size = new System.Drawing.Size(221, 23);
            this.cboCompareMode.TabIndex = 5;
            this.cboCompareMode.SelectedIndex = 0;
            // 
            // lbSaveMode
            // 
            this.lbSaveMode.Location = new System.Drawing.Point(9, 99);
            this.lbSaveMode.Name = "lbSaveMode";
            this.lbSaveMode.Size = new System.Drawing.Size(90, 21);
            this.lbSaveMode.Text = "Save";
            // 
            // cboSaveMode
            // 
            this.cboSaveMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSaveMode.Items.AddRange(new object[] { "No file", "One file per device", "A file each hour", "Hour and device" });
            this.cboSaveMode.Location = new System.Drawing.Point(100, 97);
            this.cboSaveMode.Name = "cboSaveMode";
            this.cboSaveMode.Size = new System.Drawing.Size(130, 23);
            this.cboSaveMode.TabIndex = 6;
            this.cboSaveMode.SelectedIndex = 0;
            // 
            // cboSaveInterval
            // 
            this.cboSaveInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSaveInterval.Items.AddRange(new object[] { "New file each day", "Each 4 hours", "Each hour", "Over 1K", "Over 8K", "Over 16K", "Over 32K", "Over 64K" });
            this.cboSaveInterval.Location = new System.Drawing.Point(245, 97);
            this.cboSaveInterval.Name = "cboSaveInterval";
            this.cboSaveInterval.Size = new System.Drawing.Size(221, 23);
            this.cboSaveInterval.TabIndex = 7;
            this.cboSaveInterval.SelectedIndex = 0;
            // 
            // chkDefaultName
            // 
            this.chkDefaultName.Checked = true;
            this.chkDefaultName.Location = new System.Drawing.Point(9, 126);
            this.chkDefaultName.Name = "chkDefaultName";
            this.chkDefaultName.Size = new System.Drawing.Size(221, 21);
            this.chkDefaultName.TabIndex = 8;
            this.chkDefaultName.Text = "Default file name, or:";
            // 
            // txtFileName
            // 
            this.txtFileName.Location = new System.Drawing.Point(245, 126);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.Size = new System.Drawing.Size(221, 23);
            this.txtFileName.TabIndex = 9;
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(9, 155);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 25);
            this.btnStart.TabIndex = 10;
            this.btnStart.Text = "Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Enabled = false;
            this.btnStop.Location = new System.Drawing.Point(90, 155);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 25);
            this.btnStop.TabIndex = 11;
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // lbCounts
            // 
            this.lbCounts.Location = new System.Drawing.Point(180, 159);
            this.lbCounts.Name = "lbCounts";
            this.lbCounts.Size = new System.Drawing.Size(286, 21);
            // 
            // lstLog
            // 
            this.lstLog.Location = new System.Drawing.Point(9, 186);
            this.lstLog.Name = "lstLog";
            this.lstLog.Size = new System.Drawing.Size(457, 225);
            this.lstLog.TabIndex = 12;
            // 
            // tmrLoop
            // 
            this.tmrLoop.Interval = 10;
            this.tmrLoop.Tick += new System.EventHandler(this.tmrLoop_Tick);
            // 
            // frm_Logger
            // 
            this.ClientSize = new System.Drawing.Size(475, 420);
            this.Controls.Add(this.lbPort);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.lbCommand);
            this.Controls.Add(this.txtCommand);
            this.Controls.Add(this.lbLoop);
            this.Controls.Add(this.txtLoop);
            this.Controls.Add(this.lbInterval);
            this.Controls.Add(this.txtInterval);
            this.Controls.Add(this.lbCompare);
            this.Controls.Add(this.txtCompare);
            this.Controls.Add(this.cboCompareMode);
            this.Controls.Add(this.lbSaveMode);
            this.Controls.Add(this.cboSaveMode);
            this.Controls.Add(this.cboSaveInterval);
            this.Controls.Add(this.chkDefaultName);
            this.Controls.Add(this.txtFileName);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.lbCounts);
            this.Controls.Add(this.lstLog);
            this.Name = "frm_Logger";
            this.Text = "Logger";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frm_Logger_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
