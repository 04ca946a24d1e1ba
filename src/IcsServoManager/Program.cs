using System;
using System.Windows.Forms;

namespace IcsServoManager
{
    static class Program
    {
        // Entry point of the application.
        [STAThread]
        static void Main(string[] args)
        {
            // Set before MainForm is constructed, so the form sees the final value.
            MainForm.IsWorksMode = false;
            // Development mode is enabled while Shift and Ctrl are held at startup.
            if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == (Keys.Shift | Keys.Control))
            {
                MainForm.IsWorksMode = true;
            }
            // Both calls must run before any window is created. SetCompatibleTextRenderingDefault
            // throws if called later.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
