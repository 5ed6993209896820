/*
 * Declares native WinHttp and WinINet functions that check platform support, read the current
 * user's Internet Explorer proxy settings and resolve the proxy for a URL. A caller opens a
 * session with WinHttpOpen, passes the returned handle to WinHttpGetProxyForUrl, and releases it
 * with WinHttpCloseHandle.
 */
namespace PInvoke.Windows.WinHttp
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Text.RegularExpressions;
    using global::System.Runtime.InteropServices;
    using global::PInvoke.Windows.Delegates;
    using global::PInvoke.Windows.Structs;

    internal class WinHttp
    {
        /// <summary>
        /// Null values for the ProxyName and ProxyBypass arguments of WinHttpOpen; with
        /// CharSet.Unicode a null string is marshaled as a null pointer.
        /// </summary>
        public const string NoProxyName = null;
        public const string NoProxyBypass = null;

        // http://msdn.microsoft.com/en-us/library/aa382845.aspx
        [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool WinHttpCheckPlatform();

        // http://msdn.microsoft.com/en-us/library/aa384098.aspx
        [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool WinHttpGetIEProxyConfigForCurrentUser(ref CurrentUserIEProxyConfig ProxyConfig);

        /// <summary>
        /// Returns the session (HINTERNET) Handle
        /// </summary>
        [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr WinHttpOpen(string UserAgent, AccessType AccessType, string ProxyName, string ProxyBypass, int Flags);

        /// <summary>
        /// Fills proxyInfo with the proxy chosen for url under the given auto-proxy options;
        /// session must be a handle from WinHttpOpen, and a false return means the lookup failed,
        /// with the reason in the last Win32 error.
        /// </summary>
        [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool WinHttpGetProxyForUrl(
            IntPtr session,
            string url,
            ref AutoProxyOptions autoProxyOptions,
            ref ProxyInfo proxyInfo);

        /// <summary>
        /// Releases a handle obtained from WinHttpOpen; each opened session needs one call,
        /// including after a failed proxy lookup.
        /// </summary>
        [DllImport("winhttp.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool WinHttpCloseHandle(IntPtr internet);


        /// <summary>
        /// Imported from wininet.dll rather than winhttp.dll, and reserved is passed as 0.
        /// </summary>
        [DllImport("wininet.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool InternetCheckConnection(string url, CheckConnectionFlag flags, int reserved);
    }
}
