/*
 * Builds the static state of a partial WPF TouchDevice class: the static constructor creates an
 * empty int-keyed device dictionary and uses reflection to find two non-public instance fields of
 * Window. Every other member here is marked no-inlining and returns a default value or does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

namespace SELMELIO.WmTouchDevice {
    public partial class MessageTouchDevice : TouchDevice {
    /// <summary>
    /// NoInlining keeps each marked member a separate JIT-compiled call rather than being folded
    /// into its callers.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static MessageTouchDevice() {
      _devices = new Dictionary<int, MessageTouchDevice>();
    // GetField returns null when no matching field exists, so _actualLeft and _actualTop may be
    // null.
    _actualLeft = typeof(Window).GetField("_actualLeft",
                                          BindingFlags.Instance | BindingFlags.NonPublic);
    _actualTop = typeof(Window).GetField("_actualTop",
                                         BindingFlags.Instance | BindingFlags.NonPublic);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static public bool RegisterTouchWindow(IntPtr hWnd) {
    // Returns true for any handle, IntPtr.Zero included.
    return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static public void UnRegisterTouchWindow(IntPtr hWnd) {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    static public void WndProc(Window window, int msg, IntPtr wParam,
                               IntPtr lParam, ref bool handled) {
    }

    static public DateTime LastTouch {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return default(DateTime); }
    }

    public Point Position {
      // The getter always yields (0,0), and the setter discards its value.
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return default(Point); }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override TouchPointCollection GetIntermediateTouchPoints(IInputElement relativeTo) {
      // Returns null for any relativeTo argument.
      return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override TouchPoint GetTouchPoint(IInputElement relativeTo) {
      return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnCapture( IInputElement element,
                                      CaptureMode captureMode) {
    }
  }
}
