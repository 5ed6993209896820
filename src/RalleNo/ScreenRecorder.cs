/*
 * Records the desktop, a window or a SolidWorks view into an AVI file using one capture thread and
 * one encode thread. Start prepares the temp folder and the AviWriter, sizing its stream from one
 * captured frame, then starts both threads. Stop, Close and Dispose set volatile request flags and
 * signal captureEvent, which wakes the capture loop. The capture thread saves each kept frame as a
 * temporary image file and queues it under frameLock. The encode thread adds queued frames to the
 * AVI, deletes the files, and on a CloseSignal closes the file and raises FileClosed. A failure on
 * either thread sets failed and raises RecorderError.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using SolidWorks.Interop.sldworks;
using RalleNo.Lang;
using PInvoke.Windows;
using Structs = PInvoke.Windows.Structs;
using Avi;
using RalleNo;

namespace RalleNo
{
    public class ScreenRecorder : IDisposable
    {
        /// <summary>
        /// Called from the encode thread, so FileClosed handlers run on that thread.
        /// </summary>
        private void OnFileClosed(RecordingInfo info)
        {
            if (FileClosed != null) FileClosed(this, info);
        }

        /// <summary>
        /// Called from whichever background thread failed; the event args are null and the cause is
        /// in ErrorException.
        /// </summary>
        private void OnRecorderError()
        {
            if (RecorderError != null) RecorderError(this, null);
        }

        #region Capture Source

        public enum CaptureSourceType
        {
            Desktop,
            Window,
            PrintWindow,
            SwApplication,
            SwModel,
            SwViewDib
        }

        /// <summary>
        /// Picks the Capture method that GetFrameBitmap calls. The first frame grabbed in Start
        /// sets the size of the AVI stream.
        /// </summary>
        public CaptureSourceType Source;
        /// <summary>
        /// For Desktop these are screen coordinates. For Window and PrintWindow a rectangle with
        /// positive width and height is used inside the window, otherwise the whole window size
        /// from origin 0,0 is used. The SolidWorks sources ignore it.
        /// </summary>
        public Rectangle SourceRectangle = new Rectangle();
        /// <summary>
        /// Number of frames queued since the last Close, written by the capture thread. While it is
        /// zero, the next capture first waits StartDelay.
        /// </summary>
        public int FrameCount;
        public HandleRef WindowHandle;
        public SwAddin SwAddin;
        public SldWorks SwApp;
        public ModelView ModelView;
        /// <summary>
        /// Milliseconds slept before the first frame of each file.
        /// </summary>
        public int StartDelay;
        /// <summary>
        /// Milliseconds slept after every capture attempt, including attempts whose frame is
        /// dropped by the rate limit.
        /// </summary>
        public int CaptureDelay;
        /// <summary>
        /// Upper bound in frames per second. At 6.5 a frame is kept only if it comes at least
        /// 10,000,000 / 6.5 ≈ 1,538,461 ticks (about 154 ms) after the last kept one.
        /// </summary>
        public double MaxCaptureRate = 6.5;
        /// <summary>
        /// DateTime ticks of the last kept frame. Zero means the next frame is kept whatever its
        /// time.
        /// </summary>
        public long LastCaptureTime = 0;

        #endregion

        #region Event Handling

        public delegate void FileClosedEventHandler(object sender, RecordingInfo info);

        public event FileClosedEventHandler FileClosed;

        public EventHandler RecorderError;
        /// <summary>
        /// Only the first exception from either thread is stored; later ones are dropped.
        /// </summary>
        public Exception ErrorException;

        #endregion

        #region Avi File Settings

        /// <summary>
        /// If this is set before Start, Start uses it as it is and creates neither the folder nor
        /// the stream.
        /// </summary>
        public AviWriter AviWriter;
        /// <summary>
        /// Holds the AVI and the per-frame image files. When empty, Start uses a new random-named
        /// folder under the system temp path.
        /// </summary>
        public string TempDir;

        public string BaseFileName;

        #endregion

        #region Synchronization

        /// <summary>
        /// Serialises Start, Stop, Close and Dispose against each other.
        /// </summary>
        private object objLock = new object();

        private object stateLock = new object();

        private volatile bool timerRunning;

        /// <summary>
        /// startTicks is the DateTime tick count when the current run began. elapsedTicks sums
        /// earlier runs of the same file, so paused spans are not counted.
        /// </summary>
        private long startTicks;
        private long elapsedTicks;

        /// <summary>
        /// Written under objLock by the public methods and read without a lock by the capture
        /// thread, hence volatile.
        /// </summary>
        private volatile bool started = false;
        private volatile bool startRequested = false;
        private volatile bool stopRequested = false;
        private volatile bool closeRequested = false;
        private volatile bool terminateRequested = false;
        private volatile bool terminated = false;
        private volatile bool failed = false;

        /// <summary>
        /// Wakes the capture thread from its wait after Stop or Close, and wakes it for terminate
        /// or failure.
        /// </summary>
        private AutoResetEvent captureEvent;

        private Thread captureThread;

        private Thread encodeThread;
        /// <summary>
        /// Frames encoded into the current file. Zero marks the next frame as the file's first
        /// image.
        /// </summary>
        private int encodeCount;
        /// <summary>
        /// Producer/consumer queue guarded by frameLock. Besides frames it carries two control
        /// items: null, and CloseSignal.
        /// </summary>
        private Queue<EncodeItem> frames = new Queue<EncodeItem>();
        private object frameLock = new object();

        private object firstImageLock = new object();
        private Image firstImage;

        #endregion

        #region Constructors

        /// <summary>
        /// Defaults the capture area to the full size of the screen that contains point 0,0.
        /// </summary>
        public ScreenRecorder()
        {
            SourceRectangle = new Rectangle(
                0, 0,
                Screen.GetBounds(new Point(0, 0)).Width,
                Screen.GetBounds(new Point(0, 0)).Height);
        }

        #endregion

        #region Public Methods

        public void Start()
        {
            lock (objLock)
            {
                // Calling Start after Stop is allowed, because Stop clears started.
                if (started || failed)
                    throw new Exception(Resources.InvalidRequest);

                if (AviWriter == null)
                {
                    if (TempDir == null || TempDir.Length == 0)
                    {
                        // Passing a null extension removes the random name's extension, so it
                        // becomes a plain folder name.
                        TempDir = Path.ChangeExtension(
                            Path.Combine(
                            Path.GetTempPath(), Path.GetRandomFileName()), null);
                    }

                    if (!Directory.Exists(TempDir))
                    {
                        Directory.CreateDirectory(TempDir);
                    }

                    AviWriter = new AviWriter();
                    AviWriter.AviFile = (BaseFileName != null && BaseFileName.Length > 0)
                        ? Path.Combine(TempDir, SocialUtil.SafeFileName(BaseFileName) + ".avi")
                        : TempFilePath(".avi");

                    // This frame is grabbed only to set the stream format and is disposed right
                    // away.
                    using (Bitmap frame = GetFrameBitmap())
                    {
                        AviWriter.CreateStream(frame);
                    }
                }

                // The flags are set before the event is signalled, so the woken capture loop sees
                // startRequested.
                this.startRequested = true;
                this.stopRequested = false;

                // A new event starts signalled, and Set wakes a thread paused by Stop or Close.
                // The loop resets it once it handles the start.
                if (this.captureEvent == null)
                    this.captureEvent = new AutoResetEvent(true);
                else
                    this.captureEvent.Set();

                // Live threads are reused: they resume from their waits on captureEvent and
                // frames.
                if (this.captureThread == null || !this.captureThread.IsAlive)
                {
                    this.captureThread = new Thread(this.CaptureFrames);
                    this.captureThread.Start();
                }

                if (this.encodeThread == null || !this.encodeThread.IsAlive)
                {
                    this.encodeThread = new Thread(this.EncodeFrames);
                    this.encodeThread.Start();
                }

                this.started = true;
            }
        }

        /// <summary>
        /// Pauses capture without closing the AVI. The timer stops, so after the next Start the
        /// timestamps continue from elapsedTicks.
        /// </summary>
        public void Stop()
        {
            lock (objLock)
            {
                if (!started || failed)
                    throw new Exception(Resources.InvalidRequest);
                stopRequested = true;
                startRequested = false;
                captureEvent.Set();
                this.started = false;
            }
        }

        /// <summary>
        /// Also valid when not started. The capture thread turns the request into a CloseSignal for
        /// the encoder. If the threads were never started, captureEvent is null and nothing further
        /// happens.
        /// </summary>
        public void Close()
        {
            lock (objLock)
            {
                if (failed)
                    throw new Exception(Resources.InvalidRequest);
                closeRequested = true;
                if (captureEvent != null)
                    captureEvent.Set();
                this.started = false;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region FirstImage Logic
        /// <summary>
        /// Returns a clone that the caller owns and must dispose. It is null until the first frame
        /// of a file has been encoded.
        /// </summary>
        public Image GetFirstImage()
        {
            Image result;
            lock (firstImageLock)
            {
                result = (firstImage == null) ? null : (Image)firstImage.Clone();
            }
            return result;
        }
        #endregion

        #region Desktop Capture Logic

        /// <summary>
        /// Runs the same shutdown path as Dispose, with disposing false.
        /// </summary>
        ~ScreenRecorder()
        {
            Dispose(false);
        }

        /// <summary> 
        /// Finishes any recording currently in progress and releases all
        /// resources associated with this object.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            try
            {
                lock (objLock)
                {
                    // Once terminated is set, further calls do nothing.
                    if (!terminated)
                    {
                        this.started = false;

                        // Setting the flag before signalling lets a paused capture thread wake,
                        // see terminateRequested and leave its loop.
                        terminateRequested = true;
                        if (captureEvent != null)
                            captureEvent.Set();

                        if (encodeThread != null && encodeThread.IsAlive)
                        {
                            lock (frameLock)
                            {
                                // The null item wakes an encoder blocked on an empty queue.
                                // Whatever it dequeues next, it sees terminateRequested, closes
                                // the AVI and exits.
                                frames.Enqueue(null);
                                Monitor.PulseAll(frameLock);
                            }
                        }

                        // Waiting for the capture thread to end before draining means it can queue
                        // nothing after the drain.
                        if (captureThread != null && captureThread.IsAlive)
                            captureThread.Join();

                        if (encodeThread != null && encodeThread.IsAlive)
                            encodeThread.Join();

                        // Disposing the leftover items deletes their image files. Null markers are
                        // skipped.
                        lock (frameLock)
                        {
                            while (frames.Count > 0)
                            {
                                EncodeItem item = frames.Dequeue();
                                if (item != null)
                                {
                                    item.Dispose();
                                    item = null;
                                }
                            }
                            frames.Clear();
                        }

                        startRequested = false;
                        stopRequested = false;
                        closeRequested = false;
                        terminateRequested = false;
                        terminated = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sent with FileClosed. Time is recording time only, with paused spans left out.
        /// </summary>
        public class RecordingInfo
        {
            public int FrameCount;
            public TimeSpan Time;
        }

        /// <summary>
        /// Returns null for an unlisted Source or when CaptureSwViewDib yields nothing. Callers
        /// dispose the result.
        /// </summary>
        private Bitmap GetFrameBitmap()
        {
            Bitmap bitmap = null;
            if (Source == CaptureSourceType.Desktop)
            {
                bitmap = CaptureDesktop();
            }
            else if (Source == CaptureSourceType.Window)
            {
                bitmap = CaptureWindow();
            }
            else if (Source == CaptureSourceType.PrintWindow)
            {
                bitmap = CapturePrintWindow();
            }
            else if (Source == CaptureSourceType.SwApplication)
            {
                bitmap = CaptureSwApplication();
            }
            else if (Source == CaptureSourceType.SwModel)
            {
                bitmap = CaptureSwModel();
            }
            else if (Source == CaptureSourceType.SwViewDib)
            {
                bitmap = CaptureSwViewDib();
            }
            return bitmap;
        }

        /// <summary>
        /// Copies SourceRectangle from screen coordinates to the bitmap's origin.
        /// </summary>
        private Bitmap CaptureDesktop()
        {
            Bitmap bitmap = new Bitmap(SourceRectangle.Width, SourceRectangle.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.CopyFromScreen(
                    SourceRectangle.Location,
                    new Point(0, 0),
                    SourceRectangle.Size);
            }
            return bitmap;
        }

        private Bitmap CaptureWindow()
        {
            using (Graphics gSrc = Graphics.FromHwnd(WindowHandle.Handle))
            {
                Rectangle rct;

                if (SourceRectangle.Width > 0 && SourceRectangle.Height > 0)
                {
                    rct = SourceRectangle;
                }
                else
                {
                    Structs.Rect nativeRct = new Structs.Rect();
                    if (!User32.GetWindowRect(this.WindowHandle, out nativeRct))
                    {
                        throw new Win32Exception(Marshal.GetLastWin32Error());
                    }
                    // GetWindowRect gives screen coordinates. Only the size is kept, and the blit
                    // starts at 0,0 of the window's device context.
                    rct = (Rectangle)nativeRct;
                    rct.Location = new Point(0, 0);
                }

                Bitmap bitmap = new Bitmap(rct.Width, rct.Height);
                using (Graphics gDest = Graphics.FromImage(bitmap))
                {
                    Gdi32.BitBlt(
                        gDest.GetHdc(),
                        0, 0, rct.Width, rct.Height,
                        gSrc.GetHdc(),
                        rct.X, rct.Y, (uint)Structs.RasterOP.SRCCOPY);
                }
                return bitmap;
            }
        }

        /// <summary>
        /// Returns null when PrintWindowBitmap gives no handle. The pixels are copied into a new
        /// Bitmap so the GDI handle can be deleted afterwards.
        /// </summary>
        private Bitmap CapturePrintWindow()
        {
            Bitmap bitmap = null;
            Rectangle rct;
            
            if (SourceRectangle.Width > 0 && SourceRectangle.Height > 0)
            {
                rct = SourceRectangle;
            }
            else
            {
                Structs.Rect nativeRct = new Structs.Rect();
                if (!User32.GetWindowRect(this.WindowHandle, out nativeRct))
                {
                    throw new Win32Exception(Marshal.GetLastWin32Error());
                }
                rct = (Rectangle)nativeRct;
                rct.Location = new Point(0, 0);
            }

            IntPtr hBitmap = SocialUtilLib.PrintWindowBitmap(WindowHandle, rct.X, rct.Y, rct.Width, rct.Height);
            if (hBitmap != IntPtr.Zero)
            {
                using (Bitmap bmp = Bitmap.FromHbitmap(hBitmap))
                {
                    bitmap = new Bitmap(rct.Width, rct.Height);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.DrawImage(bmp, new Rectangle(0, 0, rct.Width, rct.Height), new Rectangle(0, 0, rct.Width, rct.Height), GraphicsUnit.Pixel);
                    }
                }

                // Free the unmanaged memory
                Gdi32.DeleteObject(hBitmap);
                hBitmap = IntPtr.Zero;
            }

            return bitmap;
        }

        /// <summary>
        /// Grabs the window's full screen rectangle with CopyFromScreen. Anything drawn over that
        /// area, including other windows, ends up in the frame.
        /// </summary>
        private Bitmap CaptureSwApplication()
        {
            Structs.Rect r = new Structs.Rect();
            if (!User32.GetWindowRect(this.WindowHandle, out r))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            Bitmap bitmap = new Bitmap(r.Width, r.Height);

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.CopyFromScreen(
                    r.Location,
                    new Point(0, 0),
                    r.Size);
            }

            return bitmap;
        }

        /// <summary>
        /// Same steps as CaptureSwApplication; WindowHandle alone decides which window is grabbed.
        /// </summary>
        private Bitmap CaptureSwModel()
        {
            Structs.Rect r = new Structs.Rect();
            if (!User32.GetWindowRect(this.WindowHandle, out r))
            {
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            Bitmap bitmap = new Bitmap(r.Width, r.Height);

            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.CopyFromScreen(
                    r.Location,
                    new Point(0, 0),
                    r.Size);
            }

            return bitmap;
        }

        /// <summary>
        /// Reads a DIB from the model view and wraps it in a Bitmap without copying it through
        /// managed code. Returns null when ModelView is null, the reflected method is missing, or
        /// GDI+ fails.
        /// </summary>
        private Bitmap CaptureSwViewDib()
        {
            Bitmap bitmap = null;

            if (ModelView != null)
            {
                // The x64 variant is chosen when the operating system is 64-bit.
                IntPtr addr = (IntPtr)(PlatformInfo.Is64BitOperatingSystem()
                    ? ModelView.GetViewDIBx64()
                    : ModelView.GetViewDIB());
                Structs.DibSection dib =
                    (Structs.DibSection)Marshal.PtrToStructure(addr, typeof(Structs.DibSection));

                // Calling internal method Bitmap.FromGDIplus
                MethodInfo method = typeof(Bitmap).GetMethod("FromGDIplus", BindingFlags.NonPublic | BindingFlags.Static);
                IntPtr ip = IntPtr.Zero;

                if (method != null)
                {
                    // A status of 0 is GDI+ Ok. The DIB header and pixel pointer both come from
                    // the marshalled DibSection.
                    int status = GdiPlus.GdipCreateBitmapFromGdiDib(ref dib.dsBmih, dib.dsBm.bmBits, out ip);
                    if (status == 0 && ip != IntPtr.Zero)
                    {
                        bitmap = (Bitmap)method.Invoke(null, new object[] { ip });
                    }
                }
            }

            return bitmap;
        }

        #endregion

        #region Avi File Logic

        /// <summary>
        /// Builds a random file name inside TempDir with the given extension, for example ".bmp".
        /// </summary>
        private string TempFilePath(string ext)
        {
            return Path.ChangeExtension(
                Path.Combine(TempDir, Path.GetRandomFileName()), ext);
        }

        #endregion

        #region Screen Capture Thread

        /// <summary>
        /// On any exception it marks the recorder failed, queues null so the encoder closes the AVI
        /// and waits again, and then raises RecorderError. Each step is guarded so one failure does
        /// not skip the others.
        /// </summary>
        private void CaptureFrames()
        {
            try
            {
                DoCaptureFrames();
            }
            catch (Exception ex)
            {
                try
                {
                    // Set first, so that Start, Stop and Close throw from this point on.
                    this.failed = true;
                    if (this.ErrorException == null) this.ErrorException = ex;
                }
                catch { }
                try
                {
                    if (encodeThread != null && encodeThread.IsAlive)
                    {
                        lock (frameLock)
                        {
                            frames.Enqueue(null);
                            Monitor.PulseAll(frameLock);
                        }
                    }
                }
                catch { }
                try
                {
                    OnRecorderError();
                }
                catch { }
            }
        }

        /// <summary>
        /// Does nothing while running, so repeated starts keep the original start point.
        /// </summary>
        private void StartTimer()
        {
            if (!timerRunning)
            {
                startTicks = DateTime.Now.Ticks;
                timerRunning = true;
            }
        }

        /// <summary>
        /// Adds the run that just ended to elapsedTicks. For example, 2 s of recording, a pause,
        /// then 3 s gives 5 s in total.
        /// </summary>
        private void StopTimer()
        {
            if (timerRunning)
            {
                elapsedTicks += (DateTime.Now.Ticks - startTicks);
                timerRunning = false;
            }
        }

        private void ResetTimer()
        {
            timerRunning = false;
            startTicks = 0;
            elapsedTicks = 0;
        }

        /// <summary>
        /// Checks requests in priority order: terminate or failure, then close, stop, start. With
        /// no request pending it captures a frame. wasStopped keeps the loop waiting after Stop or
        /// Close until a Start clears it.
        /// </summary>
        private void DoCaptureFrames()
        {
            bool wasStopped = false;

            while (true)
            {
                if (wasStopped ||
                    startRequested ||
                    stopRequested ||
                    closeRequested ||
                    terminateRequested || failed)
                {
                    if (terminateRequested || failed)
                    {
                        StopTimer();
                        break;
                    }

                    if (closeRequested)
                    {
                        StopTimer();
                        // The signal captures this file's count and recording time before they are
                        // cleared below.
                        CloseSignal signal = new CloseSignal(new RecordingInfo
                        {
                            FrameCount = FrameCount,
                            Time = new TimeSpan(elapsedTicks)
                        });

                        lock (frameLock)
                        {
                            frames.Enqueue(signal);
                            Monitor.PulseAll(frameLock);
                        }

                        wasStopped = true;
                        closeRequested = false;
                        // Clearing the count makes StartDelay apply again to the first frame of
                        // the next file, and the next file's time starts from zero. The
                        // CloseSignal already holds this file's count and time.
                        FrameCount = 0;
                        LastCaptureTime = 0;
                        ResetTimer();

                        captureEvent.WaitOne();
                    }
                    else if (stopRequested)
                    {
                        StopTimer();

                        wasStopped = true;
                        stopRequested = false;

                        captureEvent.WaitOne();
                    }
                    else if (startRequested)
                    {
                        wasStopped = false;
                        startRequested = false;
                        // Clears any pending signal, such as the event's initial state or Start's
                        // Set, so the next Stop or Close really blocks in WaitOne.
                        captureEvent.Reset();

                        StartTimer();
                    }
                    else captureEvent.WaitOne();
                }
                else CaptureFrame();
            }
        }

        /// <summary>
        /// Frames come out of order only if GetFrameBitmap returns null or the rate limit drops
        /// them; such attempts still pay CaptureDelay.
        /// </summary>
        private void CaptureFrame()
        {
            string file = null;
            long ticks = 0;

            // Only the first frame of each file waits.
            if (FrameCount == 0 && StartDelay > 0)
                Thread.Sleep(StartDelay);

            using (Bitmap frame = GetFrameBitmap())
            {
                if (frame != null)
                {
                    ticks = DateTime.Now.Ticks;
                    // Frames that arrive too soon are grabbed but dropped. With the default rate,
                    // a frame 100 ms after the last kept one is discarded.
                    if ((LastCaptureTime == 0) ||
                        (ticks >= LastCaptureTime + (TimeSpan.TicksPerSecond / MaxCaptureRate)))
                    {
                        file = TempFilePath(".bmp");
                        frame.Save(file);
                    }
                }
            }

            if (file != null)
            {
                LastCaptureTime = ticks;
                lock (frameLock)
                {
                    // The timestamp is recording time, not wall time. For example, 5 s of earlier
                    // runs plus 1 s in the current run gives 6 s worth of ticks.
                    frames.Enqueue(new ScreenCapture(file, (ticks - startTicks) + elapsedTicks));
                    FrameCount++;
                    Monitor.PulseAll(frameLock);
                }
            }
            if (CaptureDelay > 0)
                Thread.Sleep(CaptureDelay);
        }

        #endregion

        #region Encode Thread

        /// <summary>
        /// On failure it also sets captureEvent, so a paused capture thread wakes, sees failed and
        /// exits. Then it raises RecorderError.
        /// </summary>
        private void EncodeFrames()
        {
            try
            {
                DoEncodeFrames();
            }
            catch (Exception ex)
            {
                try
                {
                    this.failed = true;
                    if (this.ErrorException == null) this.ErrorException = ex;
                }
                catch { }
                try
                {
                    captureEvent.Set();
                }
                catch { }
                try
                {
                    OnRecorderError();
                }
                catch { }
            }
        }

        /// <summary>
        /// Blocks until the queue has an item. The while around Monitor.Wait re-checks the count
        /// after each wake-up.
        /// </summary>
        private void DoEncodeFrames()
        {
            while (true)
            {
                EncodeItem encodeItem = null;
                try
                {
                    lock (frameLock)
                    {
                        while (frames.Count == 0)
                            Monitor.Wait(frameLock);
                        encodeItem = frames.Dequeue();
                    }

                    // With terminateRequested set, the encoder finishes the file and leaves on the
                    // next item it dequeues, whatever that item is, without raising FileClosed;
                    // Dispose then deletes whatever is left in the queue.
                    if (terminateRequested)
                    {
                        AviWriter.Close();
                        break;
                    }

                    // A null item comes from a failed capture thread and closes the file without
                    // raising FileClosed. Only a CloseSignal reports a finished file.
                    if (encodeItem == null || encodeItem is CloseSignal)
                    {
                        // Resetting the count makes the next file's first frame become the first
                        // image again.
                        encodeCount = 0;
                        AviWriter.Close();

                        if (encodeItem != null)
                            OnFileClosed(((CloseSignal)encodeItem).Info);
                    }
                    else if (encodeItem is ScreenCapture)
                    {
                        ScreenCapture frame = (ScreenCapture)encodeItem;
                        ProcessImage(frame);
                    }
                }
                finally
                {
                    // Disposing a ScreenCapture deletes its image file, whether or not encoding it
                    // succeeded.
                    if (encodeItem != null)
                    {
                        encodeItem.Dispose();
                        encodeItem = null;
                    }
                }
            }
        }

        /// <summary>
        /// The loaded image is copied into a new Bitmap, which no longer depends on the stream.
        /// </summary>
        private void ProcessImage(ScreenCapture frame)
        {
            using (FileStream stream = new FileStream(frame.ImageFile, FileMode.Open, FileAccess.Read))
            {
                using (Image source = Image.FromStream(stream))
                using (Bitmap image = new Bitmap(source))
                {
                    // Only the first frame of each file replaces the stored first image.
                    if (encodeCount == 0)
                    {
                        lock (firstImageLock)
                        {
                            // A clone is stored because image is disposed when this block ends;
                            // the previous file's first image is released.
                            if (firstImage != null) firstImage.Dispose();
                            firstImage = (Image)image.Clone();
                        }
                    }
                    AviWriter.AddFrame(image);
                    encodeCount++;
                }
            }
        }

        #endregion

        #region Recorder State

        /// <summary>
        /// Terminated takes precedence over failed, and failed over started. After Stop or Close it
        /// reports Stopped.
        /// </summary>
        public RecorderState State
        {
            get
            {
                RecorderState result = RecorderState.Stopped;

                if (terminated)
                {
                    result = RecorderState.Terminated;
                }
                else if (failed)
                {
                    result = RecorderState.Failed;
                }
                else if (started)
                {
                    result = RecorderState.Recording;
                }

                return result;
            }
        }

        public enum RecorderState
        {
            Stopped,
            Recording,
            Failed,
            Terminated
        }
        #endregion

        #region EncodeItem Queue Classes

        /// <summary>
        /// Base class for queue items. Dispose is the cleanup hook, called by the encoder after
        /// each item and by the recorder's Dispose for leftovers.
        /// </summary>
        private abstract class EncodeItem : IDisposable
        {
            public void Dispose()
            {
                Dispose(true);
                GC.SuppressFinalize(this);
            }

            /// <summary>
            /// Override to clean up any unmanaged resources
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                // Nothing to do here, override if needed.
            }

            ~EncodeItem()
            {
                Dispose(false);
            }
        }

        private class ScreenCapture : EncodeItem
        {
            public string ImageFile;
            public long Ticks;

            /// <summary>
            /// Leaves ImageFile null, so Dispose deletes nothing.
            /// </summary>
            public ScreenCapture(long ticks)
            {
                this.Ticks = ticks;
            }

            public ScreenCapture(string imageFile, long ticks)
            {
                this.ImageFile = imageFile;
                this.Ticks = ticks;
            }

            /// <summary>
            /// Also runs from the finalizer, so an item that was never disposed still has its file
            /// deleted when it is collected. Errors from the delete are ignored.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (ImageFile != null)
                {
                    if (ImageFile.Length > 0)
                    {
                        try
                        {
                            File.Delete(ImageFile);
                        }
                        catch { }
                    }
                    ImageFile = null;
                }
            }
        }

        /// <summary>
        /// Marks the end of a file in the queue and carries the RecordingInfo passed to FileClosed.
        /// </summary>
        private class CloseSignal : EncodeItem
        {
            public RecordingInfo Info;
            public CloseSignal(RecordingInfo info)
            {
                this.Info = info;
            }
        }

        #endregion
    }
}
