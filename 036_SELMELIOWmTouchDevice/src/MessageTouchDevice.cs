using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Reflection;
using SELMELIO.WmTouchDevice.Native;

namespace SELMELIO.WmTouchDevice
{
	/// <summary>
	/// Represents a point of contact on a touch device.
	/// </summary>
	public class MessageTouchDevice : TouchDevice
	{
		public Point Position { get; set; }
		/// <summary>
		/// Settable only inside this class, so outside code can read the time of the last touch but
		/// not change it.
		/// </summary>
		public static DateTime LastTouch { get; private set; }

		private static FieldInfo _actualLeft;
		private static FieldInfo _actualTop;

		/// <summary>
		/// Holds one device per int key; a second add with the same key throws, so look the key up
		/// before adding.
		/// </summary>
		private static Dictionary<int, MessageTouchDevice> _devices;

		static MessageTouchDevice()
		{
			InitializeDevices();
			_devices = new Dictionary<int, MessageTouchDevice>();
			// GetField returns null when Window has no such non-public instance field, so code
			// using these two fields must allow for null.
			_actualLeft = typeof(Window).GetField("_actualLeft", BindingFlags.NonPublic | BindingFlags.Instance);
			_actualTop = typeof(Window).GetField("_actualTop", BindingFlags.NonPublic | BindingFlags.Instance);
		}

		internal static void InitializeDevices()
		{
		}

		public override TouchPointCollection GetIntermediateTouchPoints(IInputElement relativeTo)
		{
			return null;
		}

		public override TouchPoint GetTouchPoint(IInputElement relativeTo)
		{
			return null;
		}

		protected override void OnCapture(IInputElement element, CaptureMode captureMode)
		{

		}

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
	}
}
