/*
 * Shows and sets a module's six relays. While online, timer1 reads $AA6 every 500 ms, keeps the
 * output byte in doValue and sets the boxes from it. A click changes one bit of doValue and sends
 * the whole byte with #AA00hh, so each write depends on the last read for the relays not clicked.
 * Exit closes the form.
 */
using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// The six relay outputs of a TSLR6 module: read with $AA6 on every timer tick, switched one
    /// at a time by clicking its check box.
    /// </summary>
    public class frmTSLR6 : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox chkDO0;
        private System.Windows.Forms.CheckBox chkDO1;
        private System.Windows.Forms.CheckBox chkDO2;
        private System.Windows.Forms.CheckBox chkDO3;
        private System.Windows.Forms.CheckBox chkDO4;
        private System.Windows.Forms.CheckBox chkDO5;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Timer timer1;

        private CIO gIO;
        private bool offLine;
        private CheckBox[] chkDO;
        // The outputs last read, all eight bits, so a write keeps the relays not clicked.
        private int doValue = 0;

        /// <summary>
        /// Offline, the timer stays off and a click writes nothing.
        /// </summary>
        public frmTSLR6(CIO io, bool ifOffline)
        {
            InitializeComponent();
            gIO = io;
            offLine = ifOffline;
            // Ordered so chkDO[i] matches bit i of doValue.
            chkDO = new CheckBox[] { chkDO0, chkDO1, chkDO2, chkDO3, chkDO4, chkDO5 };
            timer1.Enabled = !ifOffline;
        }

        /// <summary>
        /// $AA6 answers !AAOOII00; bit i of OO is relay i. A failed read leaves the states shown.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            CmdDebug cmd = new CmdDebug("GetDIO");
            string data = string.Empty;
            if (Protocol.Query(gIO, ref cmd, "$" + gIO.address.ToString("X2") + "6", ref data) == 0)
            {
                // Characters 0 and 1 are OO; e.g. "05" checks Relay 0 and Relay 2 and clears the
                // rest. All eight bits are kept, not only the six shown.
                doValue = Convert.ToInt32(data.Substring(0, 2), 16);
                for (int i = 0; i < chkDO.Length; i++)
                {
                    chkDO[i].Checked = ((doValue >> i) & 1) != 0;
                }
            }
        }

        /// <summary>
        /// The click has already toggled the box; #AA00hh writes all outputs, so the clicked bit
        /// is changed in the last read value and the others are sent as they were.
        /// </summary>
        private void chkDO_Click(object sender, System.EventArgs e)
        {
            // Offline the box still toggles on screen, as AutoCheck is on, but nothing is sent.
            if (offLine) return;
            CheckBox chk = (CheckBox)sender;
            // Box index to mask: chkDO3 gives 1 << 3 = 8.
            int bit = 1 << Array.IndexOf(chkDO, chk);
            // Example: doValue 0x05 with Relay 1 checked gives 0x07; Relay 0 unchecked from 0x05
            // gives 0x04.
            doValue = chk.Checked ? doValue | bit : doValue & ~bit;
            CmdDebug cmd = new CmdDebug("SetDO");
            string data = string.Empty;
            // With address 1 and doValue 0x07 this sends #010007. The next read shows what the
            // module holds.
            Protocol.Query(gIO, ref cmd, "#" + gIO.address.ToString("X2") + "00" + doValue.ToString("X2"), ref data);
        }

        private void btnExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// timer1 reads every 500 ms, so a box changed by a click is set back by the next read if
        /// the module did not take the write.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chkDO0 = new System.Windows.Forms.CheckBox();
            this.chkDO1 = new System.Windows.Forms.CheckBox();
            this.chkDO2 = new System.Windows.Forms.CheckBox();
            this.chkDO3 = new System.Windows.Forms.CheckBox();
            this.chkDO4 = new System.Windows.Forms.CheckBox();
            this.chkDO5 = new System.Windows.Forms.CheckBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // chkDO0
            // 
            this.chkDO0.Location = new System.Drawing.Point(20, 20);
            this.chkDO0.Name = "chkDO0";
            this.chkDO0.Size = new System.Drawing.Size(80, 24);
            this.chkDO0.TabIndex = 0;
            this.chkDO0.Text = "Relay 0";
            this.chkDO0.Click += new System.EventHandler(this.chkDO_Click);
            // 
            // chkDO1
            // 
            this.chkDO1.Location = new System.Drawing.Point(110, 20);
            this.chkDO1.Name = "chkDO1";
            this.chkDO1.Size = new System.Drawing.Size(80, 24);
            this.chkDO1.TabIndex = 1;
            this.chkDO1.Text = "Relay 1";
            this.chkDO1.Click += new System.EventHandler(this.chkDO_Click);
            // 
            // chkDO2
            // 
            this.chkDO2.Location = new System.Drawing.Point(200, 20);
            this.chkDO2.Name = "chkDO2";
            this.chkDO2.Size = new System.Drawing.Size(80, 24);
            this.chkDO2.TabIndex = 2;
            this.chkDO2.Text = "Relay 2";
            this.chkDO2.Click += new System.EventHandler(this.chkDO_Click);
            // 
            // chkDO3
            // 
            this.chkDO3.Location = new System.Drawing.Point(20, 50);
            this.chkDO3.Name = "chkDO3";
            this.chkDO3.Size = new System.Drawing.Size(80, 24);
            this.chkDO3.TabIndex = 3;
            this.chkDO3.Text = "Relay 3";
            this.chkDO3.Click += new System.EventHandler(this.chkDO_Click);
            // 
            // chkDO4
            // 
            this.chkDO4.Location = new System.Drawing.Point(110, 50);
            this.chkDO4.Name = "chkDO4";
            this.chkDO4.Size = new System.Drawing.Size(80, 24);
            this.chkDO4.TabIndex = 4;
            this.chkDO4.Text = "Relay 4";
            this.chkDO4.Click += new System.EventHandler(this.chkDO_Click);
            // 
            // chkDO5
            // 
            this.chkDO5.Location = new System.Drawing.Point(200, 50);
            this.chkDO5.Name = "chkDO5";
            this.chkDO5.Size = new System.Drawing.Size(80, 24);
            this.chkDO5.TabIndex = 5;
            this.chkDO5.Text = "Relay 5";
            this.chkDO5.Click += new System.EventHandler(this.chkDO_Click);
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(205, 90);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 25);
            this.btnExit.TabIndex = 6;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmTSLR6
            // 
            this.ClientSize = new System.Drawing.Size(300, 130);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.chkDO5);
            this.Controls.Add(this.chkDO4);
            this.Controls.Add(this.chkDO3);
            this.Controls.Add(this.chkDO2);
            this.Controls.Add(this.chkDO1);
            this.Controls.Add(this.chkDO0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmTSLR6";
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
