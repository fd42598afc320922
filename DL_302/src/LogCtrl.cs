/*
 * Shows and controls the data logger of the module at gIO.address by sending @-prefixed queries
 * through Protocol.Query. The constructor reads the status, record count and period once. After
 * that, timer1 rereads the status and count every 1000 ms, unless the page was built offline. Each
 * Start, Stop or Set click writes a command and then reads the affected values back. Every command
 * starts with the address as two uppercase hex digits, so address 5 gives @05DLS.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using LANNOTRA;

namespace LogCtrl
{
    /// <summary>
    /// The module's data logger: its status (@AADLS) and record count (@AADLN), refreshed each
    /// second while the page is shown, Start/Stop (@AADLC1/0) and the period (@AADLP hhmmss).
    /// </summary>
    public class logCtrl : UserControl
    {
        private CIO gIO;
        private System.Windows.Forms.Label lbStatus;
        private System.Windows.Forms.TextBox txtStatus;
        private System.Windows.Forms.Label lbRecords;
        private System.Windows.Forms.TextBox txtRecords;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Button btnStop;
        private System.Windows.Forms.Label lbPeriod;
        private System.Windows.Forms.TextBox txtPeriod;
        private System.Windows.Forms.Button btnSetPeriod;
        private System.Windows.Forms.Timer timer1;

        public logCtrl(CIO io, bool ifOffline)
        {
            InitializeComponent();
            gIO = io;
            GetLogger();
            GetPeriod();
            // When ifOffline is true the timer is never started, so only the reads above fill the
            // boxes.
            timer1.Enabled = !ifOffline;
        }

        private void GetLogger()
        {
            CmdDebug cmddebug = new CmdDebug("GetLogger");
            string data = string.Empty;
            string aa = gIO.address.ToString("X2");
            if (Protocol.Query(gIO, ref cmddebug, "@" + aa + "DLS", ref data) == 0)
            {
                // Only a reply of exactly "01" shows Running; any other successful reply shows
                // Stopped.
                txtStatus.Text = data == "01" ? "Running" : "Stopped";
            }
            // The same data string is reused for the second query; a failed query leaves the
            // record box unchanged.
            if (Protocol.Query(gIO, ref cmddebug, "@" + aa + "DLN", ref data) == 0)
            {
                // The count comes back as hex, so a reply of "1A" shows 26.
                txtRecords.Text = Convert.ToUInt32(data, 16).ToString();
            }
        }

        private void GetPeriod()
        {
            CmdDebug cmddebug = new CmdDebug("GetLoggerPeriod");
            string data = string.Empty;
            // A reply shorter than six characters is ignored, which keeps the box as it was.
            if (Protocol.Query(gIO, ref cmddebug, "@" + gIO.address.ToString("X2") + "DLP", ref data) == 0 && data.Length >= 6)
            {
                // A reply of 013000 becomes 01:30:00, and any characters past the sixth are
                // dropped.
                txtPeriod.Text = data.Substring(0, 2) + ":" + data.Substring(2, 2) + ":" + data.Substring(4, 2);
            }
        }

        /// <summary>
        /// Sends a logger command; a failure is raised as a configuration error.
        /// </summary>
        private void SetLogger(string name, string command)
        {
            CmdDebug cmddebug = new CmdDebug(name);
            string data = string.Empty;
            // Callers pass only the command body, and the prefix is added here: "DLC1" at address
            // 1 becomes "@01DLC1".
            command = "@" + gIO.address.ToString("X2") + command;
            if (Protocol.Query(gIO, ref cmddebug, command, ref data) != 0)
            {
                // The report carries the full command with its prefix. No status is returned, so
                // callers reread the module either way.
                EventCenter.RaiseConfig(3, name, command);
            }
        }

        private void btnStart_Click(object sender, System.EventArgs e)
        {
            SetLogger("StartLogger", "DLC1");
            // The reread shows what the module now reports, not what was asked for.
            GetLogger();
        }

        private void btnStop_Click(object sender, System.EventArgs e)
        {
            SetLogger("StopLogger", "DLC0");
            GetLogger();
        }

        /// <summary>
        /// The period is typed as hh:mm:ss.
        /// </summary>
        private void btnSetPeriod_Click(object sender, System.EventArgs e)
        {
            try
            {
                string[] part = txtPeriod.Text.Split(':');
                // Each field is rewritten as two digits, so typing 1:5:0 sends DLP010500. Fewer
                // than three fields, or a field that is not a number, throws, and the catch below
                // reports it.
                SetLogger("SetLoggerPeriod", "DLP" + Convert.ToInt32(part[0]).ToString("00") + Convert.ToInt32(part[1]).ToString("00") + Convert.ToInt32(part[2]).ToString("00"));
                // The period is read back after sending, so the box shows what the module holds
                // whether or not the write succeeded.
                GetPeriod();
            }
            catch (Exception exc)
            {
                EventCenter.Raise(exc.Message, "Set logger period error");
            }
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Polling is skipped while the page is hidden, but the timer keeps ticking.
            if (this.Visible) GetLogger();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lbStatus = new System.Windows.Forms.Label();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.lbRecords = new System.Windows.Forms.Label();
            this.txtRecords = new System.Windows.Forms.TextBox();
            this.btnStart = new System.Windows.Forms.Button();
            this.btnStop = new System.Windows.Forms.Button();
            this.lbPeriod = new System.Windows.Forms.Label();
            this.txtPeriod = new System.Windows.Forms.TextBox();
            this.btnSetPeriod = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lbStatus
            // 
            this.lbStatus.Location = new System.Drawing.Point(9, 17);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(106, 21);
            this.lbStatus.Text = "Logging Status";
            // 
            // txtStatus
            // 
            this.txtStatus.Location = new System.Drawing.Point(121, 15);
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.Size = new System.Drawing.Size(122, 23);
            this.txtStatus.TabIndex = 1;
            // 
            // lbRecords
            // 
            this.lbRecords.Location = new System.Drawing.Point(9, 46);
            this.lbRecords.Name = "lbRecords";
            this.lbRecords.Size = new System.Drawing.Size(106, 21);
            this.lbRecords.Text = "Records";
            // 
            // txtRecords
            // 
            this.txtRecords.Location = new System.Drawing.Point(121, 44);
            this.txtRecords.Name = "txtRecords";
            this.txtRecords.ReadOnly = true;
            this.txtRecords.Size = new System.Drawing.Size(122, 23);
            this.txtRecords.TabIndex = 2;
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(273, 14);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(75, 25);
            this.btnStart.TabIndex = 3;
            this.btnStart.Text = "Start";
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // btnStop
            // 
            this.btnStop.Location = new System.Drawing.Point(354, 14);
            this.btnStop.Name = "btnStop";
            this.btnStop.Size = new System.Drawing.Size(75, 25);
            this.btnStop.TabIndex = 4;
            this.btnStop.Text = "Stop";
            this.btnStop.Click += new System.EventHandler(this.btnStop_Click);
            // 
            // lbPeriod
            // 
            this.lbPeriod.Location = new System.Drawing.Point(9, 75);
            this.lbPeriod.Name = "lbPeriod";
            this.lbPeriod.Size = new System.Drawing.Size(106, 21);
            this.lbPeriod.Text = "Period";
            // 
            // txtPeriod
            // 
            this.txtPeriod.Location = new System.Drawing.Point(121, 73);
            this.txtPeriod.Name = "txtPeriod";
            this.txtPeriod.Size = new System.Drawing.Size(122, 23);
            this.txtPeriod.TabIndex = 5;
            // 
            // btnSetPeriod
            // 
            this.btnSetPeriod.Location = new System.Drawing.Point(273, 72);
            this.btnSetPeriod.Name = "btnSetPeriod";
            this.btnSetPeriod.Size = new System.Drawing.Size(75, 25);
            this.btnSetPeriod.TabIndex = 6;
            this.btnSetPeriod.Text = "Set";
            this.btnSetPeriod.Click += new System.EventHandler(this.btnSetPeriod_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // logCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnSetPeriod);
            this.Controls.Add(this.txtPeriod);
            this.Controls.Add(this.lbPeriod);
            this.Controls.Add(this.btnStop);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.txtRecords);
            this.Controls.Add(this.lbRecords);
            this.Controls.Add(this.txtStatus);
            this.Controls.Add(this.lbStatus);
            this.Name = "logCtrl";
            this.Size = new System.Drawing.Size(450, 120);
            this.ResumeLayout(false);
        }

        private IContainer components = null;

        /// <summary>
        /// Disposing components also disposes timer1, which was created into it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
