/*
 * Configures and monitors one sensor module through the CIO object given to the constructor, using
 * a tabbed window. The constructor subscribes to the static EventCenter events and calls ConfigID,
 * which picks a configuration control from the protocol and module ID and removes tabs the module
 * does not use. Load reads the offsets and, for iSN301 modules, the alarm settings. The first
 * Activated event starts timer1, and its first tick runs the RunMonitor polling loop. Button
 * handlers write offsets, alarm limits and DO values through AIProtocol and read them back, while
 * the Ch* fields and rdoC decide which channel each call uses.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Globalization;        // NumberFormatInfo
using System.Drawing.Printing;  // PrintDocument,PrintDialog,PrinterSettings,PrintPreviewDialog,PaperSize
using System.Security.Principal;
using Utility;
using ConfigCtrl;
using WDTCtrl;
using IOModule;
using LogCtrl;

using System.ComponentModel;
using System.Drawing;

namespace LANNOTRA
{
    /// <summary>
    /// InitializeComponent lays out every control. The fields after the controls hold the polling
    /// flags, channel numbers and cached DO values that the handlers share.
    /// </summary>
    public class frmDL110 : System.Windows.Forms.Form
    {
        #region Var defined
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RadioButton rdoC;
        private System.Windows.Forms.RadioButton rdoF;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Label lbTempFormat;
        private System.Windows.Forms.PictureBox picTF;
        private System.Windows.Forms.PictureBox picT;
        private System.Windows.Forms.TextBox txtAITemp;
        private System.Windows.Forms.Label lbTemp;
        private System.Windows.Forms.Button btnLux_Up_Offset;
        private System.Windows.Forms.Button btnLux_Down_Offset;
        private System.Windows.Forms.TabControl tabAI;
        private System.Windows.Forms.TabPage tbConfiguration;
        private System.Windows.Forms.Button btnSetting;
        private System.Windows.Forms.TabPage tbAI;
        private System.Windows.Forms.TextBox txtLuxOffset;
        private System.Windows.Forms.PictureBox picDTF;
        private System.Windows.Forms.Button btnHumidityUp;
        private System.Windows.Forms.TextBox txtAIHumid;
        private System.Windows.Forms.Button btnHumidityDown;
        private System.Windows.Forms.TextBox txtHumidityOffset;
        private System.Windows.Forms.PictureBox picDT;
        private System.Windows.Forms.Label lbHumidity;
        private System.Windows.Forms.TextBox txtAIDew;
        private System.Windows.Forms.Label lbDew;
        private System.Windows.Forms.Button btnTemperatureUp;
        private System.Windows.Forms.Button btnTemperatureDown;
        private System.Windows.Forms.TextBox txtTemperatureOffset;
        private System.Windows.Forms.Label lbAmbient;
        private System.Windows.Forms.TextBox txtAIAmbient;
        private System.Windows.Forms.RadioButton rdo1th;
        private System.Windows.Forms.RadioButton rdo1;
        private System.Windows.Forms.Panel panelStep;
        private System.Windows.Forms.Label lbDegree;
        private System.Windows.Forms.TabPage tbLogger;
        private System.Windows.Forms.TabPage tbEvent;
        private System.Windows.Forms.CheckBox ckLogOption;
        private System.Windows.Forms.Button btnSaveEvent;
        private System.Windows.Forms.ListBox lstEvent;
        private System.Windows.Forms.Button btnClear;
        private System.Windows.Forms.TabPage tbAbout;
        private System.Windows.Forms.ListBox lstAbout;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton rdoLux1;
        private System.Windows.Forms.RadioButton rdoLux10;

        /// <summary>
        /// Becomes true only after RunMonitor returns, so a later tick cannot restart the loop.
        /// frmDL110_Closing resets it together with the other flags.
        /// </summary>
        private bool timerActived = false;
        private byte useTT = 0;
        private byte useFF = 0;
        private short useDataFormat = 0;

        private System.Windows.Forms.TabPage tbWDT;
        private System.Windows.Forms.TabPage tbDO;
        private System.Windows.Forms.Panel panelDO;
        private System.Windows.Forms.RadioButton rdo_DO;
        private System.Windows.Forms.CheckBox cKDO0;
        private System.Windows.Forms.Label lbDO0;
        private System.Windows.Forms.RadioButton rdo_SA;
        private System.Windows.Forms.RadioButton rdo_PO;
        private System.Windows.Forms.Button btnSafeValue;
        private System.Windows.Forms.Button btnPowerOn;

        private bool hasWDT = false;
        private bool multiTypeCode = false;
        private System.Windows.Forms.TabPage tbAlarm;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TextBox txtDewL;
        private System.Windows.Forms.Button btnSetAlarm;
        private System.Windows.Forms.TextBox txtDewH;
        private System.Windows.Forms.TextBox txtTempL;
        private System.Windows.Forms.TextBox txtTempH;
        private System.Windows.Forms.Label lbAlarmMode;
        private System.Windows.Forms.TextBox txtHumL;
        private System.Windows.Forms.TextBox txtHumH;
        private System.Windows.Forms.ComboBox cboDew;
        private System.Windows.Forms.TextBox txtAmbL;
        private System.Windows.Forms.ComboBox cboAmbient;
        private System.Windows.Forms.TextBox txtAmbH;
        private System.Windows.Forms.ComboBox cboTemp;
        private System.Windows.Forms.Label lbLowAlarm;
        private System.Windows.Forms.Label lbHighAlarm;
        private System.Windows.Forms.ComboBox cboHumid;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Label lbLAlarmDew;
        private System.Windows.Forms.Button btnLClearDew;
        private System.Windows.Forms.Label lbLAlarmHumid;
        private System.Windows.Forms.Button btnLClearHumid;
        private System.Windows.Forms.Label lbLAlarmTemp;
        private System.Windows.Forms.Button btnLClearTemp;
        private System.Windows.Forms.Label lbLAlm;
        private System.Windows.Forms.Button btnHClearCO2;
        private System.Windows.Forms.Label lbHAlarmDew;
        private System.Windows.Forms.Button btnHClearDew;
        private System.Windows.Forms.Label lbHAlarmHumid;
        private System.Windows.Forms.Button btnHClearHumid;
        private System.Windows.Forms.Label lbHAlarmTemp;
        private System.Windows.Forms.Button btnHClearTemp;
        private System.Windows.Forms.Label lbLAlarmLux;
        private System.Windows.Forms.Button btnHClearCO;
        private System.Windows.Forms.Label lbHAlarmLux;
        private System.Windows.Forms.Label lbHAlm;
        private System.Windows.Forms.Label lbAlmLux;
        private System.Windows.Forms.Label lbAlmDew;
        private System.Windows.Forms.Label lbAlmHum;
        private System.Windows.Forms.Label lbAlmTemp;
        private System.Windows.Forms.CheckBox ckHDew;
        private System.Windows.Forms.CheckBox ckHTem;
        private System.Windows.Forms.CheckBox ckHHum;
        private System.Windows.Forms.CheckBox ckHAmb;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.ComboBox cboBuzzer;
        private System.Windows.Forms.Label lbSec;
        private System.Windows.Forms.TextBox txtBuzzer;
        private System.Windows.Forms.Label lbAlmBuzzer;

        /// <summary>
        /// ConfigID creates at most one of ioConfig, wifiCtrl and ble: ioConfig when useProtocol is
        /// not 2, wifiCtrl for protocol 2 with "WF" in the module ID, and ble for protocol 2 with
        /// "BLE". The others stay null, and btnSetting_Click chooses its path by testing wifiCtrl.
        /// </summary>
        private ConfigCtrl.ConfigCtrl ioConfig;
        private WDTCtrl.WDTCtrl wdt;
        private CIO gIO;
        private wifiConfig wifiCtrl;
        private bleCtrl ble;

        #endregion

        #region Constructor
        /// <summary>
        /// Filled from the executing assembly in the constructor and listed on the About tab during
        /// Load.
        /// </summary>
        public string assemName = string.Empty;
        public string assemVer = string.Empty;

        /// <summary>
        /// InitializeComponent must run first, because ConfigID adds controls to tabAI and removes
        /// pages from it. The handlers are attached before ConfigID, but OnConfigEvent and
        /// OnExceptionMessage show nothing until the first Activated event sets activated. An
        /// exception in ConfigID goes to EventCenter.Raise instead of leaving the constructor, so
        /// the form still opens with the tabs set up so far.
        /// </summary>
        public frmDL110(CIO io, bool ifOffline)
        {
            InitializeComponent();
            Assembly asm = Assembly.GetExecutingAssembly();
            AssemblyName asmName = asm.GetName();
            assemName = asmName.Name;
            assemVer = asmName.Version.ToString();

            gIO = io;
            // Stored on the shared gIO so code that reads gIO.isOffline, such as RunMonitor, sees
            // the same mode as the form.
            gIO.isOffline = ifOffline;

            EventCenter.doConfigEvent += new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent += new EventCenter.ExceptionHandler(OnExceptionMessage);
            try
            {
                // Must be set before ConfigID, which passes it to the constructor of each control
                // it creates.
                OfflineFlag = ifOffline;
                ConfigID();
            }
            catch (Exception exc)
            {
                EventCenter.Raise(exc.Message, "Init UI failed ");
            }
        }
        #endregion

        #region Windows Form Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the tabs and wires the handlers. The Clear Latch buttons carry the Tag strings
        /// "LUX", "Humidity", "Temperature" and "Dew", which Clear_Low_Latch and Clear_Hih_Latch
        /// switch on. The Tag "0" on cKDO0 is the DO channel that WriteDOBit writes. picT shares a
        /// location with picTF, and picDT with picDTF, so the CheckedChanged handlers of rdoC and
        /// rdoF pick the visible icon by visibility alone.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDL110));
            this.rdoC = new System.Windows.Forms.RadioButton();
            this.rdoF = new System.Windows.Forms.RadioButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.lbTempFormat = new System.Windows.Forms.Label();
            this.picTF = new System.Windows.Forms.PictureBox();
            this.picT = new System.Windows.Forms.PictureBox();
            this.txtAITemp = new System.Windows.Forms.TextBox();
            this.lbTemp = new System.Windows.Forms.Label();
            this.btnLux_Up_Offset = new System.Windows.Forms.Button();
            this.btnLux_Down_Offset = new System.Windows.Forms.Button();
            this.tabAI = new System.Windows.Forms.TabControl();
            this.tbConfiguration = new System.Windows.Forms.TabPage();
            this.btnSetting = new System.Windows.Forms.Button();
            this.tbAI = new System.Windows.Forms.TabPage();
            this.panel4 = new System.Windows.Forms.Panel();
            this.lbLAlarmDew = new System.Windows.Forms.Label();
            this.btnLClearDew = new System.Windows.Forms.Button();
            this.lbLAlarmHumid = new System.Windows.Forms.Label();
            this.btnLClearHumid = new System.Windows.Forms.Button();
            this.lbLAlarmTemp = new System.Windows.Forms.Label();
            this.btnLClearTemp = new System.Windows.Forms.Button();
            this.lbLAlm = new System.Windows.Forms.Label();
            this.btnHClearCO2 = new System.Windows.Forms.Button();
            this.lbHAlarmDew = new System.Windows.Forms.Label();
            this.btnHClearDew = new System.Windows.Forms.Button();
            this.lbHAlarmHumid = new System.Windows.Forms.Label();
            this.btnHClearHumid = new System.Windows.Forms.Button();
            this.lbHAlarmTemp = new System.Windows.Forms.Label();
            this.btnHClearTemp = new System.Windows.Forms.Button();
            this.lbLAlarmLux = new System.Windows.Forms.Label();
            this.btnHClearCO = new System.Windows.Forms.Button();
            this.lbHAlarmLux = new System.Windows.Forms.Label();
            this.lbHAlm = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.rdoLux1 = new System.Windows.Forms.RadioButton();
            this.rdoLux10 = new System.Windows.Forms.RadioButton();
            this.txtLuxOffset = new System.Windows.Forms.TextBox();
            this.txtAIAmbient = new System.Windows.Forms.TextBox();
            this.lbAmbient = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lbDegree = new System.Windows.Forms.Label();
            this.btnHumidityUp = new System.Windows.Forms.Button();
            this.txtAIDew = new System.Windows.Forms.TextBox();
            this.rdo1 = new System.Windows.Forms.RadioButton();
            this.txtTemperatureOffset = new System.Windows.Forms.TextBox();
            this.rdo1th = new System.Windows.Forms.RadioButton();
            this.panelStep = new System.Windows.Forms.Panel();
            this.btnTemperatureDown = new System.Windows.Forms.Button();
            this.btnTemperatureUp = new System.Windows.Forms.Button();
            this.lbDew = new System.Windows.Forms.Label();
            this.txtAIHumid = new System.Windows.Forms.TextBox();
            this.lbHumidity = new System.Windows.Forms.Label();
            this.picDT = new System.Windows.Forms.PictureBox();
            this.btnHumidityDown = new System.Windows.Forms.Button();
            this.txtHumidityOffset = new System.Windows.Forms.TextBox();
            this.picDTF = new System.Windows.Forms.PictureBox();
            this.tbAlarm = new System.Windows.Forms.TabPage();
            this.panel3 = new System.Windows.Forms.Panel();
            this.cboBuzzer = new System.Windows.Forms.ComboBox();
            this.lbSec = new System.Windows.Forms.Label();
            this.txtBuzzer = new System.Windows.Forms.TextBox();
            this.lbAlmBuzzer = new System.Windows.Forms.Label();
            this.ckHDew = new System.Windows.Forms.CheckBox();
            this.ckHTem = new System.Windows.Forms.CheckBox();
            this.ckHHum = new System.Windows.Forms.CheckBox();
            this.ckHAmb = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.lbAlmDew = new System.Windows.Forms.Label();
            this.lbAlmHum = new System.Windows.Forms.Label();
            this.lbAlmTemp = new System.Windows.Forms.Label();
            this.lbAlmLux = new System.Windows.Forms.Label();
            this.txtDewL = new System.Windows.Forms.TextBox();
            this.btnSetAlarm = new System.Windows.Forms.Button();
            this.txtDewH = new System.Windows.Forms.TextBox();
            this.txtTempL = new System.Windows.Forms.TextBox();
            this.txtTempH = new System.Windows.Forms.TextBox();
            this.lbAlarmMode = new System.Windows.Forms.Label();
            this.txtHumL = new System.Windows.Forms.TextBox();
            this.txtHumH = new System.Windows.Forms.TextBox();
            this.cboDew = new System.Windows.Forms.ComboBox();
            this.txtAmbL = new System.Windows.Forms.TextBox();
            this.cboAmbient = new System.Windows.Forms.ComboBox();
            this.txtAmbH = new System.Windows.Forms.TextBox();
            this.cboTemp = new System.Windows.Forms.ComboBox();
            this.lbLowAlarm = new System.Windows.Forms.Label();
            this.lbHighAlarm = new System.Windows.Forms.Label();
            this.cboHumid = new System.Windows.Forms.ComboBox();
            this.tbDO = new System.Windows.Forms.TabPage();
            this.panelDO = new System.Windows.Forms.Panel();
            this.rdo_DO = new System.Windows.Forms.RadioButton();
            this.cKDO0 = new System.Windows.Forms.CheckBox();
            this.lbDO0 = new System.Windows.Forms.Label();
            this.rdo_SA = new System.Windows.Forms.RadioButton();
            this.rdo_PO = new System.Windows.Forms.RadioButton();
            this.btnSafeValue = new System.Windows.Forms.Button();
            this.btnPowerOn = new System.Windows.Forms.Button();
            this.tbWDT = new System.Windows.Forms.TabPage();
            this.tbLogger = new System.Windows.Forms.TabPage();
            this.tbEvent = new System.Windows.Forms.TabPage();
            this.ckLogOption = new System.Windows.Forms.CheckBox();
            this.btnSaveEvent = new System.Windows.Forms.Button();
            this.lstEvent = new System.Windows.Forms.ListBox();
            this.btnClear = new System.Windows.Forms.Button();
            this.tbAbout = new System.Windows.Forms.TabPage();
            this.lstAbout = new System.Windows.Forms.ListBox();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.btnExit = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer();
            this.tabAI.SuspendLayout();
            this.tbConfiguration.SuspendLayout();
            this.tbAI.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tbAlarm.SuspendLayout();
            this.panel3.SuspendLayout();
            this.tbDO.SuspendLayout();
            this.panelDO.SuspendLayout();
            this.tbEvent.SuspendLayout();
            this.tbAbout.SuspendLayout();
            this.SuspendLayout();

            this.rdoC.Checked = true;
            this.rdoC.Location = new System.Drawing.Point(185, 86);
            this.rdoC.Name = "rdoC";
            this.rdoC.Size = new System.Drawing.Size(24, 20);
            this.rdoC.TabIndex = 265;
            this.rdoC.Click += new System.EventHandler(this.SetFormat);
            this.rdoC.CheckedChanged += new System.EventHandler(this.rdoC_CheckedChanged);

            this.rdoF.Location = new System.Drawing.Point(234, 86);
            this.rdoF.Name = "rdoF";
            this.rdoF.Size = new System.Drawing.Size(24, 20);
            this.rdoF.TabIndex = 264;
            this.rdoF.TabStop = false;
            this.rdoF.Click += new System.EventHandler(this.SetFormat);
            this.rdoF.CheckedChanged += new System.EventHandler(this.rdoF_CheckedChanged);

            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(257, 84);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(23, 23);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(209, 84);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(23, 23);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

            this.lbTempFormat.Location = new System.Drawing.Point(7, 86);
            this.lbTempFormat.Name = "lbTempFormat";
            this.lbTempFormat.Size = new System.Drawing.Size(131, 19);
            this.lbTempFormat.Text = "Temperature Format";

            this.picTF.Image = ((System.Drawing.Image)(resources.GetObject("picTF.Image")));
            this.picTF.Location = new System.Drawing.Point(275, 120);
            this.picTF.Name = "picTF";
            this.picTF.Size = new System.Drawing.Size(23, 23);
            this.picTF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

            this.picT.Image = ((System.Drawing.Image)(resources.GetObject("picT.Image")));
            this.picT.Location = new System.Drawing.Point(275, 120);
            this.picT.Name = "picT";
            this.picT.Size = new System.Drawing.Size(23, 23);
            this.picT.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

            this.txtAITemp.Location = new System.Drawing.Point(185, 120);
            this.txtAITemp.Name = "txtAITemp";
            this.txtAITemp.Size = new System.Drawing.Size(85, 23);
            this.txtAITemp.TabIndex = 227;

            this.lbTemp.Location = new System.Drawing.Point(7, 120);
            this.lbTemp.Name = "lbTemp";
            this.lbTemp.Size = new System.Drawing.Size(146, 19);
            this.lbTemp.Text = "Temperature";

            this.btnLux_Up_Offset.Location = new System.Drawing.Point(306, 58);
            this.btnLux_Up_Offset.Name = "btnLux_Up_Offset";
            this.btnLux_Up_Offset.Size = new System.Drawing.Size(21, 23);
            this.btnLux_Up_Offset.TabIndex = 203;
            this.btnLux_Up_Offset.Tag = "0";
            this.btnLux_Up_Offset.Text = "+";
            this.btnLux_Up_Offset.Click += new System.EventHandler(this.btnLux_Up_Offset_Click);

            this.btnLux_Down_Offset.Location = new System.Drawing.Point(327, 58);
            this.btnLux_Down_Offset.Name = "btnLux_Down_Offset";
            this.btnLux_Down_Offset.Size = new System.Drawing.Size(21, 23);
            this.btnLux_Down_Offset.TabIndex = 204;
            this.btnLux_Down_Offset.Tag = "1";
            this.btnLux_Down_Offset.Text = "-";
            this.btnLux_Down_Offset.Click += new System.EventHandler(this.btnLux_Down_Offset_Click);

            this.tabAI.Controls.Add(this.tbConfiguration);
            this.tabAI.Controls.Add(this.tbAI);
            this.tabAI.Controls.Add(this.tbAlarm);
            this.tabAI.Controls.Add(this.tbDO);
            this.tabAI.Controls.Add(this.tbWDT);
            this.tabAI.Controls.Add(this.tbLogger);
            this.tabAI.Controls.Add(this.tbEvent);
            this.tabAI.Controls.Add(this.tbAbout);
            this.tabAI.Location = new System.Drawing.Point(3, 3);
            this.tabAI.Name = "tabAI";
            this.tabAI.SelectedIndex = 0;
            this.tabAI.Size = new System.Drawing.Size(782, 383);
            this.tabAI.TabIndex = 134;

            this.tbConfiguration.Controls.Add(this.btnSetting);
            this.tbConfiguration.Location = new System.Drawing.Point(4, 25);
            this.tbConfiguration.Name = "tbConfiguration";
            this.tbConfiguration.Size = new System.Drawing.Size(774, 354);
            this.tbConfiguration.Text = "Configuration";

            this.btnSetting.Location = new System.Drawing.Point(412, 234);
            this.btnSetting.Name = "btnSetting";
            this.btnSetting.Size = new System.Drawing.Size(224, 28);
            this.btnSetting.TabIndex = 112;
            this.btnSetting.Text = "Set Module Configurations";
            this.btnSetting.Click += new System.EventHandler(this.btnSetting_Click);

            this.tbAI.Controls.Add(this.panel4);
            this.tbAI.Controls.Add(this.panel2);
            this.tbAI.Controls.Add(this.panel1);
            this.tbAI.Location = new System.Drawing.Point(4, 25);
            this.tbAI.Name = "tbAI";
            this.tbAI.Size = new System.Drawing.Size(774, 354);
            this.tbAI.Text = "AI";

            this.panel4.Controls.Add(this.lbLAlarmDew);
            this.panel4.Controls.Add(this.btnLClearDew);
            this.panel4.Controls.Add(this.lbLAlarmHumid);
            this.panel4.Controls.Add(this.btnLClearHumid);
            this.panel4.Controls.Add(this.lbLAlarmTemp);
            this.panel4.Controls.Add(this.btnLClearTemp);
            this.panel4.Controls.Add(this.lbLAlm);
            this.panel4.Controls.Add(this.btnHClearCO2);
            this.panel4.Controls.Add(this.lbHAlarmDew);
            this.panel4.Controls.Add(this.btnHClearDew);
            this.panel4.Controls.Add(this.lbHAlarmHumid);
            this.panel4.Controls.Add(this.btnHClearHumid);
            this.panel4.Controls.Add(this.lbHAlarmTemp);
            this.panel4.Controls.Add(this.btnHClearTemp);
            this.panel4.Controls.Add(this.lbLAlarmLux);
            this.panel4.Controls.Add(this.btnHClearCO);
            this.panel4.Controls.Add(this.lbHAlarmLux);
            this.panel4.Controls.Add(this.lbHAlm);
            this.panel4.Location = new System.Drawing.Point(431, 3);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(340, 291);

            this.lbLAlarmDew.BackColor = System.Drawing.Color.Red;
            this.lbLAlarmDew.Location = new System.Drawing.Point(178, 259);
            this.lbLAlarmDew.Name = "lbLAlarmDew";
            this.lbLAlarmDew.Size = new System.Drawing.Size(50, 23);

            this.btnLClearDew.Location = new System.Drawing.Point(236, 259);
            this.btnLClearDew.Name = "btnLClearDew";
            this.btnLClearDew.Size = new System.Drawing.Size(88, 23);
            this.btnLClearDew.TabIndex = 357;
            this.btnLClearDew.Tag = "Dew";
            this.btnLClearDew.Text = "Clear Latch";
            this.btnLClearDew.Click += new System.EventHandler(this.Clear_Low_Latch);

            this.lbLAlarmHumid.BackColor = System.Drawing.Color.Red;
            this.lbLAlarmHumid.Location = new System.Drawing.Point(178, 155);
            this.lbLAlarmHumid.Name = "lbLAlarmHumid";
            this.lbLAlarmHumid.Size = new System.Drawing.Size(50, 23);

            this.btnLClearHumid.Location = new System.Drawing.Point(236, 154);
            this.btnLClearHumid.Name = "btnLClearHumid";
            this.btnLClearHumid.Size = new System.Drawing.Size(88, 23);
            this.btnLClearHumid.TabIndex = 356;
            this.btnLClearHumid.Tag = "Humidity";
            this.btnLClearHumid.Text = "Clear Latch";
            this.btnLClearHumid.Click += new System.EventHandler(this.Clear_Low_Latch);

            this.lbLAlarmTemp.BackColor = System.Drawing.Color.Red;
            this.lbLAlarmTemp.Location = new System.Drawing.Point(178, 224);
            this.lbLAlarmTemp.Name = "lbLAlarmTemp";
            this.lbLAlarmTemp.Size = new System.Drawing.Size(50, 23);

            this.btnLClearTemp.Location = new System.Drawing.Point(236, 224);
            this.btnLClearTemp.Name = "btnLClearTemp";
            this.btnLClearTemp.Size = new System.Drawing.Size(88, 23);
            this.btnLClearTemp.TabIndex = 355;
            this.btnLClearTemp.Tag = "Temperature";
            this.btnLClearTemp.Text = "Clear Latch";
            this.btnLClearTemp.Click += new System.EventHandler(this.Clear_Low_Latch);

            this.lbLAlm.Location = new System.Drawing.Point(178, 12);
            this.lbLAlm.Name = "lbLAlm";
            this.lbLAlm.Size = new System.Drawing.Size(76, 19);
            this.lbLAlm.Text = "Low Alarm ";

            this.btnHClearCO2.Location = new System.Drawing.Point(236, 57);
            this.btnHClearCO2.Name = "btnHClearCO2";
            this.btnHClearCO2.Size = new System.Drawing.Size(88, 23);
            this.btnHClearCO2.TabIndex = 354;
            this.btnHClearCO2.Tag = "LUX";
            this.btnHClearCO2.Text = "Clear Latch";
            this.btnHClearCO2.Click += new System.EventHandler(this.Clear_Low_Latch);

            this.lbHAlarmDew.BackColor = System.Drawing.Color.Red;
            this.lbHAlarmDew.Location = new System.Drawing.Point(9, 258);
            this.lbHAlarmDew.Name = "lbHAlarmDew";
            this.lbHAlarmDew.Size = new System.Drawing.Size(50, 23);

            this.btnHClearDew.Location = new System.Drawing.Point(67, 258);
            this.btnHClearDew.Name = "btnHClearDew";
            this.btnHClearDew.Size = new System.Drawing.Size(88, 23);
            this.btnHClearDew.TabIndex = 353;
            this.btnHClearDew.Tag = "Dew";
            this.btnHClearDew.Text = "Clear Latch";
            this.btnHClearDew.Click += new System.EventHandler(this.Clear_Hih_Latch);

            this.lbHAlarmHumid.BackColor = System.Drawing.Color.Red;
            this.lbHAlarmHumid.Location = new System.Drawing.Point(9, 155);
            this.lbHAlarmHumid.Name = "lbHAlarmHumid";
            this.lbHAlarmHumid.Size = new System.Drawing.Size(50, 23);

            this.btnHClearHumid.Location = new System.Drawing.Point(67, 154);
            this.btnHClearHumid.Name = "btnHClearHumid";
            this.btnHClearHumid.Size = new System.Drawing.Size(88, 23);
            this.btnHClearHumid.TabIndex = 352;
            this.btnHClearHumid.Tag = "Humidity";
            this.btnHClearHumid.Text = "Clear Latch";
            this.btnHClearHumid.Click += new System.EventHandler(this.Clear_Hih_Latch);

            this.lbHAlarmTemp.BackColor = System.Drawing.Color.Red;
            this.lbHAlarmTemp.Location = new System.Drawing.Point(9, 224);
            this.lbHAlarmTemp.Name = "lbHAlarmTemp";
            this.lbHAlarmTemp.Size = new System.Drawing.Size(50, 23);

            this.btnHClearTemp.Location = new System.Drawing.Point(67, 224);
            this.btnHClearTemp.Name = "btnHClearTemp";
            this.btnHClearTemp.Size = new System.Drawing.Size(88, 23);
            this.btnHClearTemp.TabIndex = 351;
            this.btnHClearTemp.Tag = "Temperature";
            this.btnHClearTemp.Text = "Clear Latch";
            this.btnHClearTemp.Click += new System.EventHandler(this.Clear_Hih_Latch);

            this.lbLAlarmLux.BackColor = System.Drawing.Color.Red;
            this.lbLAlarmLux.Location = new System.Drawing.Point(178, 59);
            this.lbLAlarmLux.Name = "lbLAlarmLux";
            this.lbLAlarmLux.Size = new System.Drawing.Size(50, 23);

            this.btnHClearCO.Location = new System.Drawing.Point(67, 59);
            this.btnHClearCO.Name = "btnHClearCO";
            this.btnHClearCO.Size = new System.Drawing.Size(88, 23);
            this.btnHClearCO.TabIndex = 350;
            this.btnHClearCO.Tag = "LUX";
            this.btnHClearCO.Text = "Clear Latch";
            this.btnHClearCO.Click += new System.EventHandler(this.Clear_Hih_Latch);

            this.lbHAlarmLux.BackColor = System.Drawing.Color.Red;
            this.lbHAlarmLux.Location = new System.Drawing.Point(9, 59);
            this.lbHAlarmLux.Name = "lbHAlarmLux";
            this.lbHAlarmLux.Size = new System.Drawing.Size(50, 23);

            this.lbHAlm.Location = new System.Drawing.Point(8, 8);
            this.lbHAlm.Name = "lbHAlm";
            this.lbHAlm.Size = new System.Drawing.Size(76, 19);
            this.lbHAlm.Text = "High Alarm ";

            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.rdoLux1);
            this.panel2.Controls.Add(this.rdoLux10);
            this.panel2.Controls.Add(this.btnLux_Up_Offset);
            this.panel2.Controls.Add(this.btnLux_Down_Offset);
            this.panel2.Controls.Add(this.txtLuxOffset);
            this.panel2.Controls.Add(this.txtAIAmbient);
            this.panel2.Controls.Add(this.lbAmbient);
            this.panel2.Location = new System.Drawing.Point(5, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(420, 98);

            this.label1.Location = new System.Drawing.Point(304, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(108, 19);
            this.label1.Text = "Degree of offset";

            this.rdoLux1.Checked = true;
            this.rdoLux1.Location = new System.Drawing.Point(306, 31);
            this.rdoLux1.Name = "rdoLux1";
            this.rdoLux1.Size = new System.Drawing.Size(44, 19);
            this.rdoLux1.TabIndex = 279;
            this.rdoLux1.Text = "1";

            this.rdoLux10.Location = new System.Drawing.Point(356, 31);
            this.rdoLux10.Name = "rdoLux10";
            this.rdoLux10.Size = new System.Drawing.Size(48, 19);
            this.rdoLux10.TabIndex = 280;
            this.rdoLux10.TabStop = false;
            this.rdoLux10.Text = "10";

            this.txtLuxOffset.Location = new System.Drawing.Point(348, 58);
            this.txtLuxOffset.Name = "txtLuxOffset";
            this.txtLuxOffset.Size = new System.Drawing.Size(59, 23);
            this.txtLuxOffset.TabIndex = 205;

            this.txtAIAmbient.Location = new System.Drawing.Point(183, 59);
            this.txtAIAmbient.Name = "txtAIAmbient";
            this.txtAIAmbient.Size = new System.Drawing.Size(85, 23);
            this.txtAIAmbient.TabIndex = 82;

            this.lbAmbient.Location = new System.Drawing.Point(4, 59);
            this.lbAmbient.Name = "lbAmbient";
            this.lbAmbient.Size = new System.Drawing.Size(149, 19);
            this.lbAmbient.Text = "Ambient Light (lux)";

            this.panel1.Controls.Add(this.lbDegree);
            this.panel1.Controls.Add(this.btnHumidityUp);
            this.panel1.Controls.Add(this.txtAIDew);
            this.panel1.Controls.Add(this.panelStep);
            this.panel1.Controls.Add(this.rdoC);
            this.panel1.Controls.Add(this.txtTemperatureOffset);
            this.panel1.Controls.Add(this.rdoF);
            this.panel1.Controls.Add(this.btnTemperatureDown);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Controls.Add(this.btnTemperatureUp);
            this.panel1.Controls.Add(this.pictureBox2);
            this.panel1.Controls.Add(this.lbDew);
            this.panel1.Controls.Add(this.txtAIHumid);
            this.panel1.Controls.Add(this.lbTempFormat);
            this.panel1.Controls.Add(this.lbHumidity);
            this.panel1.Controls.Add(this.picDT);
            this.panel1.Controls.Add(this.btnHumidityDown);
            this.panel1.Controls.Add(this.picTF);
            this.panel1.Controls.Add(this.txtHumidityOffset);
            this.panel1.Controls.Add(this.picDTF);
            this.panel1.Controls.Add(this.picT);
            this.panel1.Controls.Add(this.lbTemp);
            this.panel1.Controls.Add(this.txtAITemp);
            this.panel1.Location = new System.Drawing.Point(5, 107);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(420, 188);

            this.lbDegree.Location = new System.Drawing.Point(305, 7);
            this.lbDegree.Name = "lbDegree";
            this.lbDegree.Size = new System.Drawing.Size(108, 19);
            this.lbDegree.Text = "Degree of offset";

            this.btnHumidityUp.Location = new System.Drawing.Point(308, 50);
            this.btnHumidityUp.Name = "btnHumidityUp";
            this.btnHumidityUp.Size = new System.Drawing.Size(21, 23);
            this.btnHumidityUp.TabIndex = 10;
            this.btnHumidityUp.Text = "+";
            this.btnHumidityUp.Click += new System.EventHandler(this.btnHumidityUp_Click);

            this.txtAIDew.Location = new System.Drawing.Point(185, 151);
            this.txtAIDew.Name = "txtAIDew";
            this.txtAIDew.Size = new System.Drawing.Size(85, 23);
            this.txtAIDew.TabIndex = 8;

            this.panelStep.Controls.Add(this.rdo1);
            this.panelStep.Controls.Add(this.rdo1th);
            this.panelStep.Location = new System.Drawing.Point(307, 25);
            this.panelStep.Name = "panelStep";
            this.panelStep.Size = new System.Drawing.Size(98, 19);

            this.rdo1.Checked = true;
            this.rdo1.Location = new System.Drawing.Point(0, 0);
            this.rdo1.Name = "rdo1";
            this.rdo1.Size = new System.Drawing.Size(44, 19);
            this.rdo1.TabIndex = 5;
            this.rdo1.Text = "1";

            this.txtTemperatureOffset.Location = new System.Drawing.Point(350, 120);
            this.txtTemperatureOffset.Name = "txtTemperatureOffset";
            this.txtTemperatureOffset.Size = new System.Drawing.Size(59, 23);
            this.txtTemperatureOffset.TabIndex = 15;

            this.rdo1th.Location = new System.Drawing.Point(50, 0);
            this.rdo1th.Name = "rdo1th";
            this.rdo1th.Size = new System.Drawing.Size(48, 19);
            this.rdo1th.TabIndex = 6;
            this.rdo1th.TabStop = false;
            this.rdo1th.Text = "0.1";

            this.btnTemperatureDown.Location = new System.Drawing.Point(329, 120);
            this.btnTemperatureDown.Name = "btnTemperatureDown";
            this.btnTemperatureDown.Size = new System.Drawing.Size(21, 23);
            this.btnTemperatureDown.TabIndex = 14;
            this.btnTemperatureDown.Text = "-";
            this.btnTemperatureDown.Click += new System.EventHandler(this.btnTemperatureDown_Click);

            this.btnTemperatureUp.Location = new System.Drawing.Point(308, 120);
            this.btnTemperatureUp.Name = "btnTemperatureUp";
            this.btnTemperatureUp.Size = new System.Drawing.Size(21, 23);
            this.btnTemperatureUp.TabIndex = 13;
            this.btnTemperatureUp.Text = "+";
            this.btnTemperatureUp.Click += new System.EventHandler(this.btnTemperatureUp_Click);

            this.lbDew.Location = new System.Drawing.Point(7, 155);
            this.lbDew.Name = "lbDew";
            this.lbDew.Size = new System.Drawing.Size(172, 19);
            this.lbDew.Text = "Dew Point Temperature";

            this.txtAIHumid.Location = new System.Drawing.Point(185, 50);
            this.txtAIHumid.Name = "txtAIHumid";
            this.txtAIHumid.Size = new System.Drawing.Size(85, 23);
            this.txtAIHumid.TabIndex = 7;

            this.lbHumidity.Location = new System.Drawing.Point(7, 54);
            this.lbHumidity.Name = "lbHumidity";
            this.lbHumidity.Size = new System.Drawing.Size(90, 19);
            this.lbHumidity.Text = "Humidity (%)";

            this.picDT.Image = ((System.Drawing.Image)(resources.GetObject("picDT.Image")));
            this.picDT.Location = new System.Drawing.Point(275, 151);
            this.picDT.Name = "picDT";
            this.picDT.Size = new System.Drawing.Size(23, 23);
            this.picDT.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

            this.btnHumidityDown.Location = new System.Drawing.Point(329, 50);
            this.btnHumidityDown.Name = "btnHumidityDown";
            this.btnHumidityDown.Size = new System.Drawing.Size(21, 23);
            this.btnHumidityDown.TabIndex = 11;
            this.btnHumidityDown.Text = "-";
            this.btnHumidityDown.Click += new System.EventHandler(this.btnHumidityDown_Click);

            this.txtHumidityOffset.Location = new System.Drawing.Point(350, 50);
            this.txtHumidityOffset.Name = "txtHumidityOffset";
            this.txtHumidityOffset.Size = new System.Drawing.Size(59, 23);
            this.txtHumidityOffset.TabIndex = 12;

            this.picDTF.Image = ((System.Drawing.Image)(resources.GetObject("picDTF.Image")));
            this.picDTF.Location = new System.Drawing.Point(275, 151);
            this.picDTF.Name = "picDTF";
            this.picDTF.Size = new System.Drawing.Size(23, 23);
            this.picDTF.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

            this.tbAlarm.Controls.Add(this.panel3);
            this.tbAlarm.Location = new System.Drawing.Point(4, 25);
            this.tbAlarm.Name = "tbAlarm";
            this.tbAlarm.Size = new System.Drawing.Size(774, 354);
            this.tbAlarm.Text = "Alarm";

            this.panel3.Controls.Add(this.cboBuzzer);
            this.panel3.Controls.Add(this.lbSec);
            this.panel3.Controls.Add(this.txtBuzzer);
            this.panel3.Controls.Add(this.lbAlmBuzzer);
            this.panel3.Controls.Add(this.ckHDew);
            this.panel3.Controls.Add(this.ckHTem);
            this.panel3.Controls.Add(this.ckHHum);
            this.panel3.Controls.Add(this.ckHAmb);
            this.panel3.Controls.Add(this.label7);
            this.panel3.Controls.Add(this.lbAlmDew);
            this.panel3.Controls.Add(this.lbAlmHum);
            this.panel3.Controls.Add(this.lbAlmTemp);
            this.panel3.Controls.Add(this.lbAlmLux);
            this.panel3.Controls.Add(this.txtDewL);
            this.panel3.Controls.Add(this.btnSetAlarm);
            this.panel3.Controls.Add(this.txtDewH);
            this.panel3.Controls.Add(this.txtTempL);
            this.panel3.Controls.Add(this.txtTempH);
            this.panel3.Controls.Add(this.lbAlarmMode);
            this.panel3.Controls.Add(this.txtHumL);
            this.panel3.Controls.Add(this.txtHumH);
            this.panel3.Controls.Add(this.cboDew);
            this.panel3.Controls.Add(this.txtAmbL);
            this.panel3.Controls.Add(this.cboAmbient);
            this.panel3.Controls.Add(this.txtAmbH);
            this.panel3.Controls.Add(this.cboTemp);
            this.panel3.Controls.Add(this.lbLowAlarm);
            this.panel3.Controls.Add(this.lbHighAlarm);
            this.panel3.Controls.Add(this.cboHumid);
            this.panel3.Location = new System.Drawing.Point(3, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(750, 348);

            this.cboBuzzer.Items.Add("0~250 Sec");
            this.cboBuzzer.Items.Add("Continuously");
            this.cboBuzzer.Location = new System.Drawing.Point(204, 215);
            this.cboBuzzer.Name = "cboBuzzer";
            this.cboBuzzer.Size = new System.Drawing.Size(122, 23);
            this.cboBuzzer.TabIndex = 341;

            this.lbSec.Location = new System.Drawing.Point(428, 220);
            this.lbSec.Name = "lbSec";
            this.lbSec.Size = new System.Drawing.Size(79, 19);
            this.lbSec.Text = "0 ~ 250 sec";

            this.txtBuzzer.Location = new System.Drawing.Point(347, 217);
            this.txtBuzzer.Name = "txtBuzzer";
            this.txtBuzzer.Size = new System.Drawing.Size(75, 23);
            this.txtBuzzer.TabIndex = 340;

            this.lbAlmBuzzer.Location = new System.Drawing.Point(16, 217);
            this.lbAlmBuzzer.Name = "lbAlmBuzzer";
            this.lbAlmBuzzer.Size = new System.Drawing.Size(182, 19);
            this.lbAlmBuzzer.Text = " Buzzer On Alarm Time";

            this.ckHDew.Location = new System.Drawing.Point(579, 171);
            this.ckHDew.Name = "ckHDew";
            this.ckHDew.Size = new System.Drawing.Size(25, 17);
            this.ckHDew.TabIndex = 335;

            this.ckHTem.Location = new System.Drawing.Point(579, 136);
            this.ckHTem.Name = "ckHTem";
            this.ckHTem.Size = new System.Drawing.Size(25, 17);
            this.ckHTem.TabIndex = 334;

            this.ckHHum.Location = new System.Drawing.Point(579, 102);
            this.ckHHum.Name = "ckHHum";
            this.ckHHum.Size = new System.Drawing.Size(25, 17);
            this.ckHHum.TabIndex = 333;

            this.ckHAmb.Location = new System.Drawing.Point(579, 62);
            this.ckHAmb.Name = "ckHAmb";
            this.ckHAmb.Size = new System.Drawing.Size(25, 17);
            this.ckHAmb.TabIndex = 331;

            this.label7.Location = new System.Drawing.Point(524, 14);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(141, 20);
            this.label7.Text = "Alarm Buzzer On";
            this.label7.TextAlign = System.Drawing.ContentAlignment.TopCenter;

            this.lbAlmDew.Location = new System.Drawing.Point(16, 169);
            this.lbAlmDew.Name = "lbAlmDew";
            this.lbAlmDew.Size = new System.Drawing.Size(182, 19);
            this.lbAlmDew.Text = "Dew Point Temperature";

            this.lbAlmHum.Location = new System.Drawing.Point(16, 100);
            this.lbAlmHum.Name = "lbAlmHum";
            this.lbAlmHum.Size = new System.Drawing.Size(90, 19);
            this.lbAlmHum.Text = "Humidity (%)";

            this.lbAlmTemp.Location = new System.Drawing.Point(16, 134);
            this.lbAlmTemp.Name = "lbAlmTemp";
            this.lbAlmTemp.Size = new System.Drawing.Size(161, 19);
            this.lbAlmTemp.Text = "Temperature";

            this.lbAlmLux.Location = new System.Drawing.Point(16, 60);
            this.lbAlmLux.Name = "lbAlmLux";
            this.lbAlmLux.Size = new System.Drawing.Size(149, 19);
            this.lbAlmLux.Text = "Ambient Light (lux)";

            this.txtDewL.Location = new System.Drawing.Point(412, 168);
            this.txtDewL.Name = "txtDewL";
            this.txtDewL.Size = new System.Drawing.Size(99, 23);
            this.txtDewL.TabIndex = 316;

            this.btnSetAlarm.Location = new System.Drawing.Point(204, 274);
            this.btnSetAlarm.Name = "btnSetAlarm";
            this.btnSetAlarm.Size = new System.Drawing.Size(175, 23);
            this.btnSetAlarm.TabIndex = 279;
            this.btnSetAlarm.Text = "Set Alarm Configurations";
            this.btnSetAlarm.Click += new System.EventHandler(this.btnSetAlarm_Click);

            this.txtDewH.Location = new System.Drawing.Point(295, 169);
            this.txtDewH.Name = "txtDewH";
            this.txtDewH.Size = new System.Drawing.Size(99, 23);
            this.txtDewH.TabIndex = 315;

            this.txtTempL.Location = new System.Drawing.Point(412, 134);
            this.txtTempL.Name = "txtTempL";
            this.txtTempL.Size = new System.Drawing.Size(99, 23);
            this.txtTempL.TabIndex = 312;

            this.txtTempH.Location = new System.Drawing.Point(295, 134);
            this.txtTempH.Name = "txtTempH";
            this.txtTempH.Size = new System.Drawing.Size(99, 23);
            this.txtTempH.TabIndex = 311;

            this.lbAlarmMode.Location = new System.Drawing.Point(204, 14);
            this.lbAlarmMode.Name = "lbAlarmMode";
            this.lbAlarmMode.Size = new System.Drawing.Size(83, 18);
            this.lbAlarmMode.Text = "Alarm Mode";

            this.txtHumL.Location = new System.Drawing.Point(412, 96);
            this.txtHumL.Name = "txtHumL";
            this.txtHumL.Size = new System.Drawing.Size(99, 23);
            this.txtHumL.TabIndex = 310;

            this.txtHumH.Location = new System.Drawing.Point(295, 96);
            this.txtHumH.Name = "txtHumH";
            this.txtHumH.Size = new System.Drawing.Size(99, 23);
            this.txtHumH.TabIndex = 306;

            this.cboDew.Items.Add("Disable");
            this.cboDew.Items.Add("Momentary");
            this.cboDew.Items.Add("Latched");
            this.cboDew.Location = new System.Drawing.Point(204, 168);
            this.cboDew.Name = "cboDew";
            this.cboDew.Size = new System.Drawing.Size(83, 23);
            this.cboDew.TabIndex = 308;

            this.txtAmbL.Location = new System.Drawing.Point(412, 61);
            this.txtAmbL.Name = "txtAmbL";
            this.txtAmbL.Size = new System.Drawing.Size(99, 23);
            this.txtAmbL.TabIndex = 304;

            this.cboAmbient.Items.Add("Disable");
            this.cboAmbient.Items.Add("Momentary");
            this.cboAmbient.Items.Add("Latched");
            this.cboAmbient.Location = new System.Drawing.Point(204, 60);
            this.cboAmbient.Name = "cboAmbient";
            this.cboAmbient.Size = new System.Drawing.Size(83, 23);
            this.cboAmbient.TabIndex = 301;

            this.txtAmbH.Location = new System.Drawing.Point(295, 61);
            this.txtAmbH.Name = "txtAmbH";
            this.txtAmbH.Size = new System.Drawing.Size(99, 23);
            this.txtAmbH.TabIndex = 303;

            this.cboTemp.Items.Add("Disable");
            this.cboTemp.Items.Add("Momentary");
            this.cboTemp.Items.Add("Latched");
            this.cboTemp.Location = new System.Drawing.Point(204, 134);
            this.cboTemp.Name = "cboTemp";
            this.cboTemp.Size = new System.Drawing.Size(83, 23);
            this.cboTemp.TabIndex = 305;

            this.lbLowAlarm.Location = new System.Drawing.Point(412, 14);
            this.lbLowAlarm.Name = "lbLowAlarm";
            this.lbLowAlarm.Size = new System.Drawing.Size(104, 18);
            this.lbLowAlarm.Text = "Low Alarm Limit";

            this.lbHighAlarm.Location = new System.Drawing.Point(295, 14);
            this.lbHighAlarm.Name = "lbHighAlarm";
            this.lbHighAlarm.Size = new System.Drawing.Size(108, 18);
            this.lbHighAlarm.Text = "High Alarm Limit";

            this.cboHumid.Items.Add("Disable");
            this.cboHumid.Items.Add("Momentary");
            this.cboHumid.Items.Add("Latched");
            this.cboHumid.Location = new System.Drawing.Point(204, 96);
            this.cboHumid.Name = "cboHumid";
            this.cboHumid.Size = new System.Drawing.Size(83, 23);
            this.cboHumid.TabIndex = 302;

            this.tbDO.Controls.Add(this.panelDO);
            this.tbDO.Location = new System.Drawing.Point(4, 25);
            this.tbDO.Name = "tbDO";
            this.tbDO.Size = new System.Drawing.Size(774, 354);
            this.tbDO.Text = "DO";

            this.panelDO.Controls.Add(this.rdo_DO);
            this.panelDO.Controls.Add(this.cKDO0);
            this.panelDO.Controls.Add(this.lbDO0);
            this.panelDO.Controls.Add(this.rdo_SA);
            this.panelDO.Controls.Add(this.rdo_PO);
            this.panelDO.Controls.Add(this.btnSafeValue);
            this.panelDO.Controls.Add(this.btnPowerOn);
            this.panelDO.Location = new System.Drawing.Point(3, 3);
            this.panelDO.Name = "panelDO";
            this.panelDO.Size = new System.Drawing.Size(758, 348);

            this.rdo_DO.Checked = true;
            this.rdo_DO.Location = new System.Drawing.Point(138, 72);
            this.rdo_DO.Name = "rdo_DO";
            this.rdo_DO.Size = new System.Drawing.Size(84, 20);
            this.rdo_DO.TabIndex = 97;
            this.rdo_DO.Text = "Read DO";

            this.cKDO0.Location = new System.Drawing.Point(82, 46);
            this.cKDO0.Name = "cKDO0";
            this.cKDO0.Size = new System.Drawing.Size(26, 22);
            this.cKDO0.TabIndex = 83;
            this.cKDO0.Tag = "0";
            this.cKDO0.CheckStateChanged += new System.EventHandler(this.WriteDOBit);

            this.lbDO0.Location = new System.Drawing.Point(26, 47);
            this.lbDO0.Name = "lbDO0";
            this.lbDO0.Size = new System.Drawing.Size(37, 22);
            this.lbDO0.Text = "DO0";

            this.rdo_SA.Location = new System.Drawing.Point(138, 113);
            this.rdo_SA.Name = "rdo_SA";
            this.rdo_SA.Size = new System.Drawing.Size(148, 23);
            this.rdo_SA.TabIndex = 79;
            this.rdo_SA.Text = "Read Safe Value";

            this.rdo_PO.Location = new System.Drawing.Point(138, 95);
            this.rdo_PO.Name = "rdo_PO";
            this.rdo_PO.Size = new System.Drawing.Size(157, 19);
            this.rdo_PO.TabIndex = 78;
            this.rdo_PO.Text = "Read Power ON Value";

            this.btnSafeValue.Location = new System.Drawing.Point(21, 110);
            this.btnSafeValue.Name = "btnSafeValue";
            this.btnSafeValue.Size = new System.Drawing.Size(102, 26);
            this.btnSafeValue.TabIndex = 76;
            this.btnSafeValue.Text = "Set Safe Value";
            this.btnSafeValue.Click += new System.EventHandler(this.btnSafeValue_Click);

            this.btnPowerOn.Location = new System.Drawing.Point(21, 74);
            this.btnPowerOn.Name = "btnPowerOn";
            this.btnPowerOn.Size = new System.Drawing.Size(103, 26);
            this.btnPowerOn.TabIndex = 75;
            this.btnPowerOn.Text = "Set Power On";
            this.btnPowerOn.Click += new System.EventHandler(this.btnPowerOn_Click);

            this.tbWDT.Location = new System.Drawing.Point(4, 25);
            this.tbWDT.Name = "tbWDT";
            this.tbWDT.Size = new System.Drawing.Size(774, 354);
            this.tbWDT.Text = "Host WDT";

            this.tbLogger.Location = new System.Drawing.Point(4, 25);
            this.tbLogger.Name = "tbLogger";
            this.tbLogger.Size = new System.Drawing.Size(774, 354);
            this.tbLogger.Text = "Logger Configuration";

            this.tbEvent.Controls.Add(this.ckLogOption);
            this.tbEvent.Controls.Add(this.btnSaveEvent);
            this.tbEvent.Controls.Add(this.lstEvent);
            this.tbEvent.Controls.Add(this.btnClear);
            this.tbEvent.Location = new System.Drawing.Point(4, 25);
            this.tbEvent.Name = "tbEvent";
            this.tbEvent.Size = new System.Drawing.Size(774, 354);
            this.tbEvent.Text = "Event Log";

            this.ckLogOption.Location = new System.Drawing.Point(315, 318);
            this.ckLogOption.Name = "ckLogOption";
            this.ckLogOption.Size = new System.Drawing.Size(147, 15);
            this.ckLogOption.TabIndex = 114;
            this.ckLogOption.Text = "Log All Commands";

            this.btnSaveEvent.Location = new System.Drawing.Point(3, 316);
            this.btnSaveEvent.Name = "btnSaveEvent";
            this.btnSaveEvent.Size = new System.Drawing.Size(177, 23);
            this.btnSaveEvent.TabIndex = 113;
            this.btnSaveEvent.Text = "Save to path\\log_report\\";
            this.btnSaveEvent.Click += new System.EventHandler(this.btnSaveEvent_Click);

            this.lstEvent.Location = new System.Drawing.Point(3, 3);
            this.lstEvent.Name = "lstEvent";
            this.lstEvent.Size = new System.Drawing.Size(766, 290);
            this.lstEvent.TabIndex = 109;

            this.btnClear.Location = new System.Drawing.Point(186, 315);
            this.btnClear.Name = "btnClear";
            this.btnClear.Size = new System.Drawing.Size(102, 23);
            this.btnClear.TabIndex = 107;
            this.btnClear.Text = "Clear";
            this.btnClear.Click += new System.EventHandler(this.btnClear_Click);

            this.tbAbout.Controls.Add(this.lstAbout);
            this.tbAbout.Location = new System.Drawing.Point(4, 25);
            this.tbAbout.Name = "tbAbout";
            this.tbAbout.Size = new System.Drawing.Size(774, 354);
            this.tbAbout.Text = "About";

            this.lstAbout.Location = new System.Drawing.Point(11, 8);
            this.lstAbout.Name = "lstAbout";
            this.lstAbout.Size = new System.Drawing.Size(760, 306);
            this.lstAbout.TabIndex = 0;

            this.statusBar.Location = new System.Drawing.Point(0, 426);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(789, 24);

            this.btnExit.Location = new System.Drawing.Point(7, 392);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(126, 28);
            this.btnExit.TabIndex = 136;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);

            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(789, 450);
            this.Controls.Add(this.tabAI);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.btnExit);
            this.Name = "frmDL110";
            this.Load += new System.EventHandler(this.frmDL110_Load);
            this.Activated += new System.EventHandler(this.frmDL110_Activated);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.frmDL110_Closing);
            this.tabAI.ResumeLayout(false);
            this.tbConfiguration.ResumeLayout(false);
            this.tbAI.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tbAlarm.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.tbDO.ResumeLayout(false);
            this.panelDO.ResumeLayout(false);
            this.tbEvent.ResumeLayout(false);
            this.tbAbout.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Initialization/Configuration

        /// <summary>
        /// frmActivated lets only the first Activated event start timer1. activated gates the event
        /// display and WriteDOBit. GetAlarmDIOStatus and getDOAlarmON clear it while they set
        /// controls, so checkbox changes made by a read are not sent back to the module.
        /// </summary>
        private bool frmActivated = false;
        private bool activated = false;
        /// <summary>
        /// Loop condition of RunMonitor. It is cleared by Exit, by closing, by a failed settings
        /// write, by a grade 2 config event and by an exception inside the loop.
        /// </summary>
        private bool runFlag = false;
        private bool OfflineFlag = false;

        /// <summary>
        /// Passed unchanged to the ConfigCtrl constructor. ConfigID sets supportModuleTypeCode to
        /// false before that call.
        /// </summary>
        private bool supportParity = true;
        private bool supportDelay = true;
        private bool supportModbusEngineer = false;
        private bool supportModuleTypeCode = true;

        private bool editable = false;

        /// <summary>
        /// Current DO state, one byte per channel holding 0 or 1. Loops index it up to DOCh, so a
        /// module may have at most four DO channels here.
        /// </summary>
        private byte[] doBit = new byte[4];
        /// <summary>
        /// Packed masks last written by SetPowerOnSafeValue or read by GetPowerOnSafeConfig, with
        /// bit i standing for DO channel i.
        /// </summary>
        private UInt16 powerONValue = 0;
        private UInt16 safeValue = 0;

        /// <summary>
        /// Per-channel power-on and safe bits. SetPowerOnSafeValue packs them into masks, and
        /// GetPowerOnSafeConfig fills them from the module.
        /// </summary>
        public byte[] powerOnBit = new byte[4];
        public byte[] safeBit = new byte[4];

        /// <summary>
        /// Channel numbers used for reads, alarm settings and latch clears. They also index the
        /// six-element control arrays in the alarm methods: 0 is humidity, 1 and 2 are temperature
        /// in C and F, 3 and 4 are dew point in C and F, and 5 is ambient light. ConfigID moves
        /// ChLuxL to 0 for DL120 and DL120E.
        /// </summary>
        private short ChHumid = 0;
        private short ChTempC = 1;
        private short ChTempF = 2;
        private short ChDewC = 3;
        private short ChDewF = 4;
        private short ChLuxH = 6;
        private short ChLuxL = 5;
        private bool useDegreeF = false;
        /// <summary>
        /// Builds the module-specific parts of the form. Pages are removed by name, and each search
        /// walks tabAI.TabPages for the current index. The search must be repeated after every
        /// RemoveAt, because a removal shifts later pages down. With the order Configuration, AI,
        /// Alarm, DO, Host WDT, Logger, Event Log, About, a non-iSN301 module first loses Host WDT
        /// at index 4, then Alarm at 2, and then DO, which has moved to 2.
        /// </summary>
        private void ConfigID()
        {

            int i = 0;

            supportModuleTypeCode = false;

            if (gIO.useProtocol == 2)
            {
                if (gIO.module.ID.IndexOf("WF") >= 0)
                {
                    wifiCtrl = new wifiConfig(gIO, OfflineFlag);
                    // TabPages[0] is the Configuration page, since it was added first and no page
                    // has been removed yet.
                    tabAI.TabPages[0].Controls.Add(wifiCtrl);
                    wifiCtrl.LoadConfig();
                }
                else if (gIO.module.ID.IndexOf("BLE") >= 0)
                {
                    ble = new bleCtrl(gIO, OfflineFlag);
                    tabAI.TabPages[0].Controls.Add(ble);
                    // btnSetting_Click calls ioConfig whenever wifiCtrl is null, and this path
                    // does not create ioConfig, so the button is hidden for BLE modules.
                    btnSetting.Visible = false;
                }
            }
            else
            {
                ioConfig = new ConfigCtrl.ConfigCtrl(gIO, OfflineFlag, supportParity, supportDelay, supportModbusEngineer, supportModuleTypeCode);
                tabAI.TabPages[0].Controls.Add(ioConfig);
            }

            // Modules whose ID does not contain "iSN301" lose the Host WDT, Alarm and DO tabs. The
            // iSN301 branch keeps them and fills Host WDT.
            if ((ID.IndexOf("iSN301") < 0))
            {
                i = 0;
                foreach (System.Windows.Forms.TabPage tb in tabAI.TabPages)
                {
                    if (tb.Name == "tbWDT") break;
                    i++;
                }

                tabAI.TabPages.RemoveAt(i);


                i = 0;
                foreach (System.Windows.Forms.TabPage tb in tabAI.TabPages)
                {
                    if (tb.Name == "tbAlarm") break;
                    i++;
                }

                tabAI.TabPages.RemoveAt(i);

                i = 0;
                foreach (System.Windows.Forms.TabPage tb in tabAI.TabPages)
                {
                    if (tb.Name == "tbDO") break;
                    i++;
                }

                tabAI.TabPages.RemoveAt(i);

            }
            else
            {
                // Only this branch creates wdt, so the WDT control exists only for iSN301 modules.
                wdt = new WDTCtrl.WDTCtrl(gIO, OfflineFlag);
                i = 0;
                foreach (System.Windows.Forms.TabPage tb in tabAI.TabPages)
                {
                    if (tb.Name == "tbWDT") break;
                    i++;
                }

                tabAI.TabPages[i].Controls.Add(wdt);
                wdt.Top = 0;
            }

            // DL120 and DL120E read ambient light from channel 0 and hide the humidity and
            // temperature panel. ReadAI also skips those channels for any ID containing "DL120".
            if ((ID == "DL120") || ID == "DL120E")
            {
                ChLuxL = 0;
                this.panel1.Visible = false;
            }

            // IDs containing "DL" get a logger control on the Logger Configuration tab; other
            // modules lose that tab.
            if ((ID.IndexOf("DL") >= 0))
            {
                log = new logCtrl(gIO, OfflineFlag);
                this.tbLogger.Controls.Add(log);

            }
            else
            {
                i = 0;
                foreach (System.Windows.Forms.TabPage tb in tabAI.TabPages)
                {
                    if (tb.Name == "tbLogger") break;
                    i++;
                }

                tabAI.TabPages.RemoveAt(i);

            }

            // With ifDebug 0 the Event Log tab is removed, but lstEvent still exists, so
            // OnConfigEvent keeps adding lines that are simply not visible.
            if (gIO.ifDebug == 0)
            {
                i = 0;
                foreach (System.Windows.Forms.TabPage tb in tabAI.TabPages)
                {
                    if (tb.Name == "tbEvent") break;
                    i++;
                }

                tabAI.TabPages.RemoveAt(i);
            }
        }

        /// <summary>
        /// Refreshes the cached data format from the module settings.
        /// </summary>
        private void LoadConfig(CIO io)
        {
            // The mask keeps the two low bits of FF, so an FF of 0x07 gives 3 and 0x04 gives 0.
            gIO = io;

            useDataFormat = (short)(gIO.FF & 3);
        }

        /// <summary>
        /// Created by ConfigID only for IDs containing "DL"; otherwise null.
        /// </summary>
        private logCtrl log;

        #endregion

        /// <summary>
        /// Polling loop. It runs on the UI thread, started from timer1_Tick, and
        /// Application.DoEvents keeps the form responsive between passes. It stops when runFlag is
        /// cleared or on the first exception, which is shown to the user.
        /// </summary>
        private void RunMonitor()
        {
            while (runFlag)
            {
                try
                {
                    ReadAI();
                    // Only offline passes pause. Online passes run back to back, separated only by
                    // DoEvents.
                    if (gIO.isOffline) Thread.Sleep(10);
                    // Modules with DO channels also refresh, on every pass and in this order, the
                    // DO checkboxes or stored values, the alarm indicator colours and the WDT
                    // control.
                    if (DOCh > 0)
                    {
                        UpdateAlarmDO();
                        getDOAlarmON();
                        wdt.UpdateWDT();
                    }
                    // Lets clicks, including Exit and the close box, run between passes. A handler
                    // that clears runFlag ends the loop once the current pass finishes.
                    Application.DoEvents();
                }
                catch (Exception exc)
                {
                    // The loop is not restarted after this. timer1 is already disabled and
                    // timerActived becomes true when RunMonitor returns, so polling stays off
                    // until frmDL110_Closing resets the flags.
                    runFlag = false;
                    EventCenter.Raise(exc.Message, "Exception at RunMonitor");
                }
            }
        }

        #region Property

        /// <summary>
        /// Converted by Utility.ToFirmware and printed as four hex digits. A value of 258 appears
        /// as "0102" in the title and in the CSV name written on closing.
        /// </summary>
        private int Firmware
        {
            get
            {
                return Utility.ToFirmware(gIO.module.Firmware);
            }
        }

        /// <summary>
        /// Module ID string. Most module-specific choices in the form test it with IndexOf for
        /// substrings such as "iSN301", "DL" and "DL120".
        /// </summary>
        private string ID
        {
            get
            {
                return gIO.module.ID;
            }
        }

        /// <summary>
        /// Count of AI channels walked by the alarm loops; getDOAlarmON also sizes its count arrays
        /// with it. It must exceed every Ch* value in use, both so the loops reach each channel and
        /// so those arrays can be indexed by them.
        /// </summary>
        private short AICh
        {
            get
            {
                return gIO.module.aiCh;
            }
        }

        /// <summary>
        /// Number of DO channels. Zero skips all DO work in RunMonitor and btnSetting_Click.
        /// </summary>
        private short DOCh
        {
            get
            {
                return gIO.module.doCh;
            }
        }

        #endregion

        #region AI
        /// <summary>
        /// Reads the channels shown on the AI tab. Ambient light is read on every pass from ChLuxL.
        /// For IDs without "DL120", humidity follows, then temperature and dew point from the C or
        /// F channels chosen by rdoC. A result of 0 shows the value; any other result shows
        /// "Error", and the next read still runs.
        /// </summary>
        private void ReadAI()
        {
            short result = -1;
            short dataFormat = 0;
            float value = 0;
            short status = 0;
            int lux = 0;

            // One CmdDebug, named "ReadAI", is reused for every read of the pass.
            CmdDebug cmdInfo = new CmdDebug("ReadAI");
            result = AIProtocol.ReadAmbientLight(gIO, ref cmdInfo, ChLuxL, ref lux);
            if (result == 0)
            {
                txtAIAmbient.Text = lux.ToString();
            }
            else
            {
                txtAIAmbient.Text = "Error";
            }

            if (ID.IndexOf("DL120") < 0)
            {
                result = AIProtocol.ReadAI(gIO, ref cmdInfo, ChHumid, dataFormat, 14, ref value, ref status);
                if (result == 0)
                {
                    // With useProtocol above 0 the raw reading is in hundredths, so 2534 is shown
                    // as 25.34. With protocol 0 the value is shown as read.
                    if (gIO.useProtocol > 0) txtAIHumid.Text = Utility.Float2Str(value / 100, 3, 2);
                    else txtAIHumid.Text = Utility.Float2Str(value, 3, 2);
                }
                else
                {
                    txtAIHumid.Text = "Error";
                }

                // rdoC is read on every pass, so switching units takes effect on the next pass
                // without restarting the loop.
                if (rdoC.Checked)
                {
                    result = AIProtocol.ReadAI(gIO, ref cmdInfo, ChTempC, dataFormat, 14, ref value, ref status);
                    if (result == 0)
                    {
                        if (gIO.useProtocol > 0) txtAITemp.Text = Utility.Float2Str(value / 100, 3, 2);
                        else txtAITemp.Text = Utility.Float2Str(value, 3, 2);
                    }
                    else
                    {
                        txtAITemp.Text = "Error";
                    }

                    result = AIProtocol.ReadAI(gIO, ref cmdInfo, ChDewC, dataFormat, 14, ref value, ref status);
                    if (result == 0)
                    {
                        if (gIO.useProtocol > 0) txtAIDew.Text = Utility.Float2Str(value / 100, 3, 2);
                        else txtAIDew.Text = Utility.Float2Str(value, 3, 2);
                    }
                    else
                    {
                        txtAIDew.Text = "Error";
                    }
                }
                else
                {
                    result = AIProtocol.ReadAI(gIO, ref cmdInfo, ChTempF, dataFormat, 14, ref value, ref status);
                    if (result == 0)
                    {
                        if (gIO.useProtocol > 0) txtAITemp.Text = Utility.Float2Str(value / 100, 3, 2);
                        else txtAITemp.Text = Utility.Float2Str(value, 3, 2);
                    }
                    else
                    {
                        txtAITemp.Text = "Error";
                    }

                    result = AIProtocol.ReadAI(gIO, ref cmdInfo, ChDewF, dataFormat, 14, ref value, ref status);
                    if (result == 0)
                    {
                        if (gIO.useProtocol > 0) txtAIDew.Text = Utility.Float2Str(value / 100, 3, 2);
                        else txtAIDew.Text = Utility.Float2Str(value, 3, 2);
                    }
                    else
                    {
                        txtAIDew.Text = "Error";
                    }
                }
            }
        }

        #endregion

        #region Event
        /// <summary>
        /// Shows exceptions only while activated is true. Messages raised during construction,
        /// before the first activation, or while a DO read holds activated false are dropped.
        /// exceptionSource becomes the box text and msg its caption.
        /// </summary>
        private void OnExceptionMessage(string exceptionSource, string msg)
        {
            if (activated)
            {
                System.Windows.Forms.MessageBox.Show(exceptionSource, msg);
            }
        }

        /// <summary>
        /// Routes config events by grade. Grades 0 and 4 go to the status bar, and grade 0 is also
        /// logged when Log All Commands is ticked. Grade 1 shows a message and always logs. Grade 2
        /// may log, shows the communication message and closes the form. Grade 3 logs and shows the
        /// configuration error, and grade 5 shows the init hint and logs. Other grades do nothing,
        /// and every event is ignored while activated is false.
        /// </summary>
        private void OnConfigEvent(int grade, String title, String message)
        {
            if (activated)
            {
                switch (grade)
                {
                    case 0:
                    case 4:
                        if (ckLogOption.Checked)
                        {
                            if (grade == 0) lstEvent.Items.Add(title + "==>" + message);
                        }
                        statusBar.Text = title + "==>" + message;
                        break;
                    case 1:
                        System.Windows.Forms.MessageBox.Show(message, title);
                        lstEvent.Items.Add(title + "==>" + message);
                        break;
                    case 2:
                        if (ckLogOption.Checked) lstEvent.Items.Add(title + "==>" + message);
                        System.Windows.Forms.MessageBox.Show(Var.communicationConfigInfo, message);
                        runFlag = false;
                        this.Close();
                        break;
                    case 3:
                        lstEvent.Items.Add(title + "==>" + message);
                        System.Windows.Forms.MessageBox.Show(Var.communicationConfigError, message);
                        break;
                    case 5:
                        System.Windows.Forms.MessageBox.Show(Var.possibleInitConfigInfo, title);
                        lstEvent.Items.Add(title + "==>" + message);
                        break;
                }
                // Repaints the status bar and list while RunMonitor or a long handler is still
                // running.
                Application.DoEvents();
            }
        }

        #endregion

        #region Commands

        #region TimerActived

        /// <summary>
        /// The timer is disabled before RunMonitor starts, because DoEvents inside the loop would
        /// otherwise process further ticks and enter the loop again. RunMonitor does not return
        /// until polling stops, so timerActived is set only afterwards.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            if (!timerActived)
            {
                runFlag = true;
                timer1.Enabled = false;
                RunMonitor();
                timerActived = true;
            }
        }
        #endregion

        #region Configuration

        /// <summary>
        /// Writes the settings from the configuration control or the Wi-Fi page. A non-zero status
        /// closes the form. On success the cached format is reloaded.
        /// </summary>
        private void btnSetting_Click(object sender, System.EventArgs e)
        {
            try
            {
                byte ret = 0;
                short status = 0;
                // ioConfig exists only when the protocol is not 2; the Wi-Fi page writes its own.
                if (wifiCtrl != null) status = wifiCtrl.UpdateWiFiConfig();
                else status = ioConfig.UpdateModuleConfig(ret);
                if (status != 0)
                {
                    runFlag = false;
                    this.Close();
                }
                else
                {
                    this.LoadConfig(gIO);
                }
                
                if (DOCh > 0)
                {
                    UpdateAlarmDO();
                }
            }
            catch (Exception exc)
            {
                EventCenter.Raise(exc.Message, "Show type code error");
            }
        }
        #endregion

        #region Event

        /// <summary>
        /// Writes every line of lstEvent, in order, through Document.TLog under the module ID, and
        /// leaves the list as it is. An exception stops the remaining lines and is passed to
        /// EventCenter.Raise.
        /// </summary>
        private void btnSaveEvent_Click(object sender, System.EventArgs e)
        {
            try
            {
                for (int i = 0; i < lstEvent.Items.Count; i++)
                {
                    Document.TLog(ID, lstEvent.Items[i].ToString());
                }
            }
            catch (Exception exc)
            {
                EventCenter.Raise(exc.Message, "Exception at SaveEventMessage");
            }
        }


        private void btnClear_Click(object sender, System.EventArgs e)
        {
            lstEvent.Items.Clear();
        }

        #endregion

        /// <summary>
        /// runFlag is cleared before Close so that RunMonitor, which may be waiting in DoEvents
        /// under this handler, leaves its loop as soon as control returns to it.
        /// </summary>
        private void btnExit_Click(object sender, System.EventArgs e)
        {
            runFlag = false;
            this.Close();
        }
        #endregion

        #region Form Init
        /// <summary>
        /// rdoC is checked first so GetAlarmConfig reads the C channels. A remote module's title
        /// shows the firmware and the offline tag, a local offline configuration shows only the
        /// tag, and an online module shows only the firmware.
        /// </summary>
        private void frmDL110_Load(object sender, System.EventArgs e)
        {

            rdoC.Checked = true;
            LoadConfig(gIO);
            GetTemperatureOffset();
            GetHumidityOffset();
            GetLuxOffset();

            if (ID.IndexOf("iSN301") >= 0) GetAlarmConfig();

            if (gIO.isRemote) this.Text = ID + " Firmware[" + string.Format("{0:X4}", Firmware) + "] [Offline Configuration]";
            else if (gIO.isOffline && !gIO.isRemote) this.Text = ID + " [Offline Configuration]";
            else this.Text = ID + " Firmware[" + string.Format("{0:X4}", Firmware) + "]";

            rdo1.Checked = true;
            rdoC.Checked = true;
            lstAbout.Items.Add(assemName + " " + assemVer);
            // Places btnSetting 30 pixels in from the right and bottom of the Configuration page.
            // With a page width of 774 and a button width of 224 it lands at x = 520.
            btnSetting.Location = new System.Drawing.Point(this.tbConfiguration.Width - this.btnSetting.Width - 30,
                this.tbConfiguration.Bottom - this.btnSetting.Height - 30);

        }

        #endregion

        #region Form Format

        /// <summary>
        /// Only the first activation acts. It allows event messages and DO writes and starts
        /// timer1, whose first tick begins polling.
        /// </summary>
        private void frmDL110_Activated(object sender, System.EventArgs e)
        {
            if (!frmActivated)
            {
                frmActivated = true;
                activated = true;
                timer1.Enabled = true;
            }
        }
        
        /// <summary>
        /// Resets every flag so that polling and event display stop and a later activation could
        /// start them again. When protocol logging is on, the service commands are saved as
        /// ID_firmware.csv, for example DL120_0102.csv. The handlers are removed from the static
        /// EventCenter events, which would otherwise keep calling this closed form.
        /// </summary>
        private void frmDL110_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            runFlag = false;
            activated = false;
            frmActivated = false;
            timerActived = false;
            timer1.Enabled = false;

            if (Utility.LogProtocol)
            {
                gIO.SaveServiceCmd(Document.logPath, ID + "_" + Firmware.ToString("X4") + ".csv", ID);
                ModTable.UpdateModbusRegisterSupportModuleList();
            }

            EventCenter.doConfigEvent -= new EventCenter.ConfigEventHandler(OnConfigEvent);
            EventCenter.ExceptionEvent -= new EventCenter.ExceptionHandler(OnExceptionMessage);
        }
        #endregion

        #region Commands ==> Mode DO

        /// <summary>
        /// Click handler of rdoC and rdoF. For iSN301 modules it reloads the alarm settings so the
        /// Alarm tab shows the limits of the channels for the newly chosen unit.
        /// </summary>
        private void SetFormat(object sender, System.EventArgs e)
        {
            if (ID.IndexOf("iSN301") >= 0) GetAlarmConfig();
        }
        #endregion

        #region Humidity Offset
        private void btnHumidityUp_Click(object sender, System.EventArgs e)
        {
            double offset = Convert.ToDouble(txtHumidityOffset.Text);
            if (rdo1.Checked) offset++;
            else offset += 0.1;

            short status = 0;

            CmdDebug cmdInfo = new CmdDebug("SetHumidityOffset");
            status = AIProtocol.SetDL30xHumidityOffset(gIO, ref cmdInfo, offset);

            if (status == 0)
            {
                GetHumidityOffset();
            }
        }

        /// <summary>
        /// Shows the module's humidity offset. On a non-zero status the box is left as it was.
        /// </summary>
        private void GetHumidityOffset()
        {
            short status = 0;
            double offset = 0;
            CmdDebug cmdInfo = new CmdDebug("");
            status = AIProtocol.GetDL30xHumidityOffset(gIO, ref cmdInfo, ref offset);
            if (status == 0)
            {
                txtHumidityOffset.Text = Utility.Double2Str(offset, 3, 2);
            }
        }

        private void btnHumidityDown_Click(object sender, System.EventArgs e)
        {
            double offset = Convert.ToDouble(txtHumidityOffset.Text);
            if (rdo1.Checked) offset--;
            else offset -= 0.1;
            short status = 0;

            CmdDebug cmdInfo = new CmdDebug("SetHumidityOffset");
            status = AIProtocol.SetDL30xHumidityOffset(gIO, ref cmdInfo, offset);

            if (status == 0)
            {
                GetHumidityOffset();
            }
        }
        #endregion

        #region Temperature Offset
        /// <summary>
        /// Uses the same steps as the humidity buttons for the temperature offset: 1 or 0.1 per
        /// click, then a read back on success.
        /// </summary>
        private void btnTemperatureUp_Click(object sender, System.EventArgs e)
        {
            double offset = Convert.ToDouble(txtTemperatureOffset.Text);
            if (rdo1.Checked) offset++;
            else offset += 0.1;
            short status = 0;

            CmdDebug cmdInfo = new CmdDebug("SetHumidityOffset");
            status = AIProtocol.SetDL30xTemperatureOffset(gIO, ref cmdInfo, offset);

            if (status == 0)
            {
                GetTemperatureOffset();
            }
        }

        /// <summary>
        /// Called at load and after each successful temperature write. A failed read leaves the box
        /// unchanged.
        /// </summary>
        private void GetTemperatureOffset()
        {
            short status = 0;
            double offset = 0;
            CmdDebug cmdInfo = new CmdDebug("GetTemperatureOffset");
            status = AIProtocol.GetDL30xTemperatureOffset(gIO, ref cmdInfo, ref offset);
            if (status == 0)
            {
                txtTemperatureOffset.Text = Utility.Double2Str(offset, 3, 2);
            }
        }

        /// <summary>
        /// Lowers the offset by the same step, so at 0.1 an offset of 0.00 becomes -0.1 before
        /// writing.
        /// </summary>
        private void btnTemperatureDown_Click(object sender, System.EventArgs e)
        {
            double offset = Convert.ToDouble(txtTemperatureOffset.Text);
            if (rdo1.Checked) offset--;
            else offset -= 0.1;
            short status = 0;

            CmdDebug cmdInfo = new CmdDebug("SetHumidityOffset");
            status = AIProtocol.SetDL30xTemperatureOffset(gIO, ref cmdInfo, offset);

            if (status == 0)
            {
                GetTemperatureOffset();
            }
        }
        #endregion

        #region Lux Offset
        /// <summary>
        /// Lux offsets step by 1, or by 10 when rdoLux10 is chosen, so an offset of 5 becomes 15
        /// before writing.
        /// </summary>
        private void btnLux_Up_Offset_Click(object sender, System.EventArgs e)
        {
            double offset = Convert.ToDouble(txtLuxOffset.Text);
            if (rdoLux1.Checked) offset++;
            else offset += 10.0;

            short status = 0;

            CmdDebug cmdInfo = new CmdDebug("SetLuxOffset");
            status = AIProtocol.SetDL_LuxOffset(gIO, ref cmdInfo, offset);

            if (status == 0)
            {
                GetLuxOffset();
            }
        }

        /// <summary>
        /// Mirror of the up button: with the 10 option, 15 becomes 5.
        /// </summary>
        private void btnLux_Down_Offset_Click(object sender, System.EventArgs e)
        {
            double offset = Convert.ToDouble(txtLuxOffset.Text);
            if (rdoLux1.Checked) offset--;
            else offset -= 10.0;

            short status = 0;

            CmdDebug cmdInfo = new CmdDebug("SetLuxOffset");
            status = AIProtocol.SetDL_LuxOffset(gIO, ref cmdInfo, offset);

            if (status == 0)
            {
                GetLuxOffset();
            }
        }

        /// <summary>
        /// Shows the lux offset read from the module. A failed read leaves the box unchanged.
        /// </summary>
        private void GetLuxOffset()
        {
            short status = 0;
            double offset = 0;
            CmdDebug cmdInfo = new CmdDebug("GetLuxOffset");
            status = AIProtocol.GetDL_LuxOffset(gIO, ref cmdInfo, ref offset);
            if (status == 0)
            {
                txtLuxOffset.Text = Utility.Double2Str(offset, 3, 2);
            }
        }
        #endregion

        #region DO

        /// <summary>
        /// Makes the DO state last read or clicked the new power-on pattern for the first DOCh
        /// channels, then writes it together with the unchanged safe pattern.
        /// </summary>
        private void btnPowerOn_Click(object sender, EventArgs e)
        {
            int i = 0;

            for (i = 0; i < DOCh; i++)
            {
                powerOnBit[i] = doBit[i];
            }

            SetPowerOnSafeValue();
        }

        /// <summary>
        /// Works like btnPowerOn_Click, but the current DO state becomes the safe pattern and the
        /// power-on pattern is sent unchanged.
        /// </summary>
        private void btnSafeValue_Click(object sender, EventArgs e)
        {
            int i = 0;
            for (i = 0; i < DOCh; i++)
            {
                safeBit[i] = doBit[i];
            }

            SetPowerOnSafeValue();
        }

        /// <summary>
        /// Packs each bit array into a mask with channel i at bit i. With DOCh 3 and powerOnBit
        /// {1,0,1}, the power-on value is 1 + 0 + 4 = 5. Both masks go out in one call, and the
        /// cached fields change only when that call returns 0.
        /// </summary>
        private short SetPowerOnSafeValue()
        {
            short status = 0;

            CmdDebug cmdInfo = new CmdDebug("SetPower_Safe_AI");

            UInt16 powerOnValue = 0;
            UInt16 safeValue = 0;
            int i = 0;

            for (i = 0; i < DOCh; i++)
                powerOnValue += (UInt16)(powerOnBit[i] << i);

            for (i = 0; i < DOCh; i++)
                safeValue += (UInt16)(safeBit[i] << i);

            status = AIProtocol.SetPower_Safe_AI(gIO, ref cmdInfo, powerOnValue, safeValue);

            if (status == 0)
            {
                powerONValue = powerOnValue;
                this.safeValue = safeValue;
            }

            return status;
        }

        /// <summary>
        /// Reads both masks, splits them into powerOnBit and safeBit with Protocol.toBinary, and
        /// ticks the DO checkboxes from the pattern that the Read Power ON or Read Safe radio
        /// selects. The ticks raise WriteDOBit, which writes only in Read DO mode, so showing a
        /// stored pattern does not change the outputs.
        /// </summary>
        private short GetPowerOnSafeConfig()
        {
            CheckBox[] cKDO = { cKDO0 };
            short status = 0;
            UInt16 powerOnValue = 0;
            UInt16 safeValue = 0;

            CmdDebug cmdInfo = new CmdDebug("GetPower_Safe_AI");
            status = AIProtocol.GetPower_Safe_AI(gIO, ref cmdInfo, ref powerOnValue, ref safeValue);


            powerONValue = powerOnValue;
            this.safeValue = safeValue;

            Protocol.toBinary(powerOnValue, gIO.module.doCh, powerOnBit);
            Protocol.toBinary(safeValue, gIO.module.doCh, safeBit);

            int i = 0;

            for (i = 0; i < DOCh; i++)
            {
                if (rdo_PO.Checked)
                {
                    if (powerOnBit[i] == 1) cKDO[i].Checked = true;
                    else cKDO[i].Checked = false;
                }
                else if (rdo_SA.Checked)
                {
                    if (safeBit[i] == 1) cKDO[i].Checked = true;
                    else cKDO[i].Checked = false;
                }
            }
            return status;
        }

        /// <summary>
        /// Called on each polling pass and after a settings write. In Read DO mode the set buttons
        /// are enabled and the live DO state is read. While a stored pattern is on view, the
        /// buttons are disabled and that pattern is read instead.
        /// </summary>
        public void UpdateAlarmDO()
        {
            if (rdo_DO.Checked)
            {
                btnPowerOn.Enabled = true;
                btnSafeValue.Enabled = true;
                GetAlarmDIOStatus();
            }
            else if (rdo_PO.Checked || rdo_SA.Checked)
            {
                btnPowerOn.Enabled = false;
                btnSafeValue.Enabled = false;

                GetPowerOnSafeConfig();
            }
            else {
                GetAlarmDIOStatus();
            }
        }


        /// <summary>
        /// Reads the alarm and DO status, takes alarm_N as the DO bit mask, unpacks it into doBit
        /// and shows it on the checkboxes. activated is false during the read so the
        /// CheckStateChanged events this raises send no writes. It is set back to true afterwards,
        /// whatever the status.
        /// </summary>
        public short GetAlarmDIOStatus()
        {
            CheckBox[] cKDO = { cKDO0 };

            short status = 0;
            short alarm_P = 0;
            short alarm_N = 0;
            short alarm_Out = 0;

            CmdDebug cmdInfo = new CmdDebug("GetAlarmStatus_DIO");

            activated = false;

            status = AIProtocol.GetSimpleAI_AlarmStatus_DIO(gIO, ref cmdInfo, ref alarm_P, ref alarm_N, ref alarm_Out);

            if (status == 0)
            {
                Protocol.toBinary((ushort)alarm_N, gIO.module.doCh, doBit);

                int i;
                for (i = 0; i < gIO.module.doCh; i++)
                {
                    if (doBit[i] > 0)
                    {
                        cKDO[i].Checked = true;
                    }
                    else
                    {
                        cKDO[i].Checked = false;
                    }
                }
            }

            activated = true;

            return status;
        }

        /// <summary>
        /// Sends a checkbox change to the module only when the form is active, panelDO is enabled
        /// and Read DO is selected; GetAlarmConfig disables panelDO while any channel has an alarm
        /// mode. The Tag holds the channel. With useProtocol above 0, only that channel is written.
        /// Otherwise all bits are packed and sent with channel -1, so doBit {1,1,0} gives 3.
        /// </summary>
        private void WriteDOBit(object sender, System.EventArgs e)
        {
            CheckBox[] cKDO = { cKDO0 };
            if (activated)
            {
                if (panelDO.Enabled)
                {
                    if (rdo_DO.Checked)
                    {
                        Int16 ch = Convert.ToInt16(((CheckBox)sender).Tag.ToString());
                        short status = 0;
                        CmdDebug cmdInfo = new CmdDebug("AI_DOOutput");

                        short doValue = 0;

                        if (cKDO[ch].Checked) doBit[ch] = 1;
                        else doBit[ch] = 0;

                        if (gIO.useProtocol > 0) status = AIProtocol.SetAI_DOOutput(gIO, ref cmdInfo, ch, doBit[ch]);
                        else
                        {
                            for (int i = 0; i < DOCh; i++) doValue += (short)(doBit[i] << i);
                            status = AIProtocol.SetAI_DOOutput(gIO, ref cmdInfo, -1, doValue);
                        }
                    }
                }
            }
        }
        #endregion

        #region Alarm

        /// <summary>
        /// Writes the Alarm tab to the module. For each channel of the chosen unit it sets the
        /// mode: combo index 0 disables, and 1 and 2 send "M" and "L". It then writes the high and
        /// low limits, multiplied by 100 for useProtocol above 0, so 25.5 becomes 2550. The buzzer
        /// time and enable bits follow, and GetAlarmConfig reloads the tab from the module.
        /// </summary>
        private void UpdateAlarmConfig()
        {
            // Indexed by channel number, so the temperature and dew point controls each appear
            // twice. On a given call only the C entry or the F entry is used.
            ComboBox[] cboHiLo = { cboHumid, cboTemp, cboTemp, cboDew, cboDew, cboAmbient };
            TextBox[] txtHAlm = { txtHumH, txtTempH, txtTempH, txtDewH, txtDewH, txtAmbH };
            TextBox[] txtLAlm = { txtHumL, txtTempL, txtTempL, txtDewL, txtDewL, txtAmbL };

            float hAlm = 0;
            float lAlm = 0;

            short HiLo = 0;
            string[] chMode = { "D", "M", "L" };

            CheckBox[] cbEnBuzzer = { ckHHum, ckHTem, ckHTem, ckHDew, ckHDew, ckHAmb };
            short status = -1;
            CmdDebug cmdInfo = new CmdDebug("");

            for (short i = 0; i < AICh; i++)
            {
                if (rdoC.Checked)
                {
                    if (i == ChLuxL || i == ChHumid || i == ChTempC || i == ChDewC)
                    {
                        HiLo = (short)cboHiLo[i].SelectedIndex;

                        if (HiLo == 0)
                        {
                            cmdInfo = new CmdDebug("DisableAI_ChAlarm_" + i.ToString());
                            status = AIProtocol.DisableAI_ChAlarm(gIO, ref cmdInfo, i);
                        }
                        else
                        {
                            cmdInfo = new CmdDebug("EnableAI_ChAlarmMode_" + i.ToString());
                            status = AIProtocol.EnableAI_ChAlarmMode(gIO, ref cmdInfo, i, chMode[HiLo]);
                        }

                        if (gIO.useProtocol > 0)
                        {
                            hAlm = Utility.Str2Float(txtHAlm[i].Text) * 100;
                            lAlm = Utility.Str2Float(txtLAlm[i].Text) * 100;

                        }
                        else
                        {
                            hAlm = Utility.Str2Float(txtHAlm[i].Text);
                            lAlm = Utility.Str2Float(txtLAlm[i].Text);
                        }

                        cmdInfo = new CmdDebug("Set_High_AlarmLimit_" + i.ToString());
                        // Limits are sent whatever the mode, including Disable.
                        status = AIProtocol.SetSimpleAI_AlarmLimit(gIO, ref cmdInfo, i, 0, 1, hAlm);

                        cmdInfo = new CmdDebug("Set_Low_AlarmLimit_" + i.ToString());
                        status = AIProtocol.SetSimpleAI_AlarmLimit(gIO, ref cmdInfo, i, 0, 0, lAlm);
                    }
                }
                else
                {
                    if (i == ChLuxL || i == ChHumid || i == ChTempF || i == ChDewF)
                    {
                        HiLo = (short)cboHiLo[i].SelectedIndex;

                        if (HiLo == 0)
                        {
                            cmdInfo = new CmdDebug("DisableAI_ChAlarm_" + i.ToString());
                            status = AIProtocol.DisableAI_ChAlarm(gIO, ref cmdInfo, i);
                        }
                        else
                        {
                            cmdInfo = new CmdDebug("EnableAI_ChAlarmMode_" + i.ToString());
                            status = AIProtocol.EnableAI_ChAlarmMode(gIO, ref cmdInfo, i, chMode[HiLo]);
                        }

                        if (gIO.useProtocol > 0)
                        {
                            hAlm = Utility.Str2Float(txtHAlm[i].Text) * 100;
                            lAlm = Utility.Str2Float(txtLAlm[i].Text) * 100;

                        }
                        else
                        {
                            hAlm = Utility.Str2Float(txtHAlm[i].Text);
                            lAlm = Utility.Str2Float(txtLAlm[i].Text);
                        }

                        cmdInfo = new CmdDebug("Set_High_AlarmLimit_" + i.ToString());
                        status = AIProtocol.SetSimpleAI_AlarmLimit(gIO, ref cmdInfo, i, 0, 1, hAlm);

                        cmdInfo = new CmdDebug("Set_Low_AlarmLimit_" + i.ToString());
                        status = AIProtocol.SetSimpleAI_AlarmLimit(gIO, ref cmdInfo, i, 0, 0, lAlm);
                    }
                }
            }

            cmdInfo = new CmdDebug("SetBuzzerInterval");
            // The "0~250 Sec" choice sends the typed number of seconds. "Continuously" sends 251,
            // which GetAlarmConfig reads back as over 250 and shows as Continuously again.
            if (cboBuzzer.SelectedIndex == 0)
                status = AIProtocol.SetDL30xBuzzer(gIO, ref cmdInfo, Convert.ToInt16(txtBuzzer.Text));
            else
                status = AIProtocol.SetDL30xBuzzer(gIO, ref cmdInfo, 251);

            // Bit i enables the buzzer for channel i. In C mode with humidity (0) and ambient
            // light (5) ticked, the mask is 1 + 32 = 33.
            short BuzzerAlarmEnBits = 0;

            for (short i = 0; i < AICh; i++)
            {
                if (rdoC.Checked)
                {
                    if (i == ChLuxL || i == ChHumid || i == ChTempC || i == ChDewC)
                    {
                        if (cbEnBuzzer[i].Checked == true)
                        {
                            BuzzerAlarmEnBits += (short)(1 << (i));
                        }
                    }
                }
                else
                {
                    if (i == ChLuxL || i == ChHumid || i == ChTempF || i == ChDewF)
                    {
                        if (cbEnBuzzer[i].Checked == true)
                        {
                            BuzzerAlarmEnBits += (short)(1 << i);
                        }
                    }
                }
            }

            cmdInfo = new CmdDebug("EnableBuzzer");
            status = AIProtocol.SetDLBuzzerEnStatus(gIO, ref cmdInfo, BuzzerAlarmEnBits);

            GetAlarmConfig();
        }

        /// <summary>
        /// Loads the Alarm tab from the module: the buzzer time first, then the low limit, high
        /// limit and mode for each channel of the chosen unit, then the buzzer enable bits. A value
        /// is shown only when its read returns 0, so a failed read leaves the old text. The
        /// returned status is that of the last call.
        /// </summary>
        public short GetAlarmConfig()
        {
            short status = 0;
            byte[] buzzerBit = new byte[6];
            ComboBox[] cboHiLo = { cboHumid, cboTemp, cboTemp, cboDew, cboDew, cboAmbient };
            TextBox[] txtHAlm = { txtHumH, txtTempH, txtTempH, txtDewH, txtDewH, txtAmbH };
            TextBox[] txtLAlm = { txtHumL, txtTempL, txtTempL, txtDewL, txtDewL, txtAmbL };

            CheckBox[] cbEnBuzzer = { ckHHum, ckHTem, ckHTem, ckHDew, ckHDew, ckHAmb };

            status = 0;

            short aMode = 0;
            float lAlm = 0;
            float hAlm = 0;

            short buzzerInterval = 0;
            short defaultMode = 0;
            bool hasCustomMode = false;

            CmdDebug cmdInfo = new CmdDebug("GetBuzzerInterval");
            status = AIProtocol.GetDL30xBuzzer(gIO, ref cmdInfo, ref buzzerInterval);

            // Any interval over 250 is shown as Continuously and hides the seconds box. An
            // interval from 0 to 250 is shown as a number of seconds.
            if (buzzerInterval > 250)
            {
                txtBuzzer.Visible = false;
                lbSec.Visible = false;
                cboBuzzer.SelectedIndex = 1;
            }
            else
            {
                txtBuzzer.Visible = true;
                lbSec.Visible = true;
                cboBuzzer.SelectedIndex = 0;
                txtBuzzer.Text = buzzerInterval.ToString();
            }

            for (short i = 0; i < AICh; i++)
            {

                if (rdoC.Checked)
                {
                    if (i == ChLuxL || i == ChHumid || i == ChTempC || i == ChDewC)
                    {

                        cmdInfo = new CmdDebug("Get_Low_AlarmLimit_" + i.ToString());
                        status = AIProtocol.GetSimpleAI_AlarmLimit(gIO, ref cmdInfo, i, 0, ref lAlm);

                        if (status == 0)
                        {
                            // With useProtocol above 0, limits come back in hundredths, so 2550
                            // shows as 25.5.
                            if (gIO.useProtocol > 0) txtLAlm[i].Text = (lAlm / 100f).ToString();
                            else txtLAlm[i].Text = lAlm.ToString();
                        }

                        cmdInfo = new CmdDebug("Get_High_AlarmLimit_" + i.ToString());
                        status = AIProtocol.GetSimpleAI_AlarmLimit(gIO, ref cmdInfo, i, 1, ref hAlm);

                        if (status == 0)
                        {
                            if (gIO.useProtocol > 0) txtHAlm[i].Text = (hAlm / 100f).ToString();
                            else txtHAlm[i].Text = hAlm.ToString();
                        }

                        cmdInfo = new CmdDebug("GetAI_ChAlarmMode_" + i.ToString());
                        status = AIProtocol.GetAI_ChAlarmMode(gIO, ref cmdInfo, i, ref aMode);

                        if (status == 0)
                        {
                            // The mode value is used directly as the combo index: 0 is Disable, 1
                            // Momentary and 2 Latched.
                            cboHiLo[i].SelectedIndex = aMode;
                            if (aMode != 0) hasCustomMode = true;
                        }

                    }
                }
                else
                {
                    if (i == ChLuxL || i == ChHumid || i == ChTempF || i == ChDewF)
                    {

                        cmdInfo = new CmdDebug("Get_Low_AlarmLimit_" + i.ToString());
                        status = AIProtocol.GetSimpleAI_AlarmLimit(gIO, ref cmdInfo, i, 0, ref lAlm);

                        if (status == 0)
                        {
                            if (gIO.useProtocol > 0) txtLAlm[i].Text = (lAlm / 100f).ToString();
                            else txtLAlm[i].Text = lAlm.ToString();
                        }

                        cmdInfo = new CmdDebug("Get_High_AlarmLimit_" + i.ToString());
                        status = AIProtocol.GetSimpleAI_AlarmLimit(gIO, ref cmdInfo, i, 1, ref hAlm);

                        if (status == 0)
                        {
                            if (gIO.useProtocol > 0) txtHAlm[i].Text = (hAlm / 100f).ToString();
                            else txtHAlm[i].Text = hAlm.ToString();
                        }

                        cmdInfo = new CmdDebug("GetAI_ChAlarmMode_" + i.ToString());
                        status = AIProtocol.GetAI_ChAlarmMode(gIO, ref cmdInfo, i, ref aMode);

                        if (status == 0)
                        {
                            cboHiLo[i].SelectedIndex = aMode;
                            if (aMode != 0) hasCustomMode = true;
                        }

                    }
                }
            }

            // Any channel with a non-zero mode disables the DO panel, and WriteDOBit then sends no
            // manual DO writes.
            if (hasCustomMode) panelDO.Enabled = false;
            else panelDO.Enabled = true;

            cmdInfo = new CmdDebug("GetBuzzerEnStatus");
            // buzzerBit has six entries, one per channel. An entry of 1 ticks that channel's
            // buzzer box.
            status = AIProtocol.GetDLBuzzerEnStatus(gIO, ref cmdInfo, ref defaultMode, buzzerBit);

            for (short i = 0; i < AICh; i++)
            {
                if (rdoC.Checked)
                {
                    if (i == ChLuxL || i == ChHumid || i == ChTempC || i == ChDewC)
                    {
                        if (buzzerBit[i] == 1)
                            cbEnBuzzer[i].Checked = true;
                        else
                            cbEnBuzzer[i].Checked = false;
                    }
                }
                else
                {
                    if (i == ChLuxL || i == ChHumid || i == ChTempF || i == ChDewF)
                    {
                        if (buzzerBit[i] == 1)
                            cbEnBuzzer[i].Checked = true;
                        else
                            cbEnBuzzer[i].Checked = false;
                    }
                }
            }
            return status;
        }

        private void btnSetAlarm_Click(object sender, EventArgs e)
        {
            UpdateAlarmConfig();
        }

        /// <summary>
        /// Clears a low alarm latch. The button Tag picks the channel, and temperature and dew
        /// point use the C or F channel according to rdoC. The first argument is 0 here for low,
        /// while Clear_Hih_Latch passes 1 for high. A Tag outside the four cases sends nothing.
        /// </summary>
        private void Clear_Low_Latch(object sender, EventArgs e)
        {
            string func = ((Button)sender).Tag.ToString();

            Int16 status = 0;
            CmdDebug cmdInfo = new CmdDebug("");
            switch (func)
            {
                case "LUX":
                    cmdInfo = new CmdDebug("Clear_PM_Low_Latch");
                    status = AIProtocol.ClearAI_AlarmLatch(gIO, ref cmdInfo, 0, ChLuxL);
                    break;
                case "Humidity":
                    cmdInfo = new CmdDebug("Clear_Humidity_Low_Latch");
                    status = AIProtocol.ClearAI_AlarmLatch(gIO, ref cmdInfo, 0, ChHumid);
                    break;
                case "Temperature":
                    if (rdoC.Checked)
                    {
                        cmdInfo = new CmdDebug("Clear_Temperature_Low_Latch");
                        status = AIProtocol.ClearAI_AlarmLatch(gIO, ref cmdInfo, 0, ChTempC);
                    }
                    else
                    {
                        cmdInfo = new CmdDebug("Clear_Temperature_Low_Latch");
                        status = AIProtocol.ClearAI_AlarmLatch(gIO, ref cmdInfo, 0, ChTempF);
                    }
                    break;
                case "Dew":
                    if (rdoC.Checked)
                    {
                        cmdInfo = new CmdDebug("Clear_Dew_Low_Latch");
                        status = AIProtocol.ClearAI_AlarmLatch(gIO, ref cmdInfo, 0, ChDewC);
                    }
                    else
                    {
                        cmdInfo = new CmdDebug("Clear_Dew_Low_Latch");
                        status = AIProtocol.ClearAI_AlarmLatch(gIO, ref cmdInfo, 0, ChDewF);
                    }
                    break;
            }
        }

        /// <summary>
        /// High-latch counterpart of Clear_Low_Latch. It passes 1 and uses the same Tag-to-channel
        /// choice.
        /// </summary>
        private void Clear_Hih_Latch(object sender, EventArgs e)
        {
            string func = ((Button)sender).Tag.ToString();

            Int16 status = 0;
            CmdDebug cmdInfo = new CmdDebug("");
            switch (func)
            {
                case "LUX":
                    cmdInfo = new CmdDebug("Clear_PM_High_Latch");
                    status = AIProtocol.ClearAI_AlarmLatch(gIO, ref cmdInfo, 1, ChLuxL);
                    break;
                case "Humidity":
                    cmdInfo = new CmdDebug("Clear_Humidity_High_Latch");
                    status = AIProtocol.ClearAI_AlarmLatch(gIO, ref cmdInfo, 1, ChHumid);
                    break;
                case "Temperature":
                    if (rdoC.Checked)
                    {
                        cmdInfo = new CmdDebug("Clear_Temperature_High_Latch");
                        status = AIProtocol.ClearAI_AlarmLatch(gIO, ref cmdInfo, 1, ChTempC);
                    }
                    else
                    {
                        cmdInfo = new CmdDebug("Clear_Temperature_High_Latch");
                        status = AIProtocol.ClearAI_AlarmLatch(gIO, ref cmdInfo, 1, ChTempF);
                    }
                    break;
                case "Dew":
                    if (rdoC.Checked)
                    {
                        cmdInfo = new CmdDebug("Clear_Dew_High_Latch");
                        status = AIProtocol.ClearAI_AlarmLatch(gIO, ref cmdInfo, 1, ChDewC);
                    }
                    else
                    {
                        cmdInfo = new CmdDebug("Clear_Dew_High_Latch");
                        status = AIProtocol.ClearAI_AlarmLatch(gIO, ref cmdInfo, 1, ChDewF);
                    }
                    break;
            }

        }

        /// <summary>
        /// Colours the alarm labels on the AI tab from per-channel counts: a count above 0 turns
        /// the high or low label red, and 0 turns it white. The temperature and dew labels follow
        /// the C or F channels by rdoC. activated is held false during the read, as in
        /// GetAlarmDIOStatus. A failed read leaves the colours unchanged, and the labels start out
        /// red.
        /// </summary>
        private void getDOAlarmON()
        {
            short status = 0;
            short enMask = -1;
            short useFormat = 0;
            short logicType = 0;

            byte[] cfgH_count = new byte[AICh];
            byte[] cfgL_count = new byte[AICh];

            CmdDebug cmdInfo = new CmdDebug("GetAIAlarmON_HiLo");

            activated = false;

            // enMask -1 is passed as is. The two arrays, sized by AICh, receive the high and low
            // counts checked below.
            status = AIProtocol.GetAIAlarmON_HiLo(gIO, ref cmdInfo, enMask, ref useFormat, ref logicType, cfgH_count, cfgL_count);
            if (status == 0)
            {
                if (cfgH_count[ChLuxL] > 0)
                {
                    this.lbHAlarmLux.BackColor = Color.Red;
                }
                else
                {
                    this.lbHAlarmLux.BackColor = Color.White;
                }

                if (cfgL_count[ChLuxL] > 0)
                {
                    this.lbLAlarmLux.BackColor = Color.Red;
                }
                else
                {
                    this.lbLAlarmLux.BackColor = Color.White;
                }

                if (cfgH_count[ChHumid] > 0)
                {
                    this.lbHAlarmHumid.BackColor = Color.Red;
                }
                else
                {
                    this.lbHAlarmHumid.BackColor = Color.White;
                }

                if (cfgL_count[ChHumid] > 0)
                {
                    this.lbLAlarmHumid.BackColor = Color.Red;
                }
                else
                {
                    this.lbLAlarmHumid.BackColor = Color.White;
                }

                if (rdoC.Checked)
                {
                    if (cfgH_count[ChTempC] > 0)
                    {
                        this.lbHAlarmTemp.BackColor = Color.Red;
                    }
                    else
                    {
                        this.lbHAlarmTemp.BackColor = Color.White;
                    }

                    if (cfgL_count[ChTempC] > 0)
                    {
                        this.lbLAlarmTemp.BackColor = Color.Red;
                    }
                    else
                    {
                        this.lbLAlarmTemp.BackColor = Color.White;
                    }

                    if (cfgH_count[ChDewC] > 0)
                    {
                        this.lbHAlarmDew.BackColor = Color.Red;
                    }
                    else
                    {
                        this.lbHAlarmDew.BackColor = Color.White;
                    }

                    if (cfgL_count[ChDewC] > 0)
                    {
                        this.lbLAlarmDew.BackColor = Color.Red;
                    }
                    else
                    {
                        this.lbLAlarmDew.BackColor = Color.White;
                    }
                }
                else
                {
                    if (cfgH_count[ChTempF] > 0)
                    {
                        this.lbHAlarmTemp.BackColor = Color.Red;
                    }
                    else
                    {
                        this.lbHAlarmTemp.BackColor = Color.White;
                    }

                    if (cfgL_count[ChTempF] > 0)
                    {
                        this.lbLAlarmTemp.BackColor = Color.Red;
                    }
                    else
                    {
                        this.lbLAlarmTemp.BackColor = Color.White;
                    }

                    if (cfgH_count[ChDewF] > 0)
                    {
                        this.lbHAlarmDew.BackColor = Color.Red;
                    }
                    else
                    {
                        this.lbHAlarmDew.BackColor = Color.White;
                    }

                    if (cfgL_count[ChDewF] > 0)
                    {
                        this.lbLAlarmDew.BackColor = Color.Red;
                    }
                    else
                    {
                        this.lbLAlarmDew.BackColor = Color.White;
                    }
                }
            }
            activated = true;
        }
        #endregion

        /// <summary>
        /// Shows the C icons and labels when rdoC becomes checked and hides the icons when it is
        /// cleared. rdoF_CheckedChanged handles the F set, so after a switch exactly one set of
        /// icons is visible. The Alarm tab labels copy the AI tab text.
        /// </summary>
        private void rdoC_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoC.Checked)
            {
                picDT.Visible = true;
                picT.Visible = true;
                picDTF.Visible = false;
                picTF.Visible = false;

                lbTemp.Text = "Temperature (C)";
                lbAlmTemp.Text = lbTemp.Text;
                lbDew.Text = "Dew Point Temperature (C)";
                lbAlmDew.Text = lbDew.Text;
            }
            else
            {
                picDT.Visible = false;
                picT.Visible = false;
            }
        }

        /// <summary>
        /// Counterpart for rdoF: it sets the (F) labels and hides the C icons, and when rdoF is
        /// cleared it hides its own icons.
        /// </summary>
        private void rdoF_CheckedChanged(object sender, EventArgs e)
        {
            if (rdoF.Checked)
            {
                picDTF.Visible = true;
                picTF.Visible = true;
                lbTemp.Text = "Temperature (F)";
                lbAlmTemp.Text = lbTemp.Text;
                lbDew.Text = "Dew Point Temperature (F)";
                lbAlmDew.Text = lbDew.Text;

                picDT.Visible = false;
                picT.Visible = false;
            }
            else
            {
                picDTF.Visible = false;
                picTF.Visible = false;
            }
        }
    }
}
