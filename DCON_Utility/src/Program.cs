using System;
using System.Windows.Forms;

namespace DCON_Utility
{
    static class Program
    {
        /// <summary>
        /// 應用程式的主要進入點。
        /// </summary>
        [MTAThread]
        private static void Main()
        {
            System.Threading.Thread splashThread = new System.Threading.Thread(StartUpSplash);
            System.Threading.Thread mainThread = new System.Threading.Thread(StartUpMain);
            // Both forms need a single-threaded apartment for dialogs, the clipboard and drag and
            // drop.
            splashThread.SetApartmentState(System.Threading.ApartmentState.STA);
            mainThread.SetApartmentState(System.Threading.ApartmentState.STA);
            // Only the splash thread is raised to highest priority; the main window's thread
            // starts once the splash has closed.
            splashThread.Priority = System.Threading.ThreadPriority.Highest;
            splashThread.Start();
            splashThread.Join();
            mainThread.Start();
        }
        /// <summary>
        /// Each form runs its own message loop on its own thread, one after the other.
        /// </summary>
        public static void StartUpSplash()
        {
            Application.Run(new frmBMP());
        }
        public static void StartUpMain()
        {
            Application.Run(new frmMain());
        }
    }
}
