/*
 * Entry point: enables visual styles and runs the fare calculation form on a single-threaded
 * apartment thread.
 */
using System;
using System.Windows.Forms;

namespace WeldeLio
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            // このコードでは.NET Framework 4.7.2を対象にしています。
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
