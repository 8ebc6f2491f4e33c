/*
 * Starts the application by running the main window.
 */
using System;
using System.Windows.Forms;

namespace ADTool
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
