using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// The eight counter channels: their modes read once with ~AACC, their values with #AAN on
    /// every timer tick; Clear sends $AACN for the selected channel.
    /// </summary>
    public class frmRemote8K84 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ListView lvCounter;
        private System.Windows.Forms.ColumnHeader colChannel;
        private System.Windows.Forms.ColumnHeader colMode;
        private System.Windows.Forms.ColumnHeader colValue;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Timer timer1;

        private CIO gIO;
        private bool offLine;
        private ChCntConfig chConfig = new ChCntConfig();

        /// <summary>
        /// Offline, the modes are not read, the timer stays off and Clear sends nothing.
        /// </summary>
        public frmRemote8K84(CIO io, bool ifOffline)
        {
            InitializeComponent();
            gIO = io;
            offLine = ifOffline;
            if (!ifOffline)
            {
                ReadConfig();
                timer1.Enabled = true;
            }
        }

        /// <summary>
        /// ~AACC answers !AA, the format byte, then one mode byte per channel, all in hex.
        /// </summary>
        private void ReadConfig()
        {
            CmdDebug cmd = new CmdDebug("GetCounterConfig");
            string data = string.Empty;
            if (Protocol.Query(gIO, ref cmd, "~" + gIO.address.ToString("X2") + "CC", ref data) == 0)
            {
                chConfig.formatBit = Convert.ToByte(data.Substring(0, 2), 16);
                for (int i = 0; i < 8; i++)
                {
                    chConfig.configBit[i] = Convert.ToByte(data.Substring(2 + 2 * i, 2), 16);
                    lvCounter.Items[i].SubItems[1].Text = chConfig.configBit[i].ToString("X2");
                }
            }
        }

        /// <summary>
        /// #AAN answers >hhhhhhhh. The first read that fails ends the pass, so a module that stops
        /// answering holds the window for one timeout only.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            CmdDebug cmd = new CmdDebug("GetCounter");
            string data = string.Empty;
            for (int i = 0; i < 8; i++)
            {
                if (Protocol.Query(gIO, ref cmd, "#" + gIO.address.ToString("X2") + i, ref data) != 0) break;
                lvCounter.Items[i].SubItems[2].Text = Convert.ToUInt32(data, 16).ToString();
            }
        }

        private void btnClear_Click(object sender, System.EventArgs e)
        {
            if (offLine || lvCounter.SelectedIndices.Count == 0) return;
            CmdDebug cmd = new CmdDebug("ClearCounter");
            string data = string.Empty;
            Protocol.Query(gIO, ref cmd, "$" + gIO.address.ToString("X2") + "C" + lvCounter.SelectedIndices[0], ref data);
        }

        private void btnExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lvCounter = new System.Windows.Forms.ListView();
            this.colChannel = new System.Windows.Forms.ColumnHeader();
            this.colMode = new System.Windows.Forms.ColumnHeader();
            this.colValue = new System.Windows.Forms.ColumnHeader();
            this.btnClear = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lvCounter
            // 
            this.lvCounter.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colChannel,
            this.colMode,
            this.colValue});
            this.lvCounter.FullRowSelect = true;
            this.lvCounter.HideSelection = false;
            this.lvCounter.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            new System.Windows.Forms.ListViewItem(new string[] { "0", "", "" }),
            new System.Windows.Forms.ListViewItem(new string[] { "1", "", "" }),
            new System.Windows.Forms.ListViewItem(new string[] { "2", "", "" }),
            new System.Windows.Forms.ListViewItem(new string[] { "3", "", "" }),
            new System.Windows.Forms.ListViewItem(new string[] { "4", "", "" }),
            new System.Windows.Forms.ListViewItem(new string[] { "5", "", "" }),
            new System.Windows.Forms.ListViewItem(new string[] { "6", "", "" }),
            new System.Windows.Forms.ListViewItem(new string[] { "7", "", "" })});
            this.lvCounter.Location = new System.Drawing.Point(12, 12);
            this.lvCounter.MultiSelect = false;
            this.lvCounter.Name = "lvCounter";
            this.lvCounter.Size = new System.Drawing.Size(276, 190);
            this.lvCounter.TabIndex = 0;
            this.lvCounter.View = System.Windows.Forms.View.Details;
            // 
            // colChannel
            // 
            this.colChannel.Text = "Channel";
            this.colChannel.Width = 70;
            // 
            // colMode
            // 
            this.colMode.Text = "Mode";
            this.colMode.Width = 70;
            // 
            // colValue
            // 
            this.colValue.Text = "Value";
            this.colValue.Width = 110;
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(12, 212);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 25);
            this.btnClear.TabIndex = 1;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(213, 212);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 25);
            this.btnExit.TabIndex = 2;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmRemote8K84
            // 
            this.ClientSize = new System.Drawing.Size(300, 250);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.lvCounter);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmRemote8K84";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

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
