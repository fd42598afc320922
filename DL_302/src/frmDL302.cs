/*
 * Reuses frmDL110 unchanged for this model and only forwards its constructor arguments.
 */
namespace LANNOTRA
{
    public class frmDL302 : frmDL110
    {
        public frmDL302(CIO io, bool ifOffline) : base(io, ifOffline)
        {
        }
    }
}
