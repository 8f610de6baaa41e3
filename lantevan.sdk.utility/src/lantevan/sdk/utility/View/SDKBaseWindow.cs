/*
 * A WPF base window that tracks whether it is open, can be dragged by any left click, toggles
 * maximise and minimise, and runs caller-supplied actions at each stage of closing. Incoming SDK
 * messages are marshalled to the UI thread, passed raw to ExcuteSDKMessageMehtod, and then
 * filtered before any upload to LogHelper. IsClosed goes false once the native window exists and
 * true again in OnClosed.
 */
namespace lantevan.sdk.utility.View
{
	using SELMELIO.Logs;
    using SELMELIO.Models.Interface;
    using SELMELIO.Threading;
    using SELMELIO.Utilities;
    using SELMELIO.Windows;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Threading;

    public class SDKBaseWindow : Window
    {
		public bool IsClosed { get; set; } = true;

		public SDKWindowType SDKWindowType { get; set; } = SDKWindowType.None;

		/// <summary>
		/// Runs from OnClosing, before the base class raises Closing.
		/// </summary>
		public Action ExcuteMethodOnClosing { get; set; }

		public Action ExcuteMethodOnClosed { get; set; }

		/// <summary>
		/// 窗口关闭后会自动执行需要方法
		/// </summary>
		public Action<Window> OnClosedCallBack { get; set; }

		/// <summary>
		/// Gets every message, before any of the filtering in HandleSdkMessage.
		/// </summary>
		public Action<SdkMessage> ExcuteSDKMessageMehtod { get; set; }

        /// <summary>
        /// 显示消息
        /// </summary>
        public Action<ToastInfo> ShowSDKMessageMethod { get; set; }

        #region 统一的窗口 ID 和类型管理

		/// <summary>
		/// 窗口的唯一标识符
		/// </summary>
		public string ObjectId { get; set; }

		/// <summary>
		/// 窗口类型
		/// </summary>
		public WindowObjectType ObjectType { get; set; }

        #endregion

        #region 拖拽全局

        /// <summary>
        /// The default is false, so dragging is off until a window turns it on.
        /// </summary>
        public static readonly DependencyProperty IsCanDragMoveProperty =
      DependencyProperty.Register(nameof(IsCanDragMove), typeof(bool), typeof(SDKBaseWindow), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

		public bool IsCanDragMove
		{
			get
			{
				return (bool)GetValue(IsCanDragMoveProperty);
			}

			set
			{
				SetValue(IsCanDragMoveProperty, value);
			}
		}

		/// <summary>
		/// The base handler runs first, so other preview handlers still see the click before
		/// DragMove takes over the mouse.
		/// </summary>
		protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnPreviewMouseLeftButtonDown(e);

			if (this.IsCanDragMove)
			{
				if (e.LeftButton == MouseButtonState.Pressed)
					this.DragMove();
			}
        }

		/// <summary>
		/// The native handle exists at this point, so IsClosed turns false only once the window is
		/// really created.
		/// </summary>
		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			this.IsClosed = false;
        }

        #endregion

