/*
 * Event data carrying a hook code and its two raw message parameters.
 */
using System;
using System.Windows.Forms;

namespace WinHooks {
  public class HookEventArgs : EventArgs {
    public int HookCode;
    public IntPtr wParam;
    public IntPtr lParam;
  }
}
