using System;
using System.Globalization;
using System.Windows.Forms;
using LANNOTRA;
using Utility;

namespace DCON_Utility
{
    /// <summary>
    /// The main window: finds the module at an address and opens its plug-in.
    /// </summary>
    public class frmMain : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label lbPort;
        private System.Windows.Forms.TextBox txtPort;
        private System.Windows.Forms.Label lbBaud;
        private System.Windows.Forms.ComboBox cboBaud;
        private System.Windows.Forms.Label lbAddress;
        private System.Windows.Forms.TextBox txtAddress;
        private System.Windows.Forms.CheckBox ckChecksum;
        private System.Windows.Forms.Label lbSlot;
        private System.Windows.Forms.NumericUpDown numSlot;
        private System.Windows.Forms.Label lbModule;
        private System.Windows.Forms.ComboBox cboModule;
        private System.Windows.Forms.Label lbFirmware;
        private System.Windows.Forms.TextBox txtFirmware;
        private System.Windows.Forms.Label lbProtocol;
        private System.Windows.Forms.TextBox txtProtocol;
        private System.Windows.Forms.CheckBox ckOffline;
        private System.Windows.Forms.CheckBox ckDebug;
        private System.Windows.Forms.CheckBox ckLogProtocol;
        private System.Windows.Forms.Button btnSearch;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.Button btnLogger;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.ListBox lstMessage;

        private byte tt = 0;
        private byte cc = 0;
        private byte ff = 0;

        public frmMain()
        {
            InitializeComponent();
            foreach (ModTable entry in ModTable.Modules)
            {
                cboModule.Items.Add(entry.name);
            }
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(OnExceptionMessage);
        }

        private void Say(string text)
        {
            lstMessage.SelectedIndex = lstMessage.Items.Add(text);
        }

        private void OnExceptionMessage(string exceptionSource, string msg)
        {
            Say(exceptionSource + ": " + msg);
        }

        private CIO NewIO()
        {
            CIO io = new CIO();
            io.port = txtPort.Text;
            io.baudRate = Convert.ToInt32(cboBaud.Text);
            io.checksum = ckChecksum.Checked;
            io.isOffline = ckOffline.Checked;
            io.ifDebug = ckDebug.Checked ? 1 : 0;
            return io;
        }

