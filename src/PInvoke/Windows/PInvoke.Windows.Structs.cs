namespace PInvoke.Windows.Structs
{
    using global::System;
    using global::System.Drawing;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// The Windows RECT layout; Right and Bottom are exclusive.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Rect
    {
        /// <summary>
        /// The fields must stay in this order because LayoutKind.Sequential maps them onto the
        /// native RECT.
        /// </summary>
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        /// <summary>
        /// Right is exclusive, so the width is a plain difference: Left 10 and Right 30 give 20. An
        /// empty or inverted rect gives zero or a negative value.
        /// </summary>
        public int Width
        {
            get { return Right - Left; }
        }

        public int Height
        {
            get { return Bottom - Top; }
        }

        public Point Location
        {
            get { return new Point(Left, Top); }
        }

        public Size Size
        {
            get { return new Size(Width, Height); }
        }

        /// <summary>
        /// Rectangle takes a width and a height rather than right and bottom, so the conversion
        /// goes through Width and Height.
        /// </summary>
        public static explicit operator Rectangle(Rect rect)
        {
            return new Rectangle(rect.Left, rect.Top, rect.Width, rect.Height);
        }
    }

    /// <summary>
    /// Raster operation codes for BitBlt.
    /// </summary>
    public enum RasterOP : uint
    {
        SRCCOPY = 0x00CC0020
    }

    /// <summary>
    /// The Windows BITMAP layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct Bitmap
    {
        public int bmType;
        public int bmWidth;
        public int bmHeight;
        public int bmWidthBytes;
        public short bmPlanes;
        public short bmBitsPixel;
        /// <summary>
        /// This is pointer-sized, so the struct's size and the offsets after it differ between
        /// 32-bit and 64-bit processes.
        /// </summary>
        public IntPtr bmBits;
    }

    /// <summary>
    /// The Windows DIBSECTION layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct DibSection
    {
        /// <summary>
        /// The order of these fields is the native DIBSECTION order, and reordering them breaks the
        /// marshaling.
        /// </summary>
        public Bitmap dsBm;
        public global::Avi.AviLib.BitmapInfoHeader dsBmih;
        /// <summary>
        /// The bitfields are marshaled inline as exactly three uints, so the struct keeps a fixed
        /// size.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public uint[] dsBitfields;
        public IntPtr dshSection;
        public uint dsOffset;
    }
}

namespace PInvoke.Windows.Delegates
{
    using global::System;

    /// <summary>
    /// Return true to continue the enumeration or false to stop it.
    /// </summary>
    public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);
}

namespace PInvoke.Windows
{
    using global::System;
    using global::System.Runtime.InteropServices;

    internal class Gdi32
    {
        // http://msdn.microsoft.com/en-us/library/dd183370.aspx
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight,
            IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);

        // http://msdn.microsoft.com/en-us/library/dd183539.aspx
        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern bool DeleteObject(IntPtr hObject);
    }

    internal class GdiPlus
    {
        /// <summary>
        /// Returns a GDI+ Status; 0 is Ok.
        /// </summary>
        [DllImport("gdiplus.dll", ExactSpelling = true)]
        public static extern int GdipCreateBitmapFromGdiDib(ref global::Avi.AviLib.BitmapInfoHeader gdiBitmapInfo,
            IntPtr gdiBitmapData, out IntPtr bitmap);
    }

    internal class PlatformInfo
    {
        public static bool Is64BitOperatingSystem()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
