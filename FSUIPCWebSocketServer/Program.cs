/*
 * Entry point that runs the Windows Forms message loop under a ServerContext instead of a main
 * form.
 */
using System;
using System.Windows.Forms;



namespace FSUIPCWebSocketServer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new ServerContext());
        }
    }
}
