/*
 * A WinForms control that shows and writes one module's communication settings. The constructor
 * hides the fields the model lacks and calls GetModuleConfig. That method fills the fields from
 * the CIO and then, online, replaces them with the module's own $AA2 and ~AARD replies.
 * UpdateModuleConfig packs the fields back into TT, CC and FF, sends them through Write and copies
 * the result into the shared CIO.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using LANNOTRA;

namespace ConfigCtrl
{
    /// <summary>
    /// The module's communication settings: address, baud rate, checksum and, when the model has
    /// them, parity, response delay and type code.
    /// </summary>
    public class ConfigCtrl : UserControl
    {
        /// <summary>
        /// The caller's CIO: its address addresses every query, and UpdateModuleConfig overwrites
        /// its settings.
        /// </summary>
        private CIO gIO;
        private System.Windows.Forms.Label lbAddress;
        private System.Windows.Forms.TextBox txtAddress;
        private System.Windows.Forms.Label lbBaud;
        private System.Windows.Forms.ComboBox cboBaud;
        private System.Windows.Forms.Label lbChecksum;
        private System.Windows.Forms.ComboBox cboChecksum;
        private System.Windows.Forms.Label lbParity;
        private System.Windows.Forms.ComboBox cboParity;
        private System.Windows.Forms.Label lbDelay;
        private System.Windows.Forms.TextBox txtDelay;
        private System.Windows.Forms.Label lbTypeCode;
        private System.Windows.Forms.TextBox txtTypeCode;

        /// <summary>
        /// Set once in the constructor; when true, nothing is sent to the module.
        /// </summary>
        bool OffLineFlag = false;
        private bool supportParity;
        private bool supportDelay;
        private bool supportModuleTypeCode;
        // The module's TT, CC and FF as last read or written; the bits this control does not
        // show are written back as they are.
        private byte TT;
        private byte CC;
        private byte FF;

        /// <summary>
        /// Shows the settings io holds, then, online, those the module reports ($AA2, ~AARD).
        /// supportModbusEngineer is taken for the callers; this control has no Modbus setting.
        /// </summary>
        public ConfigCtrl(CIO io, bool offline, bool supportParity, bool supportDelay, bool supportModbusEngineer, bool supportModuleTypeCode)
        {
            InitializeComponent();
            gIO = io;
            OffLineFlag = offline;
            this.supportParity = supportParity;
            this.supportDelay = supportDelay;
            this.supportModuleTypeCode = supportModuleTypeCode;
            lbParity.Visible = cboParity.Visible = supportParity;
            lbDelay.Visible = txtDelay.Visible = supportDelay;
            lbTypeCode.Visible = txtTypeCode.Visible = supportModuleTypeCode;
            GetModuleConfig();
        }

        private void GetModuleConfig()
        {
            CmdDebug cmddebug = new CmdDebug("GetModuleConfig");
            string data = string.Empty;
            string aa = gIO.address.ToString("X2");

            TT = gIO.TT;
            CC = gIO.CC;
            FF = gIO.FF;
            txtAddress.Text = aa;
            // A baud rate not in the list makes IndexOf return -1, which leaves no selection.
            cboBaud.SelectedIndex = cboBaud.Items.IndexOf(gIO.baudRate.ToString());
            cboChecksum.SelectedIndex = gIO.checksum ? 1 : 0;
            // The top two bits of CC index None, Even or Odd, e.g. CC 0x46 gives 1, Even.
            cboParity.SelectedIndex = CC >> 6;
            txtDelay.Text = "0";
            txtTypeCode.Text = TT.ToString("X2");
            if (OffLineFlag) return;

            // The reply must hold at least six hex digits, two each for TT, CC and FF; otherwise
            // the CIO values stay shown.
            if (Protocol.Query(gIO, ref cmddebug, "$" + aa + "2", ref data) == 0 && data.Length >= 6)
            {
                TT = Convert.ToByte(data.Substring(0, 2), 16);
                CC = Convert.ToByte(data.Substring(2, 2), 16);
                FF = Convert.ToByte(data.Substring(4, 2), 16);
                // Baud codes 03 (1200) to 0A (115200) are the list's entries.
                int baud = (CC & 0x3F) - 3;
                // Example: CC 0x46 gives 6 minus 3, index 3, "9600". A code outside the list keeps
                // the CIO-based selection.
                if (baud >= 0 && baud < cboBaud.Items.Count) cboBaud.SelectedIndex = baud;
                // Bit 6 of FF (0x40) is the checksum flag.
                cboChecksum.SelectedIndex = (FF & 0x40) != 0 ? 1 : 0;
                cboParity.SelectedIndex = CC >> 6;
                txtTypeCode.Text = TT.ToString("X2");
            }

            if (supportDelay && Protocol.Query(gIO, ref cmddebug, "~" + aa + "RD", ref data) == 0)
            {
                // The reply is one hex byte shown in decimal, e.g. "0A" shows "10".
                txtDelay.Text = Convert.ToByte(data, 16).ToString();
            }
        }

        /// <summary>
        /// Writes the shown settings (~AARDtt, then %AANNTTCCFF), each tried up to ret more times,
        /// and on success puts them into the CIO so later commands reach the module. Offline it only
        /// puts them into the CIO. Returns the failing write's status, or 0.
        /// </summary>
        public short UpdateModuleConfig(byte ret)
        {
            short status = 0;
            // Commands go to the address the CIO holds now; the new address travels inside the %
            // command.
            string aa = gIO.address.ToString("X2");
            // Bad text throws FormatException or OverflowException here, before anything is sent.
            byte address = Convert.ToByte(txtAddress.Text, 16);
            byte tt = supportModuleTypeCode ? Convert.ToByte(txtTypeCode.Text, 16) : TT;
            // Addition binds tighter than |, so the low six bits are the baud index plus 3 (the
            // inverse of the read) and the top two hold parity. Example: index 3 with Even gives 3
            // | 0x40 = 0x43. Models without parity keep CC's old top bits.
            byte cc = (byte)(cboBaud.SelectedIndex + 3 | (supportParity ? cboParity.SelectedIndex << 6 : CC & 0xC0));
            // Only bit 6 changes; the other FF bits carry over from the last read.
            byte ff = (byte)(cboChecksum.SelectedIndex == 1 ? FF | 0x40 : FF & ~0x40);
            byte delay = Convert.ToByte(txtDelay.Text);

            if (!OffLineFlag)
            {
                // The delay goes first; if it fails, the % command is skipped and the CIO is not
                // touched.
                if (supportDelay) status = Write("~" + aa + "RD" + delay.ToString("X2"), ret);
                if (status == 0) status = Write("%" + aa + address.ToString("X2") + tt.ToString("X2") + cc.ToString("X2") + ff.ToString("X2"), ret);
                if (status != 0) return status;
            }

            // Reached only after both writes succeed, or offline.
            TT = tt;
            CC = cc;
            FF = ff;
            gIO.address = address;
            gIO.baudRate = Convert.ToInt32(cboBaud.SelectedItem);
            gIO.checksum = cboChecksum.SelectedIndex == 1;
            gIO.TT = tt;
            gIO.CC = cc;
            gIO.FF = ff;
            return 0;
        }

        /// <summary>
        /// A failure after the last try is raised as a configuration error.
        /// </summary>
        private short Write(string command, byte ret)
        {
            CmdDebug cmddebug = new CmdDebug("UpdateModuleConfig");
            string data = string.Empty;
            short status = 0;
            // The loop makes ret + 1 attempts, e.g. ret 2 allows three.
            for (int i = 0; i <= ret; i++)
            {
                status = Protocol.Query(gIO, ref cmddebug, command, ref data);
                if (status == 0) return 0;
            }
            // Reports the command name and text, then returns the last try's status.
            EventCenter.RaiseConfig(3, cmddebug.name, command);
            return status;
        }

        /// <summary>
        /// cboBaud's item order must match the baud codes minus 3 used by GetModuleConfig and
        /// UpdateModuleConfig.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbAddress = new System.Windows.Forms.Label();
            this.txtAddress = new System.Windows.Forms.TextBox();
            this.lbBaud = new System.Windows.Forms.Label();
            this.cboBaud = new System.Windows.Forms.ComboBox();
            this.lbChecksum = new System.Windows.Forms.Label();
            this.cboChecksum = new System.Windows.Forms.ComboBox();
            this.lbParity = new System.Windows.Forms.Label();
            this.cboParity = new System.Windows.Forms.ComboBox();
            this.lbDelay = new System.Windows.Forms.Label();
            this.txtDelay = new System.Windows.Forms.TextBox();
            this.lbTypeCode = new System.Windows.Forms.Label();
            this.txtTypeCode = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lbAddress
            // 
            this.lbAddress.Location = new System.Drawing.Point(9, 17);
            this.lbAddress.Name = "lbAddress";
            this.lbAddress.Size = new System.Drawing.Size(130, 21);
            this.lbAddress.Text = "Address (hex)";
            // 
            // txtAddress
            // 
            this.txtAddress.Location = new System.Drawing.Point(145, 15);
            this.txtAddress.Name = "txtAddress";
            this.txtAddress.Size = new System.Drawing.Size(122, 23);
            this.txtAddress.TabIndex = 1;
            // 
            // lbBaud
            // 
            this.lbBaud.Location = new System.Drawing.Point(9, 46);
            this.lbBaud.Name = "lbBaud";
            this.lbBaud.Size = new System.Drawing.Size(130, 21);
            this.lbBaud.Text = "Baud Rate";
            // 
            // cboBaud
            // 
            this.cboBaud.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboBaud.Items.Add("1200");
            this.cboBaud.Items.Add("2400");
            this.cboBaud.Items.Add("4800");
            this.cboBaud.Items.Add("9600");
            this.cboBaud.Items.Add("19200");
            this.cboBaud.Items.Add("38400");
            this.cboBaud.Items.Add("57600");
            this.cboBaud.Items.Add("115200");
            this.cboBaud.Location = new System.Drawing.Point(145, 44);
            this.cboBaud.Name = "cboBaud";
            this.cboBaud.Size = new System.Drawing.Size(122, 23);
            this.cboBaud.TabIndex = 2;
            // 
            // lbChecksum
            // 
            this.lbChecksum.Location = new System.Drawing.Point(9, 75);
            this.lbChecksum.Name = "lbChecksum";
            this.lbChecksum.Size = new System.Drawing.Size(130, 21);
            this.lbChecksum.Text = "Checksum";
            // 
            // cboChecksum
            // 
            this.cboChecksum.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboChecksum.Items.Add("Disable");
            this.cboChecksum.Items.Add("Enable");
            this.cboChecksum.Location = new System.Drawing.Point(145, 73);
            this.cboChecksum.Name = "cboChecksum";
            this.cboChecksum.Size = new System.Drawing.Size(122, 23);
            this.cboChecksum.TabIndex = 3;
            // 
            // lbParity
            // 
            this.lbParity.Location = new System.Drawing.Point(9, 104);
            this.lbParity.Name = "lbParity";
            this.lbParity.Size = new System.Drawing.Size(130, 21);
            this.lbParity.Text = "Parity";
            // 
            // cboParity
            // 
            this.cboParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboParity.Items.Add("None");
            this.cboParity.Items.Add("Even");
            this.cboParity.Items.Add("Odd");
            this.cboParity.Location = new System.Drawing.Point(145, 102);
            this.cboParity.Name = "cboParity";
            this.cboParity.Size = new System.Drawing.Size(122, 23);
            this.cboParity.TabIndex = 4;
            // 
            // lbDelay
            // 
            this.lbDelay.Location = new System.Drawing.Point(9, 133);
            this.lbDelay.Name = "lbDelay";
            this.lbDelay.Size = new System.Drawing.Size(130, 21);
            this.lbDelay.Text = "Response Delay (ms)";
            // 
            // txtDelay
            // 
            this.txtDelay.Location = new System.Drawing.Point(145, 131);
            this.txtDelay.Name = "txtDelay";
            this.txtDelay.Size = new System.Drawing.Size(122, 23);
            this.txtDelay.TabIndex = 5;
            // 
            // lbTypeCode
            // 
            this.lbTypeCode.Location = new System.Drawing.Point(9, 162);
            this.lbTypeCode.Name = "lbTypeCode";
            this.lbTypeCode.Size = new System.Drawing.Size(130, 21);
            this.lbTypeCode.Text = "Type Code (hex)";
            // 
            // txtTypeCode
            // 
            this.txtTypeCode.Location = new System.Drawing.Point(145, 160);
            this.txtTypeCode.Name = "txtTypeCode";
            this.txtTypeCode.Size = new System.Drawing.Size(122, 23);
            this.txtTypeCode.TabIndex = 6;
            // 
            // ConfigCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.txtTypeCode);
            this.Controls.Add(this.lbTypeCode);
            this.Controls.Add(this.txtDelay);
            this.Controls.Add(this.lbDelay);
            this.Controls.Add(this.cboParity);
            this.Controls.Add(this.lbParity);
            this.Controls.Add(this.cboChecksum);
            this.Controls.Add(this.lbChecksum);
            this.Controls.Add(this.cboBaud);
            this.Controls.Add(this.lbBaud);
            this.Controls.Add(this.txtAddress);
            this.Controls.Add(this.lbAddress);
            this.Name = "ConfigCtrl";
            this.Size = new System.Drawing.Size(300, 200);
            this.ResumeLayout(false);
        }

        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base Control.Dispose also disposes the child controls added in
            // InitializeComponent.
            base.Dispose(disposing);
        }
    }
}
