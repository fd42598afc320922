/*
 * Shows a device's Wi-Fi settings in a WinForms user control and writes them back. Every exchange
 * goes through static WiFiProtocol calls that take the CIO handle passed to the constructor.
 * LoadConfig reads each setting in turn and copies it into its control only when that read returns
 * 0. UpdateWiFiConfig takes the values from the controls and sends each one back. Combo box
 * positions stand directly for device values, except the channel, which is shifted by one. Because
 * both directions depend on the item order set in InitializeComponent, reordering items changes
 * what is read and sent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

using WiFi_Protocol;

namespace LANNOTRA
{
    public class wifiConfig : UserControl
    {
        /// <summary>
        /// Handle passed unchanged to every WiFiProtocol read and write; assigned once in the
        /// constructor.
        /// </summary>
        private CIO gIO;
        private System.Windows.Forms.Label lbWifiMode;
        private System.Windows.Forms.ComboBox cboAPMode;
        private System.Windows.Forms.Label lbSecurity;
        private System.Windows.Forms.ComboBox cboEncrption;
        private System.Windows.Forms.Label lbPWD;
        private System.Windows.Forms.TextBox txtPWD;
        private System.Windows.Forms.TextBox txtStartIP;
        private System.Windows.Forms.Label lbStartIP;
        private System.Windows.Forms.ComboBox cboDHCP;
        private System.Windows.Forms.Label lbDHCP;
        private System.Windows.Forms.ComboBox cboWifiChannel;
        private System.Windows.Forms.Label lbWiFiCh;
        private System.Windows.Forms.TextBox txtSSID;
        private System.Windows.Forms.Label lbSSID;
        private System.Windows.Forms.ComboBox cboAddressType;
        private System.Windows.Forms.Label lbAddressType;
        private System.Windows.Forms.TextBox txtStaticIP;
        private System.Windows.Forms.Label lbStaticIP;
        private System.Windows.Forms.TextBox txtMask;
        private System.Windows.Forms.Label lbMask;
        private System.Windows.Forms.TextBox txtGateway;
        private System.Windows.Forms.Label lbGateway;
        private System.Windows.Forms.TextBox txtMTCPPort;
        private System.Windows.Forms.Label lbMTCPPort;

        public string assemName = String.Empty;
        public string assemVer = String.Empty;
        public string protoVer = String.Empty;

        bool OffLineFlag = false;
        
        /// <summary>
        /// InitializeComponent runs before any read, so the controls exist before LoadConfig fills
        /// them.
        /// </summary>
        public wifiConfig(CIO io, bool ifOffline)
        {
            Assembly myAssembly = Assembly.GetExecutingAssembly();
            AssemblyName myAssemblyName = myAssembly.GetName();
            assemName = myAssemblyName.Name;
            assemVer = myAssemblyName.Version.ToString();

            InitializeComponent();
            gIO = io;
            OffLineFlag = ifOffline;
        }

        /// <summary>
        /// Public entry for refreshing the controls from the device; it can be called again to
        /// overwrite edited values with the device's current ones.
        /// </summary>
        public void LoadConfig()
        {
            GetWiFiConfig();
        }

        #region WiFi Config

        private void GetWiFiConfig()
        {
            CmdDebug cmddebug = new CmdDebug("");
            short err;
            short value = 0;
            ushort port = 0;
            string text = string.Empty;

            err = WiFiProtocol.GetWiFi_Mode(gIO, ref cmddebug, ref value);
            if (err == 0)
            {
                // Device value 0 selects Station at index 0, and any other value selects AP at
                // index 1. For example, 2 shows AP, and writing it back sends 1.
                switch (value)
                {
                    case 0x00:
                        cboAPMode.SelectedIndex = 0;
                        break;
                    default:
                        cboAPMode.SelectedIndex = 1;
                        break;
                }
            }

            // text and value are reused across reads; every control update is guarded by the
            // read's own error code, so a failed read never copies a stale value.
            err = WiFiProtocol.GetWifi_SSID(gIO, ref cmddebug, ref text);
            if (err == 0)
            {
                txtSSID.Text = text;
            }

            err = WiFiProtocol.GetWifi_AP_Channel(gIO, ref cmddebug, ref value);
            if (err == 0 && value >= 1 && value <= cboWifiChannel.Items.Count)
            {
                // Channel list holds 1..11 at indices 0..10, so the device value is shifted down
                // by one; a channel outside the list leaves the box as it was.
                cboWifiChannel.SelectedIndex = value - 1;
            }

            // The security value is used directly as the combo index (0 Open, 1 WEP, 2 WPA) with
            // no range check. Setting SelectedIndex past the item count throws
            // ArgumentOutOfRangeException.
            err = WiFiProtocol.GetWifi_Security(gIO, ref cmddebug, ref value);
            if (err == 0)
            {
                cboEncrption.SelectedIndex = value;

                // Open security skips the password read, so txtPWD keeps whatever it held before.
                if (value != 0)
                {
                    err = WiFiProtocol.GetWifi_Password(gIO, ref cmddebug, value, ref text);
                    if (err == 0)
                    {
                        txtPWD.Text = text;
                    }
                }
            }

            // 0 selects Static IP and 1 selects DHCP, matching the item order of cboAddressType.
            err = WiFiProtocol.GetWifi_StationIPMode(gIO, ref cmddebug, ref value);
            if (err == 0)
            {
                cboAddressType.SelectedIndex = value;
            }

            // port is unsigned 16-bit, so the text shown is always 0..65535 in decimal.
            err = WiFiProtocol.GetWifi_AP_ModbusPort(gIO, ref cmddebug, ref port);
            if (err == 0)
            {
                txtMTCPPort.Text = port.ToString();
            }

            // 0 shows Off and 1 shows On.
            err = WiFiProtocol.GetWifi_AP_DHCPEnStatus(gIO, ref cmddebug, ref value);
            if (err == 0)
            {
                cboDHCP.SelectedIndex = value;
            }

            err = WiFiProtocol.GetWifi_AP_DHCPStartIP(gIO, ref cmddebug, ref text);
            if (err == 0)
            {
                txtStartIP.Text = text;
            }

            err = WiFiProtocol.GetWifi_AP_StaticIP(gIO, ref cmddebug, ref text);
            if (err == 0)
            {
                txtStaticIP.Text = text;
            }

            err = WiFiProtocol.GetWifi_AP_Mask(gIO, ref cmddebug, ref text);
            if (err == 0)
            {
                txtMask.Text = text;
            }

            err = WiFiProtocol.GetWifi_AP_Gateway(gIO, ref cmddebug, ref text);
            if (err == 0)
            {
                txtGateway.Text = text;
            }
        }

        /// <summary>
        /// Writes every field in sequence without stopping on failure, and returns the error code
        /// of the last write that failed, or 0.
        /// </summary>
        public short UpdateWiFiConfig()
        {
            string text = string.Empty;
            // -1 is only an initial value; each call below overwrites err.
            short err = -1;
            // Each later failure replaces the previous one. If security returns 3 and gateway
            // returns 5, the method returns 5; if all succeed, it returns 0.
            short failed = 0;
            short value = 0;
            CmdDebug cmddebug = new CmdDebug("");
            // Convert.ToUInt16 throws on empty or non-numeric text and above 65535, before any
            // setting is written.
            ushort port = Convert.ToUInt16(txtMTCPPort.Text);

            // With nothing selected, SelectedIndex is -1 and that value is sent unchanged.
            value = (short)cboAPMode.SelectedIndex;
            err = WiFiProtocol.SetWiFi_Mode(gIO, ref cmddebug, value);
            if (err != 0) failed = err;
            
            value = (short)cboEncrption.SelectedIndex;
            err = WiFiProtocol.SetWiFi_Security(gIO, ref cmddebug, value);
            if (err != 0) failed = err;

            // Index 5 sends channel 6. With no selection, -1 + 1 sends 0.
            value = (short)(cboWifiChannel.SelectedIndex + 1);
            err = WiFiProtocol.SetWifi_AP_Channel(gIO, ref cmddebug, value);
            if (err != 0) failed = err;

            value = (short)cboDHCP.SelectedIndex;
            err = WiFiProtocol.SetWifi_AP_DHCPEnStatus(gIO, ref cmddebug, value);
            if (err != 0) failed = err;

            value = (short)cboAddressType.SelectedIndex;
            err = WiFiProtocol.SetWifi_StationIPMode(gIO, ref cmddebug, value);
            if (err != 0) failed = err;

            err = WiFiProtocol.SetWifi_AP_ModbusPort(gIO, ref cmddebug, port);
            if (err != 0) failed = err;

            text = txtPWD.Text;
            // The password is sent even for Open, together with the encryption index, so the call
            // receives both the mode and the text.
            err = WiFiProtocol.SetWifi_Password(gIO, ref cmddebug, (short)cboEncrption.SelectedIndex, text);
            if (err != 0) failed = err;

            text = txtSSID.Text;
            err = WiFiProtocol.SetWifi_SSID(gIO, ref cmddebug, text);
            if (err != 0) failed = err;

            text = txtStartIP.Text;
            err = WiFiProtocol.SetWifi_AP_DHCPStartIP(gIO, ref cmddebug, text);
            if (err != 0) failed = err;

            text = txtStaticIP.Text;
            err = WiFiProtocol.SetWifi_AP_StaticIP(gIO, ref cmddebug, text);
            if (err != 0) failed = err;

            text = txtMask.Text;
            err = WiFiProtocol.SetWifi_AP_Mask(gIO, ref cmddebug, text);
            if (err != 0) failed = err;

            text = txtGateway.Text;
            err = WiFiProtocol.SetWifi_AP_Gateway(gIO, ref cmddebug, text);
            if (err != 0) failed = err;

            // The device may already hold some of the new settings when this is nonzero, because
            // earlier writes are not undone.
            return failed;
        }

        #endregion

        /// <summary>
        /// Item order in each combo box defines the value mapping used by GetWiFiConfig and
        /// UpdateWiFiConfig. SuspendLayout and ResumeLayout(false) defer layout until all controls
        /// are added.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbWifiMode = new System.Windows.Forms.Label();
            this.cboAPMode = new System.Windows.Forms.ComboBox();
            this.lbSecurity = new System.Windows.Forms.Label();
            this.cboEncrption = new System.Windows.Forms.ComboBox();
            this.lbPWD = new System.Windows.Forms.Label();
            this.txtPWD = new System.Windows.Forms.TextBox();
            this.txtStartIP = new System.Windows.Forms.TextBox();
            this.lbStartIP = new System.Windows.Forms.Label();
            this.cboDHCP = new System.Windows.Forms.ComboBox();
            this.lbDHCP = new System.Windows.Forms.Label();
            this.cboWifiChannel = new System.Windows.Forms.ComboBox();
            this.lbWiFiCh = new System.Windows.Forms.Label();
            this.txtSSID = new System.Windows.Forms.TextBox();
            this.lbSSID = new System.Windows.Forms.Label();
            this.cboAddressType = new System.Windows.Forms.ComboBox();
            this.lbAddressType = new System.Windows.Forms.Label();
            this.txtStaticIP = new System.Windows.Forms.TextBox();
            this.lbStaticIP = new System.Windows.Forms.Label();
            this.txtMask = new System.Windows.Forms.TextBox();
            this.lbMask = new System.Windows.Forms.Label();
            this.txtGateway = new System.Windows.Forms.TextBox();
            this.lbGateway = new System.Windows.Forms.Label();
            this.txtMTCPPort = new System.Windows.Forms.TextBox();
            this.lbMTCPPort = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lbWifiMode
            // 
            this.lbWifiMode.Location = new System.Drawing.Point(9, 17);
            this.lbWifiMode.Name = "lbWifiMode";
            this.lbWifiMode.Size = new System.Drawing.Size(93, 21);
            this.lbWifiMode.Text = "Wi-Fi Mode";
            // 
            // cboAPMode
            // 
            this.cboAPMode.Items.Add("Station");
            this.cboAPMode.Items.Add("AP");
            this.cboAPMode.Location = new System.Drawing.Point(121, 15);
            this.cboAPMode.Name = "cboAPMode";
            this.cboAPMode.Size = new System.Drawing.Size(122, 23);
            this.cboAPMode.TabIndex = 1;
            // 
            // lbSecurity
            // 
            this.lbSecurity.Location = new System.Drawing.Point(9, 72);
            this.lbSecurity.Name = "lbSecurity";
            this.lbSecurity.Size = new System.Drawing.Size(93, 21);
            this.lbSecurity.Text = "Encryption";
            // 
            // cboEncrption
            // 
            this.cboEncrption.Items.Add("Open");
            this.cboEncrption.Items.Add("WEP");
            this.cboEncrption.Items.Add("WPA");
            this.cboEncrption.Location = new System.Drawing.Point(121, 70);
            this.cboEncrption.Name = "cboEncrption";
            this.cboEncrption.Size = new System.Drawing.Size(122, 23);
            this.cboEncrption.TabIndex = 3;
            // 
            // lbPWD
            // 
            this.lbPWD.Location = new System.Drawing.Point(273, 73);
            this.lbPWD.Name = "lbPWD";
            this.lbPWD.Size = new System.Drawing.Size(72, 19);
            this.lbPWD.Text = "Password";
            // 
            // txtPWD
            // 
            this.txtPWD.Location = new System.Drawing.Point(380, 72);
            this.txtPWD.Name = "txtPWD";
            this.txtPWD.Size = new System.Drawing.Size(105, 23);
            this.txtPWD.TabIndex = 5;
            // 
            // txtStartIP
            // 
            this.txtStartIP.Location = new System.Drawing.Point(380, 144);
            this.txtStartIP.Name = "txtStartIP";
            this.txtStartIP.Size = new System.Drawing.Size(105, 23);
            this.txtStartIP.TabIndex = 9;
            // 
            // lbStartIP
            // 
            this.lbStartIP.Location = new System.Drawing.Point(273, 145);
            this.lbStartIP.Name = "lbStartIP";
            this.lbStartIP.Size = new System.Drawing.Size(72, 19);
            this.lbStartIP.Text = "Start IP";
            // 
            // cboDHCP
            // 
            this.cboDHCP.Items.Add("Off");
            this.cboDHCP.Items.Add("On");
            this.cboDHCP.Location = new System.Drawing.Point(121, 142);
            this.cboDHCP.Name = "cboDHCP";
            this.cboDHCP.Size = new System.Drawing.Size(122, 23);
            this.cboDHCP.TabIndex = 8;
            // 
            // lbDHCP
            // 
            this.lbDHCP.Location = new System.Drawing.Point(9, 144);
            this.lbDHCP.Name = "lbDHCP";
            this.lbDHCP.Size = new System.Drawing.Size(93, 21);
            this.lbDHCP.Text = "DHCP Server";
            // 
            // cboWifiChannel
            // 
            this.cboWifiChannel.Items.Add("1");
            this.cboWifiChannel.Items.Add("2");
            this.cboWifiChannel.Items.Add("3");
            this.cboWifiChannel.Items.Add("4");
            this.cboWifiChannel.Items.Add("5");
            this.cboWifiChannel.Items.Add("6");
            this.cboWifiChannel.Items.Add("7");
            this.cboWifiChannel.Items.Add("8");
            this.cboWifiChannel.Items.Add("9");
            this.cboWifiChannel.Items.Add("10");
            this.cboWifiChannel.Items.Add("11");
            this.cboWifiChannel.Location = new System.Drawing.Point(380, 15);
            this.cboWifiChannel.Name = "cboWifiChannel";
            this.cboWifiChannel.Size = new System.Drawing.Size(105, 23);
            this.cboWifiChannel.TabIndex = 13;
            // 
            // lbWiFiCh
            // 
            this.lbWiFiCh.Location = new System.Drawing.Point(273, 19);
            this.lbWiFiCh.Name = "lbWiFiCh";
            this.lbWiFiCh.Size = new System.Drawing.Size(93, 21);
            this.lbWiFiCh.Text = "Wi-Fi Channel";
            // 
            // txtSSID
            // 
            this.txtSSID.Location = new System.Drawing.Point(121, 43);
            this.txtSSID.Name = "txtSSID";
            this.txtSSID.Size = new System.Drawing.Size(122, 23);
            this.txtSSID.TabIndex = 16;
            // 
            // lbSSID
            // 
            this.lbSSID.Location = new System.Drawing.Point(9, 43);
            this.lbSSID.Name = "lbSSID";
            this.lbSSID.Size = new System.Drawing.Size(72, 19);
            this.lbSSID.Text = "SSID";
            // 
            // cboAddressType
            // 
            this.cboAddressType.Items.Add("Static IP");
            this.cboAddressType.Items.Add("DHCP");
            this.cboAddressType.Location = new System.Drawing.Point(121, 169);
            this.cboAddressType.Name = "cboAddressType";
            this.cboAddressType.Size = new System.Drawing.Size(122, 23);
            this.cboAddressType.TabIndex = 19;
            // 
            // lbAddressType
            // 
            this.lbAddressType.Location = new System.Drawing.Point(9, 171);
            this.lbAddressType.Name = "lbAddressType";
            this.lbAddressType.Size = new System.Drawing.Size(106, 21);
            this.lbAddressType.Text = "IP Address Type";
            // 
            // txtStaticIP
            // 
            this.txtStaticIP.Location = new System.Drawing.Point(380, 169);
            this.txtStaticIP.Name = "txtStaticIP";
            this.txtStaticIP.Size = new System.Drawing.Size(105, 23);
            this.txtStaticIP.TabIndex = 22;
            // 
            // lbStaticIP
            // 
            this.lbStaticIP.Location = new System.Drawing.Point(273, 170);
            this.lbStaticIP.Name = "lbStaticIP";
            this.lbStaticIP.Size = new System.Drawing.Size(72, 19);
            this.lbStaticIP.Text = "Static IP";
            // 
            // txtMask
            // 
            this.txtMask.Location = new System.Drawing.Point(380, 195);
            this.txtMask.Name = "txtMask";
            this.txtMask.Size = new System.Drawing.Size(105, 23);
            this.txtMask.TabIndex = 25;
            // 
            // lbMask
            // 
            this.lbMask.Location = new System.Drawing.Point(273, 196);
            this.lbMask.Name = "lbMask";
            this.lbMask.Size = new System.Drawing.Size(101, 19);
            this.lbMask.Text = "Subnet Mask";
            // 
            // txtGateway
            // 
            this.txtGateway.Location = new System.Drawing.Point(380, 221);
            this.txtGateway.Name = "txtGateway";
            this.txtGateway.Size = new System.Drawing.Size(105, 23);
            this.txtGateway.TabIndex = 28;
            // 
            // lbGateway
            // 
            this.lbGateway.Location = new System.Drawing.Point(273, 222);
            this.lbGateway.Name = "lbGateway";
            this.lbGateway.Size = new System.Drawing.Size(72, 19);
            this.lbGateway.Text = "Gateway";
            // 
            // txtMTCPPort
            // 
            this.txtMTCPPort.Location = new System.Drawing.Point(121, 98);
            this.txtMTCPPort.Name = "txtMTCPPort";
            this.txtMTCPPort.Size = new System.Drawing.Size(122, 23);
            this.txtMTCPPort.TabIndex = 31;
            // 
            // lbMTCPPort
            // 
            this.lbMTCPPort.Location = new System.Drawing.Point(9, 98);
            this.lbMTCPPort.Name = "lbMTCPPort";
            this.lbMTCPPort.Size = new System.Drawing.Size(111, 19);
            this.lbMTCPPort.Text = "Modbus TCP Port";
            // 
            // wifiConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.txtMTCPPort);
            this.Controls.Add(this.lbMTCPPort);
            this.Controls.Add(this.txtGateway);
            this.Controls.Add(this.lbGateway);
            this.Controls.Add(this.txtMask);
            this.Controls.Add(this.lbMask);
            this.Controls.Add(this.txtStaticIP);
            this.Controls.Add(this.lbStaticIP);
            this.Controls.Add(this.cboAddressType);
            this.Controls.Add(this.lbAddressType);
            this.Controls.Add(this.txtSSID);
            this.Controls.Add(this.lbSSID);
            this.Controls.Add(this.cboWifiChannel);
            this.Controls.Add(this.lbWiFiCh);
            this.Controls.Add(this.txtStartIP);
            this.Controls.Add(this.lbStartIP);
            this.Controls.Add(this.cboDHCP);
            this.Controls.Add(this.lbDHCP);
            this.Controls.Add(this.txtPWD);
            this.Controls.Add(this.lbPWD);
            this.Controls.Add(this.cboEncrption);
            this.Controls.Add(this.lbSecurity);
            this.Controls.Add(this.cboAPMode);
            this.Controls.Add(this.lbWifiMode);
            this.Name = "wifiConfig";
            this.Size = new System.Drawing.Size(515, 266);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Stays null in this class, so Dispose only reaches the base call.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// base.Dispose also disposes the child controls added to Controls.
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
