/*
 * Shows and sets the BLE name of the module at gIO.address. The constructor reads the name once
 * with the BN query. Set appends the text box content to the same command and then reads the name
 * back, so the box ends up holding whatever the module reports.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// The module's BLE name (~AABN), written by its own Set button.
    /// </summary>
    public class bleCtrl : UserControl
    {
        private CIO gIO;
        private System.Windows.Forms.Label lbName;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.Button btnSet;

        public bleCtrl(CIO io, bool ifOffline)
        {
            InitializeComponent();
            gIO = io;
            GetName();
        }

        private void GetName()
        {
            CmdDebug cmddebug = new CmdDebug("GetBLEName");
            string data = string.Empty;
            // The whole reply is taken as the name.
            if (Protocol.Query(gIO, ref cmddebug, "~" + gIO.address.ToString("X2") + "BN", ref data) == 0)
            {
                txtName.Text = data;
            }
        }

        /// <summary>
        /// A failed write is raised as a configuration error; the name is then read back.
        /// </summary>
        private void btnSet_Click(object sender, System.EventArgs e)
        {
            CmdDebug cmddebug = new CmdDebug("SetBLEName");
            string data = string.Empty;
            // The text is sent as typed, so at address 2 the name Tag1 gives ~02BNTag1.
            string command = "~" + gIO.address.ToString("X2") + "BN" + txtName.Text;
            if (Protocol.Query(gIO, ref cmddebug, command, ref data) != 0)
            {
                EventCenter.RaiseConfig(3, cmddebug.name, command);
            }
            // The read-back runs even after a failure, replacing the typed text with the module's
            // current name.
            GetName();
        }

        private void InitializeComponent()
        {
            this.lbName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.btnSet = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lbName
            // 
            this.lbName.Location = new System.Drawing.Point(9, 17);
            this.lbName.Name = "lbName";
            this.lbName.Size = new System.Drawing.Size(93, 21);
            this.lbName.Text = "BLE Name";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(121, 15);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(180, 23);
            this.txtName.TabIndex = 1;
            // 
            // btnSet
            // 
            this.btnSet.Location = new System.Drawing.Point(320, 14);
            this.btnSet.Name = "btnSet";
            this.btnSet.Size = new System.Drawing.Size(75, 25);
            this.btnSet.TabIndex = 2;
            this.btnSet.Text = "Set";
            this.btnSet.Click += new System.EventHandler(this.btnSet_Click);
            // 
            // bleCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btnSet);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lbName);
            this.Name = "bleCtrl";
            this.Size = new System.Drawing.Size(420, 60);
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
