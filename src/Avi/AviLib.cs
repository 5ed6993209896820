using System.Runtime.InteropServices;

namespace Avi
{
    /// <summary>
    /// Types shared by the AVI writer and its callers.
    /// </summary>
    public class AviLib
    {
        /// <summary>
        /// Result codes of the AVI writer, with the values Windows uses for its AVIERR_* codes.
        /// </summary>
        public enum AviError : int
        {
            AVIERR_OK = 0,
            AVIERR_BADFORMAT = unchecked((int)0x80044066),
            AVIERR_BADPARAM = unchecked((int)0x8004406A),
            AVIERR_BADHANDLE = unchecked((int)0x8004406C),
            AVIERR_FILEWRITE = unchecked((int)0x8004406E),
            AVIERR_FILEOPEN = unchecked((int)0x8004406F),
            AVIERR_ERROR = unchecked((int)0x800440C7)
        }

        /// <summary>
        /// Bits per pixel of a bitmap.
        /// </summary>
        public enum BitCount : short
        {
            BitPerPixel24BPP = 24
        }

        /// <summary>
        /// Compression of a bitmap.
        /// </summary>
        public enum BitmapCompression : uint
        {
            BI_RGB = 0
        }

        /// <summary>
        /// The Windows BITMAPINFOHEADER, 40 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct BitmapInfoHeader
        {
            public uint biSize;
            public int biWidth;
            public int biHeight;
            public short biPlanes;
            public BitCount biBitCount;
            public BitmapCompression biCompression;
            public uint biSizeImage;
            public int biXPelsPerMeter;
            public int biYPelsPerMeter;
            public uint biClrUsed;
            public uint biClrImportant;
        }
    }
}
