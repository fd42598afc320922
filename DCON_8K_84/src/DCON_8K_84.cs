using System;

namespace LANNOTRA
{
    public class DCON_8K_84 : IPlugin
    {
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                using (frmRemote8K84 form = new frmRemote8K84(io, ifOffline))
                {
                    form.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                    form.ShowDialog();
                }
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
