using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;

using RalleNo;

namespace Avi
{
    /// <summary>
    /// AVIWriter object allowing the users to create the AVI video.    
    /// </summary>
    public class AviWriter : IDisposable
    {

        /// <summary>
        /// Pointer to the unmanaged AVI writer object
        /// </summary>
        private IntPtr writer;

        /// <summary>
        /// Writer lock - avoid simultaneous access from different threads
        /// </summary>
        private readonly object writerLock = new object();


        #region Class Constructors and Destructors
        /// <summary>
        /// Create a new instance of AviWriter class
        /// </summary>
        /// <exception cref="AviException"></exception>
        public AviWriter()
        {
            lock (writerLock)
            {
                // The native create call returns zero on failure, so after construction the handle
                // is always non-zero.
                if ((writer = SocialUtilLib.AWCreate()) == IntPtr.Zero)
                    throw new AviException(AviLib.AviError.AVIERR_ERROR, global::RalleNo.Lang.Resources.AWCreateFailed);
            }

        }

        /// <summary>
        /// AviWriter destructor
        /// </summary>
        ~AviWriter()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose the object
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion


        #region Class Methods

        /// <summary>
        /// The desired name of AVI video file
        /// </summary>
        public string AviFile
        {
            get
            {
                // The native call fills at most Capacity characters, so paths longer than 260
                // characters cannot be returned.
                StringBuilder sb = new StringBuilder(260);
                int ret;

                lock (writerLock)
                {
                    ret = SocialUtilLib.AWGetFile(writer, sb, sb.Capacity);
                }

                // Zero from the native call means failure.
                if (ret == 0)
                    throw new AviException(AviLib.AviError.AVIERR_ERROR, global::RalleNo.Lang.Resources.AWGetFileFailed);

                return sb.ToString();
            }

            set
            {
                int ret;

                lock (writerLock)
                {
                    ret = SocialUtilLib.AWSetFile(writer, value);
                }

                if (ret == 0)
                    throw new AviException(AviLib.AviError.AVIERR_ERROR, global::RalleNo.Lang.Resources.AWSetFileFailed);
            }
        }

        /// <summary>
        /// Create AVI video file
        /// </summary>
        /// <exception cref="AviException"></exception>
        public AviLib.AviError OpenFile()
        {
            AviLib.AviError err;

            lock (writerLock)
            {
                err = SocialUtilLib.AWOpenFile(writer, "");
            }

            if (err != AviLib.AviError.AVIERR_OK)
                throw new AviException(err);

            return err;
        }

        /// <summary>
        /// Create video stream inside of the video
        /// </summary>
        /// <param name="bmp">Bitmap describing the stream format</param>
        /// <exception cref="AviException"></exception>
        public AviLib.AviError CreateStream(Bitmap bmp)
        {
            // LockBits converts any source format to 24 bits per pixel, so the header must be
            // built from this locked data and not from the bitmap's own format.
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

            AviLib.BitmapInfoHeader bmpInfo = GetBitmapInfo(bmp, data);

            AviLib.AviError err;

            lock (writerLock)
            {
                err = SocialUtilLib.AWCreateStream(writer, ref bmpInfo);
            }

            // The bits stay locked until the native call returns, because Scan0 is only valid
            // while locked. They are unlocked before any error is thrown.
            bmp.UnlockBits(data);

            if (err != AviLib.AviError.AVIERR_OK)
                throw new AviException(err);

            return err;
        }

        /// <summary>
        /// Add new frame to the video
        /// </summary>
        /// <param name="bmp">Frame bitmap</param>
        /// <exception cref="AviException"></exception>
        public AviLib.AviError AddFrame(Bitmap bmp)
        {
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

            AviLib.BitmapInfoHeader bmpInfo = GetBitmapInfo(bmp, data);

            AviLib.AviError err;

            lock (writerLock)
            {
                // The native side reads pixels directly from Scan0 during this call.
                err = SocialUtilLib.AWAddFrame(writer, ref bmpInfo, data.Scan0);
            }

            bmp.UnlockBits(data);

            if (err != AviLib.AviError.AVIERR_OK)
                throw new AviException(err);

            return err;
        }

        /// <summary>
        /// Close AVI writer
        /// </summary>
        /// <exception cref="AviException"></exception>
        public void Close()
        {
            AviLib.AviError err;

            lock (writerLock)
            {
                err = SocialUtilLib.AWClose(writer);
            }

            if (err != AviLib.AviError.AVIERR_OK)
                throw new AviException(err);
        }

        /// <summary>
        /// Close AVI writer and delete the video file
        /// </summary>
        public void DeleteFile()
        {
            // If Close throws, the exception propagates and the file is not deleted.
            Close();

            String file = AviFile;

            // An empty name means no file was set, so there is nothing to delete.
            if (file.Length > 0)
                System.IO.File.Delete(file);
        }
        #endregion


        #region Class Helper Methods

        /// <summary>
        /// Release the unmanaged resources used by the writer
        /// </summary>
        private void Dispose(bool disposing)
        {
            // Every exception is swallowed because this also runs from the finalizer. Clearing the
            // handle makes a second Dispose do nothing.
            try
            {
                if (writer != IntPtr.Zero)
                {
                    lock (writerLock)
                    {
                        SocialUtilLib.AWDelete(writer);
                    }
                    writer = IntPtr.Zero;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Return bitmap information from the bitmap and bitmap data
        /// </summary>
        private AviLib.BitmapInfoHeader GetBitmapInfo(Bitmap bmp, BitmapData data)
        {
            AviLib.BitmapInfoHeader bmpInfo = new AviLib.BitmapInfoHeader();

            // 40 is the size of BITMAPINFOHEADER, and the plane count must be 1.
            bmpInfo.biSize = 40;
            bmpInfo.biWidth = data.Width;
            bmpInfo.biHeight = data.Height;
            bmpInfo.biPlanes = 1;
            bmpInfo.biBitCount = AviLib.BitCount.BitPerPixel24BPP;
            bmpInfo.biCompression = AviLib.BitmapCompression.BI_RGB;
            // Stride includes the padding of each row to 4 bytes. For example, a width of 101
            // pixels gives 303 bytes, padded to 304, and a height of 50 gives 15200.
            bmpInfo.biSizeImage = (uint)(data.Stride * data.Height);
            // 39.3700787 inches make one meter. For example, 96 DPI gives 3779 pixels per meter
            // after truncation.
            bmpInfo.biXPelsPerMeter = (int)(bmp.HorizontalResolution * 39.3700787);
            bmpInfo.biYPelsPerMeter = (int)(bmp.VerticalResolution * 39.3700787);
            // A 24-bit image has no palette, so both color counts stay 0.
            bmpInfo.biClrUsed = 0;
            bmpInfo.biClrImportant = 0;

            return bmpInfo;
        }
        #endregion


    }
}
