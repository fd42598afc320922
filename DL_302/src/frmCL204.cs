/*
 * Reuses frmDL110 unchanged for this model and only forwards its constructor arguments.
 */
namespace LANNOTRA
{
    public class frmCL204 : frmDL110
    {
        public frmCL204(CIO io, bool ifOffline) : base(io, ifOffline)
        {
        }
    }
}
