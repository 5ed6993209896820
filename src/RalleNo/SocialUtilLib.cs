using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using Avi;

namespace RalleNo
{
    /// <summary>
    /// The AVI writer behind Avi.AviWriter, and the window capture helper.
    /// </summary>
    /// <remarks>
    /// The writer makes an uncompressed RIFF AVI 1.0 file with one 24-bit video stream at a fixed
    /// rate. Writers are reached by handle; calls for one handle must not run at the same time.
    /// </remarks>
    internal static class SocialUtilLib
    {
        #region AVI Writer

        /// <summary>
        /// Frames per second of every file. Nothing passes a rate, so it is fixed.
        /// </summary>
        private const int FrameRate = 5;

        /// <summary>
        /// Writers by handle; the table has its own lock.
        /// </summary>
        private static readonly Dictionary<IntPtr, AviFileWriter> writers = new Dictionary<IntPtr, AviFileWriter>();
        private static readonly object writersLock = new object();
        private static int lastHandle;

        /// <summary>
        /// Create a writer and return its handle, or IntPtr.Zero on failure
        /// </summary>
        public static IntPtr AWCreate()
        {
            try
            {
                lock (writersLock)
                {
                    // Handles count up from 1 and skip any still in use after a wrap.
                    IntPtr handle;
                    do
                    {
                        lastHandle = (lastHandle == int.MaxValue) ? 1 : lastHandle + 1;
                        handle = new IntPtr(lastHandle);
                    }
                    while (writers.ContainsKey(handle));

                    writers.Add(handle, new AviFileWriter());
                    return handle;
                }
            }
            catch
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Set the name of the file to write; nonzero on success
        /// </summary>
        public static int AWSetFile(IntPtr writer, string file)
        {
            AviFileWriter w = Find(writer);
            if (w == null || file == null)
                return 0;

            w.FileName = file;
            return 1;
        }

        /// <summary>
        /// Copy the file name into buffer; nonzero on success, 0 if it does not fit in capacity
        /// </summary>
        public static int AWGetFile(IntPtr writer, StringBuilder buffer, int capacity)
        {
            AviFileWriter w = Find(writer);
            // One place is kept for the terminating zero of the native convention.
            if (w == null || buffer == null || w.FileName.Length >= capacity)
                return 0;

            buffer.Length = 0;
            buffer.Append(w.FileName);
            return 1;
        }

        /// <summary>
        /// Create or truncate the file; an empty name means the one set by AWSetFile
        /// </summary>
        public static AviLib.AviError AWOpenFile(IntPtr writer, string file)
        {
            AviFileWriter w = Find(writer);
            if (w == null)
                return AviLib.AviError.AVIERR_BADHANDLE;

            if (!string.IsNullOrEmpty(file))
                w.FileName = file;

            return w.Open();
        }

        /// <summary>
        /// Fix the format of the video stream and open the file if it is not open
        /// </summary>
        public static AviLib.AviError AWCreateStream(IntPtr writer, ref AviLib.BitmapInfoHeader format)
        {
            AviFileWriter w = Find(writer);
            if (w == null)
                return AviLib.AviError.AVIERR_BADHANDLE;

            return w.CreateStream(format);
        }

        /// <summary>
        /// Add one frame; bits are top-down rows of 24-bit pixels, biSizeImage / biHeight bytes apart
        /// </summary>
        public static AviLib.AviError AWAddFrame(IntPtr writer, ref AviLib.BitmapInfoHeader format, IntPtr bits)
        {
            AviFileWriter w = Find(writer);
            if (w == null)
                return AviLib.AviError.AVIERR_BADHANDLE;

            return w.AddFrame(format, bits);
        }

        /// <summary>
        /// Finish and close the file; OK if nothing is open
        /// </summary>
        public static AviLib.AviError AWClose(IntPtr writer)
        {
            AviFileWriter w = Find(writer);
            if (w == null)
                return AviLib.AviError.AVIERR_BADHANDLE;

            return w.Close();
        }

        /// <summary>
        /// Close the file if open and free the handle; nonzero on success
        /// </summary>
        public static int AWDelete(IntPtr writer)
        {
            AviFileWriter w;
            lock (writersLock)
            {
                if (!writers.TryGetValue(writer, out w))
                    return 0;
                writers.Remove(writer);
            }

            w.Close();
            return 1;
        }

        /// <summary>
        /// Write the text of an AviError code into buffer; 1 on success, 0 for unknown codes
        /// </summary>
        public static int ErrorMessage(int code, StringBuilder buffer, int capacity)
        {
            string text;
            switch ((AviLib.AviError)code)
            {
                case AviLib.AviError.AVIERR_OK: text = "The operation completed successfully."; break;
                case AviLib.AviError.AVIERR_BADFORMAT: text = "The video format is not supported or does not match the stream."; break;
                case AviLib.AviError.AVIERR_BADPARAM: text = "An invalid parameter was passed to the AVI writer."; break;
                case AviLib.AviError.AVIERR_BADHANDLE: text = "The AVI writer handle is not valid."; break;
                case AviLib.AviError.AVIERR_FILEWRITE: text = "The AVI file could not be written, or it reached its 4 GB size limit."; break;
                case AviLib.AviError.AVIERR_FILEOPEN: text = "The AVI file could not be opened."; break;
                case AviLib.AviError.AVIERR_ERROR: text = "The AVI writer is not in a state that allows this operation."; break;
                default: return 0;
            }

            if (buffer == null || capacity <= 0)
                return 0;

            // The text is cut to leave room for the terminating zero of the native convention.
            buffer.Length = 0;
            buffer.Append(text, 0, Math.Min(text.Length, capacity - 1));
            return 1;
        }

        /// <summary>
        /// Return the writer of a handle, or null
        /// </summary>
        private static AviFileWriter Find(IntPtr writer)
        {
            lock (writersLock)
            {
                AviFileWriter w;
                return writers.TryGetValue(writer, out w) ? w : null;
            }
        }

        /// <summary>
        /// One AVI file being written: RIFF 'AVI ' { LIST 'hdrl', LIST 'movi' { '00db'... }, 'idx1' }
        /// </summary>
        private sealed class AviFileWriter
        {
            // Sizes of the header chunks' data.
            private const int MainHeaderSize = 56;
            private const int StreamHeaderSize = 56;
            private const int FormatSize = 40;
            private const int StrlSize = 4 + (8 + StreamHeaderSize) + (8 + FormatSize);
            private const int HdrlSize = 4 + (8 + MainHeaderSize) + (8 + StrlSize);

            // Byte offsets of the fields patched on close.
            private const long MoviListOffset = 12 + 8 + HdrlSize;
            private const long MoviFourccOffset = MoviListOffset + 8;
            private const long AvihDataOffset = 12 + 12 + 8;
            private const long StrhDataOffset = AvihDataOffset + MainHeaderSize + 12 + 8;

            private const uint AVIF_HASINDEX = 0x10;
            private const uint AVIIF_KEYFRAME = 0x10;

            public string FileName = "";

            private FileStream file;
            private BinaryWriter output;
            private bool hasFormat;
            private AviLib.BitmapInfoHeader format;
            // Bytes of one stored frame: rows bottom-up, each padded to 4 bytes.
            private int frameSize;
            private byte[] frameBuffer;
            // True once the headers and the start of LIST 'movi' are in the file.
            private bool started;
            // Offset from the 'movi' fourcc of each frame's chunk.
            private readonly List<uint> frameOffsets = new List<uint>();

            public AviLib.AviError Open()
            {
                if (file != null)
                {
                    AviLib.AviError err = Close();
                    if (err != AviLib.AviError.AVIERR_OK)
                        return err;
                }

                if (FileName.Length == 0)
                    return AviLib.AviError.AVIERR_FILEOPEN;

                try
                {
                    file = new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.Read);
                }
                catch (Exception)
                {
                    return AviLib.AviError.AVIERR_FILEOPEN;
                }

                output = new BinaryWriter(file);
                started = false;
                frameOffsets.Clear();
                return AviLib.AviError.AVIERR_OK;
            }

            public AviLib.AviError CreateStream(AviLib.BitmapInfoHeader newFormat)
            {
                // The format cannot change once frames are in the file.
                if (started)
                    return AviLib.AviError.AVIERR_ERROR;

                if (newFormat.biBitCount != AviLib.BitCount.BitPerPixel24BPP
                    || newFormat.biCompression != AviLib.BitmapCompression.BI_RGB
                    || newFormat.biWidth <= 0 || newFormat.biHeight <= 0
                    || newFormat.biWidth > 0x7FFFFFFF / 3 - 3)
                    return AviLib.AviError.AVIERR_BADFORMAT;

                long size = (((long)newFormat.biWidth * 3 + 3) & ~3L) * newFormat.biHeight;
                if (size > int.MaxValue - 8)
                    return AviLib.AviError.AVIERR_BADFORMAT;

                format = newFormat;
                format.biSize = FormatSize;
                format.biPlanes = 1;
                format.biSizeImage = (uint)size;
                format.biClrUsed = 0;
                format.biClrImportant = 0;
                frameSize = (int)size;
                frameBuffer = null;
                hasFormat = true;

                return (file == null) ? Open() : AviLib.AviError.AVIERR_OK;
            }

            public AviLib.AviError AddFrame(AviLib.BitmapInfoHeader frame, IntPtr bits)
            {
                if (bits == IntPtr.Zero)
                    return AviLib.AviError.AVIERR_BADPARAM;
                if (!hasFormat)
                    return AviLib.AviError.AVIERR_ERROR;

                if (frame.biBitCount != AviLib.BitCount.BitPerPixel24BPP
                    || frame.biCompression != AviLib.BitmapCompression.BI_RGB
                    || frame.biWidth != format.biWidth || frame.biHeight != format.biHeight)
                    return AviLib.AviError.AVIERR_BADFORMAT;

                int rowBytes = format.biWidth * 3;
                long srcStride = frame.biSizeImage / (uint)frame.biHeight;
                if (srcStride < rowBytes)
                    return AviLib.AviError.AVIERR_BADFORMAT;

                // After a close the same stream goes on into a new file of the same name.
                if (file == null)
                {
                    AviLib.AviError err = Open();
                    if (err != AviLib.AviError.AVIERR_OK)
                        return err;
                }

                int dstStride = frameSize / format.biHeight;
                if (frameBuffer == null)
                    frameBuffer = new byte[frameSize];

                // The caller's rows are top-down and the DIB is bottom-up, so the last row comes
                // first. The padding bytes of the buffer stay zero.
                int height = format.biHeight;
                long scan0 = bits.ToInt64();
                for (int row = 0; row < height; row++)
                {
                    IntPtr src = new IntPtr(scan0 + (height - 1 - row) * srcStride);
                    Marshal.Copy(src, frameBuffer, row * dstStride, rowBytes);
                }

                try
                {
                    if (!started)
                        WriteHeaders();

                    // RIFF sizes are 32 bits, counted with the chunk and its index entry still
                    // to come.
                    long end = file.Position + 8 + frameSize + 8 + 16L * (frameOffsets.Count + 1);
                    if (end - 8 > uint.MaxValue)
                        return AviLib.AviError.AVIERR_FILEWRITE;

                    uint offset = (uint)(file.Position - MoviFourccOffset);
                    output.Write(FourCC("00db"));
                    output.Write((uint)frameSize);
                    output.Write(frameBuffer, 0, frameSize);
                    frameOffsets.Add(offset);
                }
                catch (Exception)
                {
                    return AviLib.AviError.AVIERR_FILEWRITE;
                }

                return AviLib.AviError.AVIERR_OK;
            }

            public AviLib.AviError Close()
            {
                if (file == null)
                    return AviLib.AviError.AVIERR_OK;

                AviLib.AviError err = AviLib.AviError.AVIERR_OK;
                try
                {
                    // A file opened without a format stays empty, as no stream can be described.
                    if (hasFormat)
                    {
                        if (!started)
                            WriteHeaders();
                        Finish();
                    }
                    output.Flush();
                }
                catch (Exception)
                {
                    err = AviLib.AviError.AVIERR_FILEWRITE;
                }
                finally
                {
                    try
                    {
                        file.Dispose();
                    }
                    catch (Exception)
                    {
                        err = AviLib.AviError.AVIERR_FILEWRITE;
                    }
                    file = null;
                    output = null;
                    started = false;
                    frameOffsets.Clear();
                }

                return err;
            }

            /// <summary>
            /// Write the headers with zero counts and open LIST 'movi'
            /// </summary>
            private void WriteHeaders()
            {
                BinaryWriter o = output;
                file.SetLength(0);
                file.Position = 0;

                o.Write(FourCC("RIFF"));
                o.Write(0u);
                o.Write(FourCC("AVI "));

                o.Write(FourCC("LIST"));
                o.Write((uint)HdrlSize);
                o.Write(FourCC("hdrl"));

                // MainAVIHeader
                o.Write(FourCC("avih"));
                o.Write((uint)MainHeaderSize);
                o.Write((uint)(1000000 / FrameRate));   // dwMicroSecPerFrame
                o.Write(0u);                            // dwMaxBytesPerSec
                o.Write(0u);                            // dwPaddingGranularity
                o.Write(AVIF_HASINDEX);                 // dwFlags
                o.Write(0u);                            // dwTotalFrames
                o.Write(0u);                            // dwInitialFrames
                o.Write(1u);                            // dwStreams
                o.Write(0u);                            // dwSuggestedBufferSize
                o.Write(format.biWidth);                // dwWidth
                o.Write(format.biHeight);               // dwHeight
                for (int i = 0; i < 4; i++)
                    o.Write(0u);                        // dwReserved

                o.Write(FourCC("LIST"));
                o.Write((uint)StrlSize);
                o.Write(FourCC("strl"));

                // AVISTREAMHEADER
                o.Write(FourCC("strh"));
                o.Write((uint)StreamHeaderSize);
                o.Write(FourCC("vids"));                // fccType
                o.Write(FourCC("DIB "));                // fccHandler
                o.Write(0u);                            // dwFlags
                o.Write((ushort)0);                     // wPriority
                o.Write((ushort)0);                     // wLanguage
                o.Write(0u);                            // dwInitialFrames
                o.Write(1u);                            // dwScale
                o.Write((uint)FrameRate);               // dwRate
                o.Write(0u);                            // dwStart
                o.Write(0u);                            // dwLength
                o.Write(0u);                            // dwSuggestedBufferSize
                o.Write(uint.MaxValue);                 // dwQuality: default
                o.Write(0u);                            // dwSampleSize
                o.Write((short)0);                      // rcFrame
                o.Write((short)0);
                o.Write((short)format.biWidth);
                o.Write((short)format.biHeight);

                // BITMAPINFOHEADER
                o.Write(FourCC("strf"));
                o.Write((uint)FormatSize);
                o.Write(format.biSize);
                o.Write(format.biWidth);
                o.Write(format.biHeight);
                o.Write(format.biPlanes);
                o.Write((short)format.biBitCount);
                o.Write((uint)format.biCompression);
                o.Write(format.biSizeImage);
                o.Write(format.biXPelsPerMeter);
                o.Write(format.biYPelsPerMeter);
                o.Write(format.biClrUsed);
                o.Write(format.biClrImportant);

                o.Write(FourCC("LIST"));
                o.Write(0u);
                o.Write(FourCC("movi"));

                started = true;
            }

            /// <summary>
            /// Write idx1 and patch the sizes and counts left at zero by WriteHeaders
            /// </summary>
            private void Finish()
            {
                BinaryWriter o = output;
                long moviEnd = file.Position;
                int frames = frameOffsets.Count;

                o.Write(FourCC("idx1"));
                o.Write((uint)(16 * frames));
                foreach (uint offset in frameOffsets)
                {
                    o.Write(FourCC("00db"));
                    o.Write(AVIIF_KEYFRAME);
                    o.Write(offset);
                    o.Write((uint)frameSize);
                }
                long end = file.Position;

                // The largest chunk is a frame's, and every frame has the same size.
                uint bufferSize = (uint)frameSize + 8;
                uint bytesPerSec = (uint)Math.Min((long)uint.MaxValue, (long)bufferSize * FrameRate);

                Patch(4, (uint)(end - 8));
                Patch(AvihDataOffset + 4, bytesPerSec);
                Patch(AvihDataOffset + 16, (uint)frames);
                Patch(AvihDataOffset + 28, bufferSize);
                Patch(StrhDataOffset + 32, (uint)frames);
                Patch(StrhDataOffset + 36, bufferSize);
                Patch(MoviListOffset + 4, (uint)(moviEnd - MoviFourccOffset));

                file.Position = end;
            }

            private void Patch(long position, uint value)
            {
                file.Position = position;
                output.Write(value);
            }

            private static uint FourCC(string code)
            {
                return (uint)(code[0] | (code[1] << 8) | (code[2] << 16) | (code[3] << 24));
            }
        }

