using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    public class TSL : IPlugin
    {
        /// <summary>
        /// Blocks until the user closes the dialog, because ShowDialog is modal; ifOffline is only
        /// passed on to the form.
        /// </summary>
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                // A diCh of exactly 4 opens frmTSL; any other count, such as 6, opens frmTSLR6.
                if(io.module.diCh == 4)
                {
                    // A form shown with ShowDialog is not disposed on close, so the using block
                    // disposes it, also when it throws.
                    using (frmTSL form = new frmTSL(io, ifOffline))
                    {
                        // The title joins ID and firmware, so ID "M1" with firmware "2.0" gives
                        // "M1====[2.0]".
                        form.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                        form.ShowDialog();
                    }
                }
                else
                {
                    using (frmTSLR6 form = new frmTSLR6(io, ifOffline))
                    {
                        form.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                        form.ShowDialog();
                    }
                } 
            }
            catch (Exception ex)
            {
                // Errors from building or showing either form are reported here instead of thrown
                // to the caller.
                EventCenter.Raise(io.module.ID + "Load Form Failed", ex.Message);
            }
        }


    }
}
