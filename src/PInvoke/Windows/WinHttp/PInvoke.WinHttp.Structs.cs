namespace PInvoke.Windows.WinHttp
{
    using global::System;
    using global::System.Runtime.InteropServices;

    /// <summary>
    /// WINHTTP_ACCESS_TYPE_* values.
    /// </summary>
    public enum AccessType
    {
        DefaultProxy = 0,
        NoProxy = 1,
        NamedProxy = 3
    }

    /// <summary>
    /// WINHTTP_AUTOPROXY_* flags.
    /// </summary>
    [Flags]
    public enum AutoProxyFlag
    {
        AutoDetect = 0x00000001,
        ConfigUrl = 0x00000002
    }

    /// <summary>
    /// WINHTTP_AUTO_DETECT_TYPE_* flags.
    /// </summary>
    [Flags]
    public enum AutoDetectType
    {
        Dhcp = 0x00000001,
        DnsA = 0x00000002
    }

    /// <summary>
    /// FLAG_ICC_* values of InternetCheckConnection.
    /// </summary>
    public enum CheckConnectionFlag
    {
        ForceConnection = 0x00000001
    }

    /// <summary>
    /// The WINHTTP_AUTOPROXY_OPTIONS layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct AutoProxyOptions
    {
        public AutoProxyFlag Flags;
        public AutoDetectType AutoDetectFlags;
        [MarshalAs(UnmanagedType.LPWStr)]
        public string AutoConfigUrl;
        public IntPtr Reserved1;
        public int Reserved2;
        public bool AutoLoginIfChallenged;
    }

    /// <summary>
    /// The WINHTTP_PROXY_INFO layout; the strings are freed by the caller.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ProxyInfo
    {
        public AccessType AccessType;
        public IntPtr Proxy;
        public IntPtr ProxyBypass;
    }

    /// <summary>
    /// The WINHTTP_CURRENT_USER_IE_PROXY_CONFIG layout; the strings are freed by the caller.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CurrentUserIEProxyConfig
    {
        public bool AutoDetect;
        public IntPtr AutoConfigUrl;
        public IntPtr Proxy;
        public IntPtr ProxyBypass;
    }
}