        /// <summary>
        /// $AAM name, $AAF firmware, $AAP protocol, $AA2 TT CC FF: CC's low 6 bits give the baud
        /// rate (03 = 1200 is the list's first), FF bit 6 the checksum.
        /// </summary>
        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            CIO io = NewIO();
            if (!byte.TryParse(txtAddress.Text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out io.address))
            {
                Say("Type the module's address: 2 hex digits.");
                return;
            }
            string aa = "$" + io.address.ToString("X2");
            CmdDebug cmd = new CmdDebug("Search");
            string data = string.Empty;
            if (Protocol.Query(io, ref cmd, aa + "M", ref data) != 0)
            {
                cboModule.Text = string.Empty;
                txtFirmware.Text = string.Empty;
                Say("No module answers at address " + io.address.ToString("X2") + ".");
                return;
            }
            cboModule.Text = data;
            if (Protocol.Query(io, ref cmd, aa + "F", ref data) == 0) txtFirmware.Text = data;
            txtProtocol.Text = Protocol.Query(io, ref cmd, aa + "P", ref data) == 0 ? data : "0";
            if (Protocol.Query(io, ref cmd, aa + "2", ref data) == 0 && data.Length >= 6)
            {
                tt = Convert.ToByte(data.Substring(0, 2), 16);
                cc = Convert.ToByte(data.Substring(2, 2), 16);
                ff = Convert.ToByte(data.Substring(4, 2), 16);
                cboBaud.SelectedIndex = (cc & 0x3F) - 3;
                ckChecksum.Checked = (ff & 0x40) != 0;
            }
            Say(cboModule.Text + " " + txtFirmware.Text + " at address " + io.address.ToString("X2") + ".");
        }

        /// <summary>
        /// A new CIO for every Open; the module table gives the channel counts and the plug-in.
        /// </summary>
        private void btnOpen_Click(object sender, System.EventArgs e)
        {
            ModTable entry = ModTable.Find(cboModule.Text);
            if (entry == null)
            {
                Say("Unknown module \"" + cboModule.Text + "\": no plug-in opens it.");
                return;
            }
            CIO io = NewIO();
            byte.TryParse(txtAddress.Text, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out io.address);
            int.TryParse(txtProtocol.Text, out io.useProtocol);
            io.TT = tt;
            io.CC = cc;
            io.FF = ff;
            io.slotLocate = (int)numSlot.Value;
            io.module.ID = cboModule.Text;
            io.module.Firmware = txtFirmware.Text;
            io.module.aiCh = entry.aiCh;
            io.module.diCh = entry.diCh;
            io.module.doCh = entry.doCh;
            LANNOTRA.Utility.LogProtocol = ckLogProtocol.Checked;
            IPlugin plugin;
            switch (entry.plugin)
            {
                case "TSL":
                    plugin = new TSL();
                    break;
                case "DCON_8K_84":
                    plugin = new DCON_8K_84();
                    break;
                case "I8017H":
                    plugin = new I8017H();
                    break;
                case "I8012W":
                    plugin = new I8012W();
                    break;
                default:
                    plugin = new DL_302();
                    break;
            }
            plugin.Execute(io, ckOffline.Checked);
        }

        private void btnLogger_Click(object sender, System.EventArgs e)
        {
            new Logger().Execute(NewIO(), false);
        }

        private void btnExit_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.lbPort = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.TextBox();
            this.lbBaud = new System.Windows.Forms.Label();
            this.cboBaud = new System.Windows.Forms.ComboBox();
            this.lbAddress = new System.Windows.Forms.Label();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.ckChecksum = new System.Windows.Forms.CheckBox();
            this.lbSlot = new System.Windows.Forms.Label();
            this.numSlot = new System.Windows.Forms.NumericUpDown();
            this.lbModule = new System.Windows.Forms.Label();
            this.cboModule = new System.Windows.Forms.ComboBox();
            this.lbFirmware = new System.Windows.Forms.Label();
            this.txtFirmware = new System.Windows.Forms.TextBox();
            this.lbProtocol = new System.Windows.Forms.Label();
            this.txtProtocol = new System.Windows.Forms.TextBox();
            this.ckOffline = new System.Windows.Forms.CheckBox();
            this.ckDebug = new System.Windows.Forms.CheckBox();
            this.ckLogProtocol = new System.Windows.Forms.CheckBox();
            this.btnSearch = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            this.btnLogger = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.lstMessage = new System.Windows.Forms.ListBox();
            ((System.ComponentModel.ISupportInitialize)(this.numSlot)).BeginInit();
            this.SuspendLayout();
            // 
            // lbPort
            // 
            this.lbPort.Location = new System.Drawing.Point(12, 15);
            this.lbPort.Name = "lbPort";
            this.lbPort.Size = new System.Drawing.Size(70, 23);
            this.lbPort.Text = "Port";
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(90, 12);
            this.txtPort.Name = "txtPort";
            this.txtPort.Size = new System.Drawing.Size(130, 23);
            this.txtPort.TabIndex = 0;
            this.txtPort.Text = "COM1";
            // 
            // lbBaud
            // 
            this.lbBaud.Location = new System.Drawing.Point(240, 15);
            this.lbBaud.Name = "lbBaud";
            this.lbBaud.Size = new System.Drawing.Size(55, 23);
            this.lbBaud.Text = "Baud";
            // 
            // cboBaud
            // 
            this.cboBaud.Items.AddRange(new object[] { "1200", "2400", "4800", "9600", "19200", "38400", "57600", "115200" });
            this.cboBaud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBaud.Location = new System.Drawing.Point(300, 12);
            this.cboBaud.Name = "cboBaud";
            this.cboBaud.Size = new System.Drawing.Size(100, 23);
            this.cboBaud.SelectedIndex = 3;
            this.cboBaud.TabIndex = 1;
            // 
            // lbAddress
            // 
            this.lbAddress.Location = new System.Drawing.Point(12, 45);
            this.lbAddress.Name = "lbAddress";
            this.lbAddress.Size = new System.Drawing.Size(70, 23);
            this.lbAddress.Text = "Address";
            // 
            // txtAddress
            // 
            this.txtAddress.MaxLength = 2;
            this.txtAddress.Location = new System.Drawing.Point(90, 42);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(50, 23);
            this.txtAddress.TabIndex = 2;
            // 
            // ckChecksum
            // 
            this.ckChecksum.Location = new System.Drawing.Point(150, 42);
            this.ckChecksum.Name = "ckChecksum";
            this.ckChecksum.Size = new System.Drawing.Size(85, 23);
            this.ckChecksum.TabIndex = 3;
            this.ckChecksum.Text = "Checksum";
            // 
            // lbSlot
            // 
            this.lbSlot.Location = new System.Drawing.Point(240, 45);
            this.lbSlot.Name = "lbSlot";
            this.lbSlot.Size = new System.Drawing.Size(55, 23);
            this.lbSlot.Text = "Slot";
            // 
            // numSlot
            // 
            this.numSlot.Maximum = new decimal(new int[] { 7, 0, 0, 0 });
            this.numSlot.Location = new System.Drawing.Point(300, 42);
            this.numSlot.Name = "numSlot";
            this.numSlot.Size = new System.Drawing.Size(50, 23);
            this.numSlot.TabIndex = 4;
            // 
            // lbModule
            // 
            this.lbModule.Location = new System.Drawing.Point(12, 75);
            this.lbModule.Name = "lbModule";
            this.lbModule.Size = new System.Drawing.Size(70, 23);
            this.lbModule.Text = "Module";
            // 
            // cboModule
            // 
            this.cboModule.Location = new System.Drawing.Point(90, 72);
            this.cboModule.Name = "cboModule";
            this.cboModule.Size = new System.Drawing.Size(130, 23);
            this.cboModule.TabIndex = 5;
            // 
            // lbFirmware
            // 
            this.lbFirmware.Location = new System.Drawing.Point(240, 75);
            this.lbFirmware.Name = "lbFirmware";
            this.lbFirmware.Size = new System.Drawing.Size(55, 23);
            this.lbFirmware.Text = "Firmware";
            // 
            // txtFirmware
            // 
            this.txtFirmware.Location = new System.Drawing.Point(300, 72);
            this.txtFirmware.Name = "txtFirmware";
            this.txtFirmware.Size = new System.Drawing.Size(100, 23);
            this.txtFirmware.TabIndex = 6;
            // 
            // lbProtocol
            // 
            this.lbProtocol.Location = new System.Drawing.Point(12, 105);
            this.lbProtocol.Name = "lbProtocol";
            this.lbProtocol.Size = new System.Drawing.Size(70, 23);
            this.lbProtocol.Text = "Protocol";
            // 
            // txtProtocol
            // 
            this.txtProtocol.Location = new System.Drawing.Point(90, 102);
            this.txtProtocol.Name = "txtProtocol";
            this.txtProtocol.Size = new System.Drawing.Size(50, 23);
            this.txtProtocol.TabIndex = 7;
            this.txtProtocol.Text = "0";
            // 
            // ckOffline
            // 
            this.ckOffline.Location = new System.Drawing.Point(12, 135);
            this.ckOffline.Name = "ckOffline";
            this.ckOffline.Size = new System.Drawing.Size(80, 23);
            this.ckOffline.TabIndex = 8;
            this.ckOffline.Text = "Offline";
            // 
            // ckDebug
            // 
            this.ckDebug.Location = new System.Drawing.Point(100, 135);
            this.ckDebug.Name = "ckDebug";
            this.ckDebug.Size = new System.Drawing.Size(80, 23);
            this.ckDebug.TabIndex = 9;
            this.ckDebug.Text = "Debug";
            // 
            // ckLogProtocol
            // 
            this.ckLogProtocol.Location = new System.Drawing.Point(190, 135);
            this.ckLogProtocol.Name = "ckLogProtocol";
            this.ckLogProtocol.Size = new System.Drawing.Size(120, 23);
            this.ckLogProtocol.TabIndex = 10;
            this.ckLogProtocol.Text = "Log protocol";
            // 
            // btnSearch
            // 
            this.btnSearch.Location = new System.Drawing.Point(12, 170);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(75, 25);
            this.btnSearch.TabIndex = 11;
            this.btnSearch.Text = "Search";
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Location = new System.Drawing.Point(97, 170);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(75, 25);
            this.btnOpen.TabIndex = 12;
            this.btnOpen.Text = "Open";
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // btnLogger
            // 
            this.btnLogger.Location = new System.Drawing.Point(182, 170);
            this.btnLogger.Name = "btnLogger";
            this.btnLogger.Size = new System.Drawing.Size(75, 25);
            this.btnLogger.TabIndex = 13;
            this.btnLogger.Text = "Logger";
            this.btnLogger.Click += new System.EventHandler(this.btnLogger_Click);
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(325, 170);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 25);
            this.btnExit.TabIndex = 14;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // lstMessage
            // 
            this.lstMessage.HorizontalScrollbar = true;
            this.lstMessage.Location = new System.Drawing.Point(12, 205);
            this.lstMessage.Name = "lstMessage";
            this.lstMessage.Size = new System.Drawing.Size(388, 100);
            this.lstMessage.TabIndex = 15;
            // 
            // frmMain
            // 
            this.ClientSize = new System.Drawing.Size(415, 320);
            this.Controls.Add(this.lstMessage);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.btnLogger);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnSearch);
            this.Controls.Add(this.ckLogProtocol);
            this.Controls.Add(this.ckDebug);
            this.Controls.Add(this.ckOffline);
            this.Controls.Add(this.txtProtocol);
            this.Controls.Add(this.lbProtocol);
            this.Controls.Add(this.txtFirmware);
            this.Controls.Add(this.lbFirmware);
            this.Controls.Add(this.cboModule);
            this.Controls.Add(this.lbModule);
            this.Controls.Add(this.numSlot);
            this.Controls.Add(this.lbSlot);
            this.Controls.Add(this.ckChecksum);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.lbAddress);
            this.Controls.Add(this.cboBaud);
            this.Controls.Add(this.lbBaud);
            this.Controls.Add(this.txtPort);
            this.Controls.Add(this.lbPort);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DCON Utility";
            ((System.ComponentModel.ISupportInitialize)(this.numSlot)).EndInit();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(OnExceptionMessage);
            base.Dispose(disposing);
        }
    }
}
