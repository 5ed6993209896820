// Example of the CAD host's part, with the stand-in for its interop, for trying the add-in
// without the CAD program: it creates the host application, connects the add-in, runs the
// message loop until the add-in's window is closed, then disconnects the add-in.
using System;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;

namespace AddinHost
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            SldWorks app = new SldWorks();
            RalleNo.SwAddin addin = new RalleNo.SwAddin();
            addin.ConnectToSW(app, 1);
            Application.Run(addin.Form);
            addin.DisconnectFromSW();
        }
    }
}
