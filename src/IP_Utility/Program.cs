/*
 * Runs a framework-version check and shows a message and exits if it fails. Otherwise it sets up
 * visual styles, runs FormMain and writes any escaping exception to the console.
 */
using System;
using System.Windows.Forms;
using EVVADEX.FUNC;

namespace IP_Utility
{
    static class Program
    {
        /// <summary>
        /// 應用程式的主要進入點。
        /// </summary>
        [STAThread]
        static void Main()
        {
            if (!FUNC_SP_CASE.CHECK_NET_VER())
            {
                MessageBox.Show("Please install .NET 4.0 or later");
                return;
            }

            Application.EnableVisualStyles();
            // This must be called before any window is created, or it throws.
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                Application.Run(new FormMain());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }
    }
}
