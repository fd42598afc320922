using System;
using System.Windows.Forms;
using Utility;
using IOModule;
using System.Timers;

namespace LANNOTRA
{
    public class I8012W : IPlugin
    {
        private frmI8012W fio;

        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                // Each call builds a new dialog around io. The members below reach the module only
                // through this field, so Execute must run before them.
                // The form is disposed on every exit, whatever the dialog result.
                using (this.fio = new frmI8012W(io))
                {
                    this.fio.Text = io.module.ID + "====Slot[" + io.slotLocate + "]";
                    this.fio.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Failures go to the event log under the module ID rather than to the caller.
                EventCenter.Raise((io.module.ID + " Load Form Failed"), ex.Message);
            }
        }

        public void Update()
        {
            this.fio.RunMonitor();
        }

        public void Shutdown()
        {
            this.fio.Dispose();
        }

        public void OnExceptionMessage(string exceptionSource, string msg)
        {
            this.fio.OnExceptionMessage(exceptionSource,msg);
        }

        public void OnConfigEvent(int grade, string title, string message)
        {
            this.fio.OnConfigEvent(grade, title, message);
        }

        public CIO GetIO()
        {
            return this.fio.gIO;
        }

        public bool CanUpdate()
        {
            return this.fio.updateFinished;
        }
    }
    /// <summary>
    /// Zero means success; each failure has its own negative value.
    /// </summary>
    public enum ErrorCode
    {
        NoError = 0,
        ID_ERROR = -1,
        FIFO_FULL = -2,
        FIFO_EMPTY = -3,
    }
}
