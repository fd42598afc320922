using System;
using IOModule;
using System.Windows.Forms;

namespace LANNOTRA
{
    public class I8017H : IPlugin
    {
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                // A form shown with ShowDialog is hidden, not disposed, when closed, so the using
                // block releases it, also when it throws.
                using (frmI8017H frm = new frmI8017H(io))
                {
                    frm.Text = io.module.ID + "====Slot[" + io.slotLocate + "]";
                    frm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                // Failures while building or showing the form are reported under the module ID
                // instead of propagating.
                EventCenter.Raise(io.module.ID + " Load Form Failed", ex.Message);
            }
        }
    }
}
