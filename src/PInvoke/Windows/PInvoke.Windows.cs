/*
 * Declares P/Invoke entry points into user32.dll for reading a window's title text, its client and
 * screen rectangles, moving keyboard focus and foreground activation, finding a parent window and
 * enumerating child windows. Every declaration sets SetLastError, so Marshal.GetLastWin32Error can
 * be read right after a call that reports failure.
 */
namespace PInvoke.Windows
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Text.RegularExpressions;
    using global::System.Runtime.InteropServices;
    using global::PInvoke.Windows.Delegates;
    using global::PInvoke.Windows.Structs;

    /// <summary>
    /// Window handles are passed as HandleRef, which keeps the managed owner of the handle
    /// reachable until the native call returns. GetWindowText writes into the caller's
    /// StringBuilder up to nMaxCount characters, and EnumChildWindows calls the EnumWindowsProc
    /// callback once per child window with lParam passed through unchanged.
    /// </summary>
    internal class User32
    {
        // http://msdn.microsoft.com/en-us/library/ms633520.aspx
        [DllImport("user32.dll", ExactSpelling = false, SetLastError = true)]
        public static extern int GetWindowText(HandleRef hWnd, StringBuilder lpString, int nMaxCount);

        // http://msdn.microsoft.com/en-us/library/ms633503.aspx
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetClientRect(HandleRef hWnd, out Rect lpRect);

        // http://msdn.microsoft.com/en-us/library/ms633519.aspx
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool GetWindowRect(HandleRef hWnd, out Rect lpRect);

        // http://msdn.microsoft.com/en-us/library/ms646312.aspx
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetFocus(HandleRef hWnd);

        // http://msdn.microsoft.com/en-us/library/ms633539.aspx
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SetForegroundWindow(HandleRef hWnd);

        // http://msdn.microsoft.com/en-us/library/ms633510.aspx
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetParent(HandleRef hWnd);

        // http://msdn.microsoft.com/en-us/library/ms633494.aspx
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool EnumChildWindows(HandleRef hWndParent, EnumWindowsProc lpEnumFunc, IntPtr lParam);
    }
}
