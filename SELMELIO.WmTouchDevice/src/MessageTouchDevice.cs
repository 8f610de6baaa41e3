using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Reflection;
using System.Runtime.InteropServices;
using SELMELIO.WmTouchDevice.Native;

namespace SELMELIO.WmTouchDevice
{
	/// <summary>
	/// Represents a point of contact on a touch device.
	/// </summary>
	public partial class MessageTouchDevice : TouchDevice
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

		/// <summary>
		/// The window whose WM_TOUCH messages feed this device, and the action of its last report.
		/// </summary>
		private Window _window;
		private TouchAction _lastAction;
		private Size _contactSize;

		private MessageTouchDevice(int deviceId) : base(deviceId)
		{
		}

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
			// WM_TOUCH coalesces moves, so there are no points between two reports.
			return new TouchPointCollection();
		}

		/// <summary>
		/// Position is in screen units; the window's left and top turn it into a window point, which
		/// is then translated to relativeTo (the window itself when relativeTo is null).
		/// </summary>
		public override TouchPoint GetTouchPoint(IInputElement relativeTo)
		{
			double left = _actualLeft != null ? (double)_actualLeft.GetValue(_window) : _window.Left;
			double top = _actualTop != null ? (double)_actualTop.GetValue(_window) : _window.Top;
			Point point = new Point(Position.X - left, Position.Y - top);
			if (relativeTo is UIElement element && element != _window && element.IsDescendantOf(_window))
			{
				point = _window.TranslatePoint(point, element);
			}
			return new TouchPoint(this, point, new Rect(point, _contactSize), _lastAction);
		}

		protected override void OnCapture(IInputElement element, CaptureMode captureMode)
		{

		}

        public static bool RegisterTouchWindow(IntPtr hWnd)
        {
            return NativeMethods.RegisterTouchWindow(hWnd, 0);
        }

        public static void UnRegisterTouchWindow(IntPtr hWnd)
        {
            NativeMethods.UnregisterTouchWindow(hWnd);
        }

        /// <summary>
        /// Reads the TOUCHINPUT records of a WM_TOUCH message and reports each contact as a down, move
        /// or up of its own device; other messages are left alone.
        /// </summary>
        public static void WndProc(Window window, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			if (msg != NativeMethods.WM_TOUCH)
			{
				return;
			}
			PresentationSource source = PresentationSource.FromVisual(window);
			int count = wParam.ToInt32() & 0xFFFF;
			TOUCHINPUT[] inputs = new TOUCHINPUT[count];
			if (source == null || !NativeMethods.GetTouchInputInfo(lParam, count, inputs, Marshal.SizeOf(typeof(TOUCHINPUT))))
			{
				return;
			}
			LastTouch = DateTime.Now;
			// Device pixels (in hundredths) to screen units of WPF.
			var fromDevice = source.CompositionTarget.TransformFromDevice;
			foreach (TOUCHINPUT input in inputs)
			{
				Point position = fromDevice.Transform(new Point(input.x / 100.0, input.y / 100.0));
				Size contact = (Size)fromDevice.Transform(new Vector(input.cxContact / 100.0, input.cyContact / 100.0));
				_devices.TryGetValue(input.dwID, out MessageTouchDevice device);
				if ((input.dwFlags & TOUCHEVENTF.TOUCHEVENTF_DOWN) != 0)
				{
					if (device == null)
					{
						device = new MessageTouchDevice(input.dwID);
						_devices.Add(input.dwID, device);
					}
					device._window = window;
					device.Position = position;
					device._contactSize = contact;
					device._lastAction = TouchAction.Down;
					if (!device.IsActive)
					{
						device.SetActiveSource(source);
						device.Activate();
					}
					device.ReportDown();
				}
				else if (device != null && (input.dwFlags & TOUCHEVENTF.TOUCHEVENTF_MOVE) != 0)
				{
					device.Position = position;
					device._contactSize = contact;
					device._lastAction = TouchAction.Move;
					device.ReportMove();
				}
				else if (device != null && (input.dwFlags & TOUCHEVENTF.TOUCHEVENTF_UP) != 0)
				{
					device.Position = position;
					device._lastAction = TouchAction.Up;
					device.ReportUp();
					device.Deactivate();
					_devices.Remove(input.dwID);
				}
			}
			NativeMethods.CloseTouchInputHandle(lParam);
			handled = true;
		}
	}
}
