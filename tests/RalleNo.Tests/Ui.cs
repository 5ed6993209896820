using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RalleNo.Tests
{
    /// <summary>
    /// Runs the program's windows on the test's thread: events and worker results are pumped
    /// with DoEvents until a condition holds.
    /// </summary>
    static class Ui
    {
        public static void Pump(Func<bool> until, int seconds = 30)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!until())
            {
                Assert.True(sw.Elapsed.TotalSeconds < seconds, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true)[0];
        }
    }
}
