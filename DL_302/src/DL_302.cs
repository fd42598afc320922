/*
 * Picks a dialog form for the connected module by its ID and shows it modally with the same io and
 * offline flag. The using block disposes the form once it closes. Any exception raised while
 * building or showing the form is caught and reported through EventCenter, so it does not reach
 * the caller.
 */
using System;
using System.Windows.Forms;

namespace LANNOTRA
{
    public class DL_302 : IPlugin
    {

        /// <summary>
        /// ifOffline is passed unchanged to whichever form gets built.
        /// </summary>
        public void Execute(CIO io, bool ifOffline)
        {
            try
            {
                // This substring test runs before the exact-match branches, so any ID containing
                // CL21 anywhere opens frmCL212.
                if (io.module.ID.IndexOf("CL21") > -1)
                {
                    using (frmCL212 frm = new frmCL212(io, ifOffline))
                    {
                        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                        }
                    }
                }
                else if (io.module.ID == "DL10")
                {
                    using (frmDL10 frm = new frmDL10(io, ifOffline))
                    {
                        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                        }
                    }
                }
                else if (io.module.ID == "DL110" || io.module.ID == "DL110E"||io.module.ID == "DL120" || io.module.ID == "DL120E" || io.module.ID.IndexOf("iSN301")>=0)
                {
                    // DL110, DL110E, DL120 and DL120E must match exactly, while any ID containing
                    // iSN301 anywhere also lands here.
                    using (frmDL110 frm = new frmDL110(io, ifOffline))
                    {
                        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                        }
                    }
                }
                else if (io.module.ID == "CL204" || io.module.ID == "CL204E")
                {
                    using (frmCL204 frm = new frmCL204(io, ifOffline))
                    {
                        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                        }
                    }
                }
                else
                {
                    // This is the fallback: any ID not matched above, including unknown ones,
                    // opens frmDL302.
                    using (frmDL302 frm = new frmDL302(io, ifOffline))
                    {
                        if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            frm.Text = io.module.ID + "====[" + io.module.Firmware + "]";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The event name is the module ID followed directly by the fixed text, and the
                // exception message is passed as the second argument.
                EventCenter.Raise(io.module.ID + "Load Form Failed", ex.Message);
            }
        }

    }
}