        #endregion

        #region Window Capture

        /// <summary>
        /// Print a window into a bitmap and return the part at x, y of width by height as an
        /// HBITMAP the caller frees with DeleteObject; IntPtr.Zero on failure. Windows only.
        /// </summary>
        public static IntPtr PrintWindowBitmap(HandleRef hwnd, int x, int y, int width, int height)
        {
            if (x < 0 || y < 0 || width <= 0 || height <= 0)
                return IntPtr.Zero;

            IntPtr windowDC = GetWindowDC(hwnd);
            if (windowDC == IntPtr.Zero)
                return IntPtr.Zero;

            IntPtr printDC = IntPtr.Zero, partDC = IntPtr.Zero;
            IntPtr printBmp = IntPtr.Zero, partBmp = IntPtr.Zero;
            IntPtr oldPrintBmp = IntPtr.Zero, oldPartBmp = IntPtr.Zero;
            bool ok = false;

            try
            {
                // The window is printed from its top-left corner, so a bitmap reaching to the
                // far corner of the part is enough; the rest of the window is clipped.
                printDC = CreateCompatibleDC(windowDC);
                partDC = CreateCompatibleDC(windowDC);
                if (printDC == IntPtr.Zero || partDC == IntPtr.Zero)
                    return IntPtr.Zero;

                printBmp = CreateCompatibleBitmap(windowDC, x + width, y + height);
                partBmp = CreateCompatibleBitmap(windowDC, width, height);
                if (printBmp == IntPtr.Zero || partBmp == IntPtr.Zero)
                    return IntPtr.Zero;

                oldPrintBmp = SelectObject(printDC, printBmp);
                oldPartBmp = SelectObject(partDC, partBmp);

                ok = PrintWindow(hwnd, printDC, 0)
                    && BitBlt(partDC, 0, 0, width, height, printDC, x, y, SRCCOPY);
            }
            finally
            {
                // The bitmaps are selected out before their DCs are deleted.
                if (oldPrintBmp != IntPtr.Zero)
                    SelectObject(printDC, oldPrintBmp);
                if (oldPartBmp != IntPtr.Zero)
                    SelectObject(partDC, oldPartBmp);
                if (printDC != IntPtr.Zero)
                    DeleteDC(printDC);
                if (partDC != IntPtr.Zero)
                    DeleteDC(partDC);
                if (printBmp != IntPtr.Zero)
                    DeleteObject(printBmp);
                if (!ok && partBmp != IntPtr.Zero)
                    DeleteObject(partBmp);
                ReleaseDC(hwnd, windowDC);
            }

            return ok ? partBmp : IntPtr.Zero;
        }

        private const uint SRCCOPY = 0x00CC0020;

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindowDC(HandleRef hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(HandleRef hWnd, IntPtr hDC);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool PrintWindow(HandleRef hWnd, IntPtr hdcBlt, uint nFlags);

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int cx, int cy);

        [DllImport("gdi32.dll")]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr h);

        [DllImport("gdi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool BitBlt(IntPtr hdc, int x, int y, int cx, int cy,
            IntPtr hdcSrc, int x1, int y1, uint rop);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(IntPtr ho);

        #endregion
    }
}
