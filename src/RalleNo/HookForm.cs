using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows;
using System.Runtime.InteropServices;

namespace RalleNo
{
    /// <summary>
    /// This form installs a thread-local WH_GETMESSAGE hook that passes keyboard messages to
    /// IsDialogMessage, so Tab and arrow navigation work even when the host's message loop does not
    /// do this.
    /// </summary>
    public class HookForm : Form
    {
        /// <summary>
        /// 本地钩子类实例
        /// </summary>
        WinHooks.LocalWindowsHook lwh;

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 参考msdn文档MSG结构定义
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MSG
        {
            /// <summary>
            /// The field order must match the native MSG struct, because the hook writes into it
            /// using these offsets.
            /// </summary>
            public IntPtr hwnd;
            public uint Msg;
            public IntPtr wParam;
            public IntPtr lParam;
            public int time;
            public int x;
            public int y;
        }

        [DllImport("user32.dll")]
        private static extern bool IsDialogMessage(IntPtr hDlg, IntPtr lpMsg);

        public HookForm()
        {
            InitializeComponent();
            this.SetStyle(ControlStyles.EnableNotifyMessage|ControlStyles.ContainerControl,true);
            lwh = new WinHooks.LocalWindowsHook(WinHooks.HookType.WH_GETMESSAGE);
            lwh.HookInvoked += new WinHooks.LocalWindowsHook.HookEventHandler(lwh_HookInvoked);
        }

        ~HookForm()
        {
            lwh.HookInvoked -= new WinHooks.LocalWindowsHook.HookEventHandler(lwh_HookInvoked);
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            // 0x0001 is WM_CREATE and 0x0002 is WM_DESTROY, so the hook exists only while the
            // window handle that IsDialogMessage needs exists.
            if (m.Msg == 0x0001)
            {
                lwh.Install();
            }
            else if (m.Msg == 0x0002)
            {
                lwh.Uninstall();
            }
            base.WndProc(ref m);
        }

        private void lwh_HookInvoked(object sender, WinHooks.HookEventArgs e)
        {
            // A negative code must be passed on untouched. A wParam of 1 (PM_REMOVE) skips peeked
            // messages, so each key is handled only once.
            if (e.HookCode >= 0 && e.wParam == new IntPtr(1))
            {

                MSG msg = (MSG)Marshal.PtrToStructure(e.lParam, typeof(MSG));

                // 256 to 265 is the keyboard message range.
                if (msg.Msg >= 256 && msg.Msg <= 265)
                {
                    if (IsDialogMessage(this.Handle, e.lParam))
                    {
                        // A handled message is turned into WM_NULL so that the host loop does not
                        // dispatch it a second time.
                        Marshal.WriteInt32(e.lParam, Marshal.OffsetOf(typeof(MSG), "Msg").ToInt32(), 0);
                        Marshal.WriteInt32(e.lParam, Marshal.OffsetOf(typeof(MSG), "wParam").ToInt32(), 0);
                        Marshal.WriteInt32(e.lParam, Marshal.OffsetOf(typeof(MSG), "lParam").ToInt32(), 0);
                    }
                }
            }
        }

        /// <summary>
        /// 返回系统消息描述文字
        /// </summary>
        private string FormatWinMsg(System.Windows.Interop.MSG wm)
        {
            return string.Format("hwnd = {0}, lParam = {1}, message = 0x{2}, pt_x = {3}, pt_y = {4}, time = {5}, wParam = {6}",
                wm.hwnd, wm.lParam, ((int)(wm.message & 0xffff)).ToString("X"),
                wm.pt_x, wm.pt_y, wm.time, wm.wParam);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "HookForm";
        }

        #endregion
    }
}
