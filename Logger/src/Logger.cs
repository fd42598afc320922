using System;
using System.IO;
using System.Windows.Forms;
using Utility;

namespace LANNOTRA
{
    #region structure define

    /// <summary>
    /// Log content of one rs-232 port
    /// </summary>
    public struct LogPattern
    {
        /// <summary>
        /// slave object, contain COM-port info
        /// </summary>
        public CIO io;
        /// <summary>
        /// most recently send command time, count by millisecond
        /// </summary>
        public long preTicks;
        /// <summary>
        /// next time to send command, also count by millisecond
        /// </summary>
        public long nextCmdTicks;
        /// <summary>
        /// response check string for score-board responses
        /// </summary>
        public string comparedStr;
        /// <summary>
        /// 0 => Early-stop compare mode
        /// 1 => Late-stop compare and retry once mode
        /// </summary>
        public short compareMode;
        /// <summary>
        /// command pattern to debug now!
        /// </summary>
        public CmdDebug cmdPtn;
        /// <summary>
        /// Number of time to loop command sending
        /// </summary>
        public uint sendLoopCnt;
        /// <summary>
        /// error Type
        /// 0 => timeout
        /// 1 => no respond 
        /// 2 => respond fail
        /// 3 => warning
        /// 4 => pass
        /// </summary>
        public short errType;
        /// <summary>
        /// 記錄 timeout 次數
        /// </summary>
        public uint timeoutCnt;
        /// <summary>
        /// 記錄 Error 次數(timeout 次數不算)
        /// </summary>
        public uint errorCnt;
        /// <summary>
        /// specify current RS-232 port is finished or not.
        /// </summary>
        public bool finished;
    }

    /// <summary>
    /// The file pattern of log file.
    /// </summary>
    public struct FilePattern
    {
        /// <summary>
        /// file saving mode
        /// 0 => do not touch hard disk, only print to console.
        /// 1 => maintain one file for each device
        /// 2 => each hour generate a file
        /// 3 => hour and device are independent
        /// </summary>
        public short saveMode;
        /// <summary>
        /// save file interval
        /// 0 => save file once pass one day
        /// 1 => save file once pass 4 hour
        /// 2 => save file once pass one hour
        /// 3 => save file if file size greater than 1K
        /// 4 => save file if file size greater than 8K
        /// 5 => save file if file size greater than 16K
        /// 6 => save file if file size greater than 32K
        /// 7 => save file if file size greater than 64K
        /// </summary>
        public short saveInterval;
        /// <summary>
        /// <para>True =>  use default generated file name.</para>
        /// <para>It becomes "mm-dd-yyyy_HH-mm-ss-fff_COM1.log".</para>
        /// <para>False => use filePtn.fileName</para>
        /// </summary>
        public bool ifDefaultName;
        /// <summary>
        /// user specified log file name.
        /// </summary>
        public string fileName;
        /// <summary>
        /// current log file point parameter
        /// </summary>
        public StreamWriter useLog;
        /// <summary>
        /// time stamp of current log file.
        /// if we catch log file over time span, then delay to generate a new log file.
        /// </summary>
        public string fileStamp;
    }
    #endregion
    /// <summary>
    /// Plugin entry that opens the logger form.
    /// </summary>
    /// <remarks>Build for NPxxxx(WinCE 6.0) computer</remarks>
    public class Logger : IPlugin
    {
        #region IPlugin methods
        /// <summary>
        /// Open UI_Logger form and dispose it once it is closed.
        /// </summary>
        /// <param name="io">Current CommuIO.CIO object</param>
        /// <param name="ifOffline">true => IO Module Offline</param>
        public void Execute(CIO io, bool ifOffline)
        {
            // Covers both constructing and showing the form, so a failure in either one ends up in
            // the same report.
            try
            {
                // A new form is created on every call, so no logger state carries over from one
                // run to the next.
                frm_Logger LogFrm = new frm_Logger();
                // Blocks until the user closes the dialog, so Execute does not return while the
                // logger is open.
                LogFrm.ShowDialog();

                // A form shown with ShowDialog is only hidden when it closes, not disposed, so its
                // window handle and controls are released here; without this call each run of the
                // plugin would hold them until finalization.
                LogFrm.Dispose();
            }
            catch (Exception e)
            {
                // Reports the failure through EventCenter instead of rethrowing, so a form that
                // cannot load does not take down the host tool. The module ID is prepended so the
                // report shows which module failed, and the exception message is passed along as
                // the detail.
                EventCenter.Raise(io.module.ID + "Load Form Failed", e.Message);
            }
        }
        #endregion
    }
}
