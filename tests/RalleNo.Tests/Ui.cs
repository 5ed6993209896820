using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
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

        public static T OpenForm<T>() where T : Form
        {
            T form = null;
            Pump(() => (form = Application.OpenForms.OfType<T>().FirstOrDefault()) != null);
            return form;
        }

        /// <summary>
        /// Runs the action, then closes the message box that it or what it started shows, and
        /// returns the box's text.
        /// </summary>
        public static string AnswerMessageBox(Action action)
        {
            string text = null;
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                    if (box != null)
                    {
                        timer.Stop();
                        text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                        box.Close();
                    }
                };
                timer.Start();
                action();
                Pump(() => text != null);
            }
            return text;
        }

        /// <summary>
        /// The folder where the service stand-in stores uploads, and a request to its controls.
        /// </summary>
        public static string Store
        {
            get { return Environment.GetEnvironmentVariable("STANDIN_STORE"); }
        }

        public static void Arm(string control)
        {
            using (WebResponse res = WebRequest.Create("http://standin.control/" + control).GetResponse())
            {
            }
        }

        /// <summary>
        /// A file of random bytes to post as a video.
        /// </summary>
        public static string SmallVideo()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".avi");
            byte[] bytes = new byte[70000];
            new Random().NextBytes(bytes);
            File.WriteAllBytes(file, bytes);
            return file;
        }

        public static string StoredFile(string id)
        {
            return Directory.GetFiles(Store, id + ".*").Single();
        }
    }
}
