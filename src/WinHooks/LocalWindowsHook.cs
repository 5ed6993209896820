using System;
using System.Runtime.InteropServices;

namespace WinHooks {
  /// <summary>
  /// The hook types of SetWindowsHookEx.
  /// </summary>
  public enum HookType : int {
    WH_GETMESSAGE = 3
  }

  /// <summary>
  /// A hook on the calling thread only. Where user32 can't be loaded (Mono), Install leaves the
  /// hook off, so the window still works without it.
  /// </summary>
  public class LocalWindowsHook {
    public delegate void HookEventHandler(object sender, HookEventArgs e);

    public event HookEventHandler HookInvoked;

    delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);

    HookType hookType;
    HookProc hookProc;
    IntPtr hook = IntPtr.Zero;

    public LocalWindowsHook(HookType hookType) {
      this.hookType = hookType;
      // Kept in a field so the delegate lives as long as the native hook refers to it.
      hookProc = CoreHookProc;
    }

    public void Install() {
      if (hook != IntPtr.Zero || !HooksEnabled) {
        return;
      }
      hook = SetWindowsHookEx(hookType, hookProc, IntPtr.Zero, GetCurrentThreadId());
    }

    public void Uninstall() {
      if (hook != IntPtr.Zero) {
        UnhookWindowsHookEx(hook);
        hook = IntPtr.Zero;
      }
    }

    int CoreHookProc(int code, IntPtr wParam, IntPtr lParam) {
      if (code >= 0 && HookInvoked != null) {
        HookInvoked(this, new HookEventArgs { HookCode = code, wParam = wParam, lParam = lParam });
      }
      return CallNextHookEx(hook, code, wParam, lParam);
    }

    /// <summary>
    /// Checked once per process; any failure to reach user32 leaves hooks off.
    /// </summary>
    static bool HooksEnabled {
      get {
        if (hooksEnabled == -1) {
          hooksEnabled = 0;
          try {
            GetCurrentThreadId();
            CallNextHookEx(IntPtr.Zero, -1, IntPtr.Zero, IntPtr.Zero);
            hooksEnabled = 1;
          } catch {
          }
        }
        return hooksEnabled == 1;
      }
    }
    static int hooksEnabled = -1;

    [DllImport("user32.dll", SetLastError = true)]
    static extern IntPtr SetWindowsHookEx(HookType idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

    [DllImport("user32.dll", SetLastError = true)]
    static extern bool UnhookWindowsHookEx(IntPtr hhk);

    [DllImport("user32.dll")]
    static extern int CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

    [DllImport("kernel32.dll")]
    static extern int GetCurrentThreadId();
  }
}
