using System;
using LANNOTRA;

namespace LANNOTRA
{
    public class DCON_8K_84 : IPlugin
    {
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                frmRemote8K84 form1 = new frmRemote8K84(io, ifOffline);
                if (form1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    form1.Text = io.module.ID + "====[" + io.module.Firmware + "]";

                // Only reached after ShowDialog returns, so the title set on OK is applied to a
                // window already closed.
                form1.Dispose();
            }
            catch (Exception exc)
            {
                // Any failure while building or showing the window lands here, including a null
                // module, whose missing ID is then left out of the source.
                EventCenter.Raise(io.module?.ID + "Load Form Failed", exc.Message);
            }
        }
    }
}
