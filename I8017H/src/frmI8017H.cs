/*
 * Displays the analog inputs of the module in io.slotLocate through Pac9017Module. The constructor
 * initialises the slot and asks whether the inputs are single-ended, which decides between 16 and
 * 8 rows, then starts timer1 at 500 ms. Each tick reads the channels one call at a time, so a
 * failure marks only that channel's row with its error code.
 */
using System;
using System.Windows.Forms;
using pac_i9017Net;

namespace LANNOTRA
{
    /// <summary>
    /// The AI channels of the module in io.slotLocate, read on every timer tick with the range
    /// code chosen in the combo: 16 when the module is single-ended, else 8 differential.
    /// </summary>
    public class frmI8017H : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblGain;
        private System.Windows.Forms.ComboBox cboGain;
        private System.Windows.Forms.ListBox lstAI;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Timer timer1;

        private CIO gIO;

        /// <summary>
        /// When Init fails (no module in the slot) its code is shown and the timer stays off.
        /// </summary>
        public frmI8017H(CIO io)
        {
            InitializeComponent();
            gIO = io;
            short err = Pac9017Module.Init(io.slotLocate);
            if (err != 0)
            {
                lblStatus.Text = "Init of slot " + io.slotLocate + " failed: " + err;
                return;
            }
            // Any non-zero answer is taken as single-ended.
            bool single = Pac9017Module.IsSingleEnd(io.slotLocate) != 0;
            lblStatus.Text = single ? "16 single-ended channels" : "8 differential channels";
            for (int ch = 0; ch < (single ? 16 : 8); ch++)
            {
                lstAI.Items.Add("CH" + ch);
            }
            timer1.Enabled = true;
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // One variable serves every channel. A failed read shows the error text instead, so
            // the previous channel's value is never displayed.
            float value = 0;
            for (int ch = 0; ch < lstAI.Items.Count; ch++)
            {
                // The combo's index is the range code, so choosing "2: 10 V" sends 2.
                short err = Pac9017Module.ReadAI(gIO.slotLocate, ch, cboGain.SelectedIndex, ref value);
                lstAI.Items[ch] = "CH" + ch + ": " + (err == 0 ? Utility.Float2Str(value, 1, 5) : "error " + err);
            }
        }

        private void btnExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblGain = new System.Windows.Forms.Label();
            this.cboGain = new System.Windows.Forms.ComboBox();
            this.lstAI = new System.Windows.Forms.ListBox();
            this.lblStatus = new System.Windows.Forms.Label();
            this.btnExit = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // lblGain
            // 
            this.lblGain.Location = new System.Drawing.Point(12, 15);
            this.lblGain.Name = "lblGain";
            this.lblGain.Size = new System.Drawing.Size(50, 20);
            this.lblGain.TabIndex = 0;
            this.lblGain.Text = "Range";
            // 
            // cboGain
            // 
            this.cboGain.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboGain.Items.AddRange(new object[] { "0: 100 mV", "1: 5 V", "2: 10 V", "3: 2 V", "4: 20 mA", "5: 1 V", "6: 500 mV", "7: 150 mV" });
            this.cboGain.Location = new System.Drawing.Point(70, 12);
            this.cboGain.Name = "cboGain";
            this.cboGain.Size = new System.Drawing.Size(120, 21);
            this.cboGain.TabIndex = 1;
            this.cboGain.SelectedIndex = 0;
            // 
            // lstAI
            // 
            this.lstAI.Location = new System.Drawing.Point(12, 42);
            this.lstAI.Name = "lstAI";
            this.lstAI.Size = new System.Drawing.Size(260, 238);
            this.lstAI.TabIndex = 2;
            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(12, 290);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(175, 20);
            this.lblStatus.TabIndex = 3;
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(197, 287);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 25);
            this.btnExit.TabIndex = 4;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmI8017H
            // 
            this.ClientSize = new System.Drawing.Size(284, 323);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lstAI);
            this.Controls.Add(this.cboGain);
            this.Controls.Add(this.lblGain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmI8017H";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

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
