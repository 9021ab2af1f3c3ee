/*
 * Entry point that runs MainForm on an STA thread until the form closes.
 */
using System;
using System.Windows.Forms;

namespace MacNs
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.Run(new MainForm());
        }
    }
}
