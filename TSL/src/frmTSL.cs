/*
 * Shows a module's four digital inputs in check boxes that only a read can change. While online,
 * timer1 sends $AA6 every 500 ms through Protocol.Query with gIO's address and sets each box from
 * one bit of the answer; Exit closes the form.
 */
using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// The four digital inputs of a TSL module, read with $AA6 on every timer tick.
    /// </summary>
    public class frmTSL : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.CheckBox chkDI0;
        private System.Windows.Forms.CheckBox chkDI1;
        private System.Windows.Forms.CheckBox chkDI2;
        private System.Windows.Forms.CheckBox chkDI3;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Timer timer1;

        private CIO gIO;
        private CheckBox[] chkDI;

        /// <summary>
        /// Offline, the timer stays off and the module is never read.
        /// </summary>
        public frmTSL(CIO io, bool ifOffline)
        {
            InitializeComponent();
            gIO = io;
            // Ordered so chkDI[i] shows bit i.
            chkDI = new CheckBox[] { chkDI0, chkDI1, chkDI2, chkDI3 };
            timer1.Enabled = !ifOffline;
        }

        /// <summary>
        /// $AA6 answers !AAOOII00; bit i of II is DI i. A failed read leaves the states shown.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            CmdDebug cmd = new CmdDebug("GetDIO");
            string data = string.Empty;
            // The address goes in as two hex digits, so address 1 sends $016.
            if (Protocol.Query(gIO, ref cmd, "$" + gIO.address.ToString("X2") + "6", ref data) == 0)
            {
                // Characters 2 and 3 of data are II; e.g. "0A" is 10, binary 1010, so DI1 and DI3
                // are checked and DI0 and DI2 cleared.
                int di = Convert.ToInt32(data.Substring(2, 2), 16);
                for (int i = 0; i < chkDI.Length; i++)
                {
                    chkDI[i].Checked = ((di >> i) & 1) != 0;
                }
            }
        }

        private void btnExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// AutoCheck is off on the DI boxes, so a click does not change them; the timer sets them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chkDI0 = new System.Windows.Forms.CheckBox();
            this.chkDI1 = new System.Windows.Forms.CheckBox();
            this.chkDI2 = new System.Windows.Forms.CheckBox();
            this.chkDI3 = new System.Windows.Forms.CheckBox();
            this.btnExit = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // chkDI0
            // 
            this.chkDI0.AutoCheck = false;
            this.chkDI0.Location = new System.Drawing.Point(20, 20);
            this.chkDI0.Name = "chkDI0";
            this.chkDI0.Size = new System.Drawing.Size(60, 24);
            this.chkDI0.TabIndex = 0;
            this.chkDI0.Text = "DI0";
            // 
            // chkDI1
            // 
            this.chkDI1.AutoCheck = false;
            this.chkDI1.Location = new System.Drawing.Point(90, 20);
            this.chkDI1.Name = "chkDI1";
            this.chkDI1.Size = new System.Drawing.Size(60, 24);
            this.chkDI1.TabIndex = 1;
            this.chkDI1.Text = "DI1";
            // 
            // chkDI2
            // 
            this.chkDI2.AutoCheck = false;
            this.chkDI2.Location = new System.Drawing.Point(160, 20);
            this.chkDI2.Name = "chkDI2";
            this.chkDI2.Size = new System.Drawing.Size(60, 24);
            this.chkDI2.TabIndex = 2;
            this.chkDI2.Text = "DI2";
            // 
            // chkDI3
            // 
            this.chkDI3.AutoCheck = false;
            this.chkDI3.Location = new System.Drawing.Point(230, 20);
            this.chkDI3.Name = "chkDI3";
            this.chkDI3.Size = new System.Drawing.Size(60, 24);
            this.chkDI3.TabIndex = 3;
            this.chkDI3.Text = "DI3";
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(215, 60);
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
            // frmTSL
            // 
            this.ClientSize = new System.Drawing.Size(310, 100);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.chkDI3);
            this.Controls.Add(this.chkDI2);
            this.Controls.Add(this.chkDI1);
            this.Controls.Add(this.chkDI0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmTSL";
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
