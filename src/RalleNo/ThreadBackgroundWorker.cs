namespace RalleNo
{
    using System;
    using System.ComponentModel;
    using System.Threading;

    /// <summary>
    /// A BackgroundWorker whose work runs on a thread of its own, so that Abort can stop it
    /// without touching a pool thread.
    /// </summary>
    public class ThreadBackgroundWorker : BackgroundWorker
    {
        private Thread workThread;

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            Exception error = null;
            workThread = new Thread(() =>
            {
                try
                {
                    base.OnDoWork(e);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            workThread.IsBackground = true;
            workThread.Start();
            workThread.Join();
            // Rethrown here so the worker reports it through RunWorkerCompletedEventArgs.Error.
            if (error != null)
            {
                throw error;
            }
        }

        public void Abort()
        {
            Thread thread = workThread;
            if (thread != null && thread.IsAlive)
            {
                thread.Abort();
            }
        }
    }
}
