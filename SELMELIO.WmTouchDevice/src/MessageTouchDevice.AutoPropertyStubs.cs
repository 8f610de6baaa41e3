/*
 * Declares static setup and member overrides for a WPF TouchDevice subclass. The static
 * constructor prepares reflection lookups for two non-public instance fields of Touch and an empty
 * device table. The registration, message and touch-point methods here return fixed values or do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Reflection;


namespace SELMELIO.WmTouchDevice
{
    public partial class MessageTouchDevice : TouchDevice
    {
        /// <summary>
        /// Get-only and not set in the static constructor, so it keeps DateTime's default value.
        /// </summary>
        public static DateTime LastTouch { get; }

        /// <summary>
        /// Runs once, before the type is first used; GetField returns null when no matching field
        /// exists.
        /// </summary>
        static MessageTouchDevice()
        {
            _actualLeft = typeof(Touch).GetField("_actualLeft", BindingFlags.NonPublic | BindingFlags.Instance);
            _actualTop = typeof(Touch).GetField("_actualTop", BindingFlags.NonPublic | BindingFlags.Instance);
            // Keyed by an int; starts empty.
            _devices = new Dictionary<int, MessageTouchDevice>();
        }

        /// <summary>
        /// Returns true for any handle, without reading it.
        /// </summary>
        public static bool RegisterTouchWindow(IntPtr hWnd)
        {
            return true;
        }

        public static void UnRegisterTouchWindow(IntPtr hWnd)
        {
        }

        public static void WndProc(Window window, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
        }

        public Point Position { get; set; }

        public override TouchPointCollection GetIntermediateTouchPoints(IInputElement relativeTo)
        {
            return null;
        }

        /// <summary>
        /// Returns null for any element, so callers receive no point.
        /// </summary>
        public override TouchPoint GetTouchPoint(IInputElement relativeTo)
        {
            return null;
        }

        protected override void OnCapture(IInputElement element, CaptureMode captureMode)
        {
        }
    }
}
