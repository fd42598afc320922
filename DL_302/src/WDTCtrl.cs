/*
 * Reads and writes the host watchdog of the module at gIO.address with ~-prefixed queries through
 * Protocol.Query. The constructor reads the setting and the status. wdtEnabled is changed only by
 * GetWDT, and it decides whether UpdateWDT sends the host-OK message. Set writes the enable flag
 * and timeout, then rereads both; Clear rereads only the status. There is no timer here, so the
 * status box refreshes only when UpdateWDT or a button runs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using LANNOTRA;

namespace WDTCtrl
{
    /// <summary>
    /// The module's host watchdog: enable and timeout (~AA3EVV, read with ~AA2), its status (~AA0)
    /// and Clear (~AA1). While enabled the host feeds it with ~** through UpdateWDT.
    /// </summary>
    public class WDTCtrl : UserControl
    {
        private CIO gIO;
        private System.Windows.Forms.CheckBox chkEnable;
        private System.Windows.Forms.Label lbTimeout;
        private System.Windows.Forms.NumericUpDown nudTimeout;
        private System.Windows.Forms.Button btnSet;
        private System.Windows.Forms.Label lbStatus;
        private System.Windows.Forms.TextBox txtStatus;
        private System.Windows.Forms.Button btnClear;

        // Whether the module's watchdog is on, as last read or set.
        private bool wdtEnabled = false;

        public WDTCtrl(CIO io, bool ifOffline)
        {
            InitializeComponent();
            gIO = io;
            GetWDT();
            GetStatus();
        }

        /// <summary>
        /// Sends host OK (~**) when the watchdog is on, then shows its status. The form's monitor
        /// loop calls this on every pass.
        /// </summary>
        public void UpdateWDT()
        {
            CmdDebug cmddebug = new CmdDebug("HostOK");
            string response = string.Empty;
            // The ~** message carries no address and its reply is not checked. After a failed Set,
            // wdtEnabled still holds the last value read.
            if (wdtEnabled) gIO.Send(ref cmddebug, "~**", ref response);
            GetStatus();
        }

        private void GetWDT()
        {
            CmdDebug cmddebug = new CmdDebug("GetWDT");
            string data = string.Empty;
            // The reply is one enable character followed by two hex digits of timeout in tenths of
            // a second; shorter replies are ignored.
            if (Protocol.Query(gIO, ref cmddebug, "~" + gIO.address.ToString("X2") + "2", ref data) == 0 && data.Length >= 3)
            {
                wdtEnabled = data[0] == '1';
                chkEnable.Checked = wdtEnabled;
                // For example, hex 32 is 50 tenths and shows as 5.0. No byte exceeds FF, which is
                // 25.5, the box's Maximum, so the assignment stays in range.
                nudTimeout.Value = Convert.ToByte(data.Substring(1, 2), 16) / 10m;
            }
        }

        private void GetStatus()
        {
            CmdDebug cmddebug = new CmdDebug("GetWDTStatus");
            string data = string.Empty;
            if (Protocol.Query(gIO, ref cmddebug, "~" + gIO.address.ToString("X2") + "0", ref data) == 0 && data.Length >= 2)
            {
                // Only bit 0x04 of the first status byte counts: a reply of 04 or 06 shows Timed
                // out, and 02 shows OK.
                txtStatus.Text = (Convert.ToByte(data.Substring(0, 2), 16) & 0x04) != 0 ? "Timed out" : "OK";
            }
        }

        private void btnSet_Click(object sender, System.EventArgs e)
        {
            CmdDebug cmddebug = new CmdDebug("SetWDT");
            string data = string.Empty;
            // The timeout goes back to tenths as two hex digits. At address 5, with the box
            // checked and 5.0 s, this builds "~05" + "3" + "1" + "32" = ~053132.
            string command = "~" + gIO.address.ToString("X2") + "3" + (chkEnable.Checked ? "1" : "0") + ((byte)(nudTimeout.Value * 10)).ToString("X2");
            if (Protocol.Query(gIO, ref cmddebug, command, ref data) != 0)
            {
                // Returning early leaves the box contents and wdtEnabled as they were before the
                // failed write.
                EventCenter.RaiseConfig(3, cmddebug.name, command);
                return;
            }
            GetWDT();
            GetStatus();
        }

        private void btnClear_Click(object sender, System.EventArgs e)
        {
            CmdDebug cmddebug = new CmdDebug("ClearWDT");
            string data = string.Empty;
            // The reply to the clear is not checked; the status read that follows shows the
            // outcome.
            Protocol.Query(gIO, ref cmddebug, "~" + gIO.address.ToString("X2") + "1", ref data);
            GetStatus();
        }

        private void InitializeComponent()
        {
            this.chkEnable = new System.Windows.Forms.CheckBox();
            this.lbTimeout = new System.Windows.Forms.Label();
            this.nudTimeout = new System.Windows.Forms.NumericUpDown();
            this.btnSet = new System.Windows.Forms.Button();
            this.lbStatus = new System.Windows.Forms.Label();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.btnClear = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).BeginInit();
            this.SuspendLayout();
            // 
            // chkEnable
            // 
            this.chkEnable.Location = new System.Drawing.Point(9, 15);
            this.chkEnable.Name = "chkEnable";
            this.chkEnable.Size = new System.Drawing.Size(200, 24);
            this.chkEnable.TabIndex = 1;
            this.chkEnable.Text = "Enable Host Watchdog";
            // 
            // lbTimeout
            // 
            this.lbTimeout.Location = new System.Drawing.Point(9, 49);
            this.lbTimeout.Name = "lbTimeout";
            this.lbTimeout.Size = new System.Drawing.Size(106, 21);
            this.lbTimeout.Text = "Timeout (s)";
            // 
            // nudTimeout
            // 
            this.nudTimeout.DecimalPlaces = 1;
            this.nudTimeout.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            this.nudTimeout.Location = new System.Drawing.Point(121, 47);
            this.nudTimeout.Maximum = new decimal(new int[] { 255, 0, 0, 65536 });
            this.nudTimeout.Name = "nudTimeout";
            this.nudTimeout.Size = new System.Drawing.Size(122, 23);
            this.nudTimeout.TabIndex = 2;
            // 
            // btnSet
            // 
            this.btnSet.Location = new System.Drawing.Point(273, 46);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new System.Drawing.Size(75, 25);
            this.btnSet.TabIndex = 3;
            this.btnSet.Text = "Set";
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // lbStatus
            // 
            this.lbStatus.Location = new System.Drawing.Point(9, 91);
            this.lbStatus.Name = "lbStatus";
            this.lbStatus.Size = new System.Drawing.Size(106, 21);
            this.lbStatus.Text = "Status";
            // 
            // txtStatus
            // 
            this.txtStatus.Location = new System.Drawing.Point(121, 89);
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.Size = new System.Drawing.Size(122, 23);
            this.txtStatus.TabIndex = 4;
            // 
            // btnClear
            // 
            this.btnClear.Location = new System.Drawing.Point(273, 88);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(75, 25);
            this.btnClear.TabIndex = 5;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);
            // 
            // WDTCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnClear);
            this.Controls.Add(this.txtStatus);
            this.Controls.Add(this.lbStatus);
            this.Controls.Add(this.btnSet);
            this.Controls.Add(this.nudTimeout);
            this.Controls.Add(this.lbTimeout);
            this.Controls.Add(this.chkEnable);
            this.Name = "WDTCtrl";
            this.Size = new System.Drawing.Size(370, 130);
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).EndInit();
            this.ResumeLayout(false);
        }

        private IContainer components = null;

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
