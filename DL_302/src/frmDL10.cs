/*
 * Reuses frmDL110 unchanged for this model and only forwards its constructor arguments.
 */
namespace LANNOTRA
{
    public class frmDL10 : frmDL110
    {
        public frmDL10(CIO io, bool ifOffline) : base(io, ifOffline)
        {
        }
    }
}
