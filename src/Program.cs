/*
 * Enables visual styles, then runs frmMain as the application's main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace SysAlive_3
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new frmMain());
        }
    }
}
