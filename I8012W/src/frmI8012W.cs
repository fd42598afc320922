/*
 * Displays readings of the analog inputs of the module in io.slotLocate through pac_i8012WNet. The
 * constructor initialises the slot, adds one list row per channel and starts timer1 at 500 ms.
 * Each tick, and any outside call, runs RunMonitor, which reads all channels in one library call.
 * It uses the combo's selected index as the range code. Read failures go to the status bar, while
 * OnConfigEvent sends other events to the bar or a message box by grade.
 */
using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    /// <summary>
    /// The io.module.aiCh AI channels of the module in io.slotLocate, read by RunMonitor (on every
    /// timer tick, or when the host calls the plug-in's Update) with the range code of the combo.
    /// </summary>
    public class frmI8012W : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblGain;
        private System.Windows.Forms.ComboBox cboGain;
        private System.Windows.Forms.ListBox lstAI;
        private System.Windows.Forms.Button btnExit;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.Timer timer1;

        public CIO gIO;
        /// <summary>
        /// This is cleared when RunMonitor starts and set when it ends, so a caller polling it can
        /// tell whether a pass is still in progress.
        /// </summary>
        public bool updateFinished = false;

        /// <summary>
        /// When Init fails (no module in the slot) its code is shown and the timer stays off.
        /// </summary>
        public frmI8012W(CIO io)
        {
            InitializeComponent();
            gIO = io;
            short err = pac_i8012WNet.Init((short)io.slotLocate);
            if (err != 0)
            {
                // Casting to ErrorCode shows the enum member's name when the code has one, and the
                // bare number otherwise.
                statusBar.Text = "Init of slot " + io.slotLocate + " failed: " + (ErrorCode)err;
                return;
            }
            // The row count set here bounds the display loop in RunMonitor.
            for (int ch = 0; ch < io.module.aiCh; ch++)
            {
                lstAI.Items.Add("CH" + ch);
            }
            timer1.Enabled = true;
        }

        /// <summary>
        /// One read pass of every channel; updateFinished is true once a pass has ended.
        /// </summary>
        public void RunMonitor()
        {
            updateFinished = false;
            // The buffer length equals the aiCh count passed to ReadAI.
            float[] values = new float[gIO.module.aiCh];
            short err = pac_i8012WNet.ReadAI((short)gIO.slotLocate, gIO.module.aiCh, (short)cboGain.SelectedIndex, values);
            if (err != 0)
            {
                statusBar.Text = "ReadAI failed: " + (ErrorCode)err;
            }
            // Because err == 0 is part of the loop condition, a failed read leaves every row
            // showing its previous text.
            for (int ch = 0; ch < lstAI.Items.Count && err == 0; ch++)
            {
                lstAI.Items[ch] = "CH" + ch + ": " + Utility.Float2Str(values[ch], 1, 5);
            }
            updateFinished = true;
        }

        public void OnExceptionMessage(string exceptionSource, string msg)
        {
            MessageBox.Show(msg, exceptionSource);
        }

        /// <summary>
        /// Grades 0 and 4 go to the status bar, the others to a message box.
        /// </summary>
        public void OnConfigEvent(int grade, string title, string message)
        {
            if (grade == 0 || grade == 4)
            {
                statusBar.Text = title + "==>" + message;
            }
            else
            {
                MessageBox.Show(message, title);
            }
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            RunMonitor();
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
            this.btnExit = new System.Windows.Forms.Button();
            this.statusBar = new System.Windows.Forms.StatusBar();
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
            this.lstAI.Size = new System.Drawing.Size(260, 121);
            this.lstAI.TabIndex = 2;
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(197, 172);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(75, 25);
            this.btnExit.TabIndex = 3;
            this.btnExit.Text = "Exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 206);
            this.statusBar.Name = "statusBar";
            this.statusBar.Size = new System.Drawing.Size(284, 22);
            this.statusBar.TabIndex = 4;
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // frmI8012W
            // 
            this.ClientSize = new System.Drawing.Size(284, 228);
            this.Controls.Add(this.statusBar);
            this.Controls.Add(this.btnExit);
            this.Controls.Add(this.lstAI);
            this.Controls.Add(this.cboGain);
            this.Controls.Add(this.lblGain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "frmI8012W";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Disposing components also disposes timer1, which was created into it.
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