        /// <summary>
        /// The maximise button: maximises the window, or restores it when maximised.
        /// </summary>
        protected void MaxBtn_Click(object sender, RoutedEventArgs e)
        {
            // This toggles between two states: Maximized becomes Normal, while Normal or Minimized
            // becomes Maximized.
            WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        /// <summary>
        /// The minimise button.
        /// </summary>
        protected void MinBtn_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// 处理用户按键
        /// 注意: ESC 键会导致 PlaybackWindow 的播放器被销毁，因此禁用此功能
        /// </summary>
        private void UserKeyDownHandler(object sender, KeyEventArgs e)
        {
			if (e.Key == Key.Escape)
			{
				// 🔴 禁用 ESC 键关闭窗口的功能
				// ESC 会导致窗口关闭，从而销毁播放器
			}
        }

        /// <summary>
        /// 处理token失效事件
        /// </summary>
        private void TokenInvalid(object sender, EventArgs e)
        {
			// The message is written under fixed category and source names.
			SELMELIO.Logs.Logger.Error("AutoUpdate", "SDK", "!-0kg7;!=b 2r8pw+5z\x7fc1;.rqs,p9pae:g09up2\x7f+:lo<{4xeaf!op49/|ee1?74ebrc,1a!;?2\".),");
        }

		/// <summary>
		/// Holds the next message to send and is replaced by a fresh instance after each send.
		/// </summary>
		SdkMessage Sdkevent = new SdkMessage();

		private void SendSDKMessage()
        {
			//  发送SDK事件
			if (Sdkevent == null)
			{
				return;
			}

            // Invoke blocks until the UI thread has run the handler, so the reset cannot happen
            // before the message is handled.
            this.Dispatcher.Invoke(new Action(() =>
            {
				HandleSdkMessage(Sdkevent);

				// 事件发送后 还原类型
				Sdkevent = new SdkMessage();
			}));
        }

		/// <summary>
		/// The raw callback always runs first; ShowSDKMessageMethod is not called here, and whether
		/// it is set only decides if the filtering and uploads below run.
		/// </summary>
		private void HandleSdkMessage(SdkMessage message)
		{
			if (this.ExcuteSDKMessageMehtod != null)
			{
				this.ExcuteSDKMessageMehtod(message);
			}

            if (this.ShowSDKMessageMethod != null)
            {
                switch (message.Type)
                {
                    case SdkMessageType.Error:
                        {
                            // UserData must be JSON with a response.code entry; anything else
                            // throws here.
                            var message_json = JObject.Parse(message.UserData);

                            // Busy errors return early and skip the upload.
                            if (message_json["response"]["code"].ToObject<int>() == ErrorCodes.Busy)
                                return;
							// Compared as a long, so codes outside the int range still match.
							if (message_json["response"]["code"].ToObject<long>() == (long)EvtaVelErrorCode.InvokeTooFrequently)
							{
								return;
							}

							// 上传日志
							if (LogHelper.BuriedPointObj.Enabled == "1")
							{
								// Uploads only while the buried-point switch holds the string "1".
								LogHelper.TrackError("<6h27k=i;l !m?wwp7:|g2918(|!*dr", message_json.ToString(), SdkMessageType.Error);
							}
						}

                        break;

                    case SdkMessageType.Warning:
                        {
                            var message_json = JObject.Parse(message.UserData);

                            if (message_json["response"]["code"].ToObject<int>() == ErrorCodes.Busy)
                                return;

							// 上传日志
							if (LogHelper.BuriedPointObj.Enabled == "1")
							{
								LogHelper.TrackError("7>7z5=4j!0lop&s=1q9^`zgn|+fk#`{{3jigxp", message_json.ToString(), SdkMessageType.Warning);
							}
						}

                        break;

                    default:
                        {
                            // State changes on AutoUpdate or Login windows are dropped when
                            // UserData parses, ignoring case, as Opened; for example, "opened"
                            // returns here.
                            if (message.EventType == SdkEvents.StateChanged
                                && (this.SDKWindowType == SDKWindowType.AutoUpdate || this.SDKWindowType == SDKWindowType.Login)
                                && (Enum.TryParse(message.UserData, true, out AutoUpdateState updateState) && updateState == AutoUpdateState.Opened))
                            {
								return;
							}

							// 上传日志
							if (LogHelper.BuriedPointObj.Enabled == "1")
							{
								// The whole message is serialised to JSON for the upload.
								LogHelper.TrackEvents($"{JsonHelper.ToJsonString(message)}", message.Type);
							}
						}

                        break;
                }
			}
        }

		/// <summary>
		/// Runs the close callbacks for the stage: ExcuteMethodOnClosing while closing; once
		/// closed, marks the window closed and runs ExcuteMethodOnClosed and OnClosedCallBack.
		/// </summary>
		private void IsEndCallback(string stage)
		{
			// The stage is matched by nameof, so only the exact string "OnClosing" counts; any
			// other string runs the closed path.
			if (stage == nameof(OnClosing))
			{
				this.ExcuteMethodOnClosing?.Invoke();
				return;
			}
			this.IsClosed = true;
			this.ExcuteMethodOnClosed?.Invoke();
			this.OnClosedCallBack?.Invoke(this);
		}

		protected override void OnClosed(EventArgs e)
		{
			// The callbacks run before base.OnClosed raises Closed, so they see IsClosed already
			// true.
			this.IsEndCallback(nameof(OnClosed));

			base.OnClosed(e);
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			// The closing action runs before the Closing event, but it gets no CancelEventArgs and
			// so cannot cancel the close.
			this.IsEndCallback(nameof(OnClosing));

			base.OnClosing(e);
		}
    }
}
