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
            System.Threading.ThreadStart start = new System.Threading.ThreadStart(App1);
            System.Threading.ThreadStart start2 = new System.Threading.ThreadStart(StartUpMain);
            System.Threading.Thread thread = new System.Threading.Thread(start);
            System.Threading.Thread thread2 = new System.Threading.Thread(start2);
            // Both forms need a single-threaded apartment for dialogs, the clipboard and drag and
            // drop.
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread2.SetApartmentState(System.Threading.ApartmentState.STA);
            // Only the splash thread is raised to highest priority; the main window's thread
            // starts once the splash has closed.
            thread.Priority = System.Threading.ThreadPriority.Highest;
            thread.Start();
            thread.Join();
            thread2.Start();
        }
        /// <summary>
        /// Each form runs its own message loop on its own thread, one after the other.
        /// </summary>
        public static void App1()
        {
            Application.Run(new frmBMP());
        }
        public static void StartUpMain()
        {
            Application.Run(new frmMain());
        }
    }
}
