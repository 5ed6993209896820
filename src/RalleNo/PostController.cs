/*
 * Tracks running post jobs in a process-wide set so that any still pending can be disposed
 * together. Run registers the instance under a lock on that set and then calls the subclass's
 * Start. The subclass later calls SetDone, which marks the job done, removes it from the set and
 * raises Done. CleanupPosts disposes and clears whatever jobs are still registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace RalleNo
{
    public abstract class PostController : IDisposable
    {
        /// <summary>
        /// Shared by every instance; each access locks on the set itself.
        /// </summary>
        static HashSet<PostController> controllers = new HashSet<PostController>();
        public object ClientData;

        protected abstract void Start();

        event EventHandler doneHandler;
        public event EventHandler Done
        {
            // Synchronized on an instance accessor locks on this, so adding and removing handlers
            // is serialized per object.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {doneHandler += value;}
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {doneHandler -=value;}
        }

        /// <summary>
        /// Set by OnDone; SetDone checks it, so repeated SetDone calls raise Done only the first
        /// time.
        /// </summary>
        bool done;

        public void Run()
        {
            if (controllers != null)
            {
                lock (controllers)
                {
                    if (!controllers.Contains(this))
                    {
                        controllers.Add(this);
                    }
                }
                // Called outside the lock, so a slow Start does not block other threads
                // registering or finishing jobs.
                Start();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public static void CleanupPosts()
        {
            try
            {
                if (controllers != null)
                {
                    lock (controllers)
                    {
                        foreach (PostController item in controllers)
                        {
                            // Each Dispose failure is swallowed, so one failing job does not stop
                            // the others being disposed or the set being cleared.
                            try
                            {
                                item.Dispose();
                            }
                            catch {}
                        }
                        controllers.Clear();
                    }
                }
            }
            catch { }
        }

        protected void SetDone(EventArgs e)
        {
            if (!done)
            {
              OnDone(e);
            }
        }

        protected void OnDone(EventArgs e)
        {
            try
            {
                done = true;
                // Removed before handlers run, so a handler that throws does not leave the job
                // registered until CleanupPosts.
                if (controllers != null)
                {
                    lock (controllers)
                    {
                        if (controllers.Contains(this))
                        {
                            controllers.Remove(this);
                        }
                    }
                }
                // A handler that throws is caught below, so callers of SetDone never see the
                // exception.
                if (doneHandler != null) doneHandler(this, e);
            }
            catch { }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The finalizer passes false, so ClientData is only cleared on an explicit Dispose.
            if (disposing)
            {
                ClientData = null;
            }
        }

        ~PostController()
        {
            Dispose(false);
        }
    }
}
