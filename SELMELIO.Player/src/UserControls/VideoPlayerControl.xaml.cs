/*
 * Hosts an mpv-based player that fills its owner window: the parameterised constructor wires the
 * input handlers and starts playback of the given file, and the Loaded handler sizes the control
 * to the window and creates the auto-hide timer. Player events from mpv update the time labels,
 * slider and buffering or error indicators, and marshal to the UI thread where noted. The control
 * bar stays visible while the mouse moves and hides 5 seconds after the last movement; seeking,
 * volume, mute, speed and window state are driven from it. HideController and DisposeMedia are
 * reached from Unloaded or ClosingMethod, and both need Loaded to have run first so the timer
 * exists.
 */
using Mpv.NET.API;
using Mpv.NET.Player;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.WinAPI;
using LogManager = NLog.LogManager;

namespace SELMELIO.Player.Players.UserControls
{
    /// <summary>
    /// VideoPlayerControl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlayerControl : UserControl
    {
        /// <summary>
        /// Volume restored on unmute when no earlier non-zero volume was saved, and the starting
        /// value of mMuteVol.
        /// </summary>
        private static readonly int DEFAULT_VOL = 100;

        /// <summary>
        /// Set in MediaPlayer_Loaded; the window-state, drag and topmost logic all act on this
        /// window.
        /// </summary>
        private Window mOwnerWin;

        #region 拖动、缩放相关
        /// <summary>
        /// True between DragStarted and DragCompleted of the timeline slider; while set,
        /// sliderTimeLine_ValueChanged derives the value from the mouse instead of the player
        /// position.
        /// </summary>
        private bool mIsDrag = false;
        #endregion

        #region 控制栏相关
        /// <summary>
        /// 媒体长度
        /// </summary>
        private double mMediaDuration;
        /// <summary>
        /// 静音前音量保留
        /// </summary>
        private int mMuteVol = DEFAULT_VOL;

        /// <summary>
        /// 播放类型—模式
        /// </summary> 
        private PlayerPara mPlayerPara;

        /// <summary>
        /// Raised by btnClose_Click with the current PlayerPara and a flag that is false when
        /// WinState is Normal and true otherwise.
        /// </summary>
        public SELMELIO.Utilities.EventHandler<bool> OnOkClick;

        /// <summary>
        /// 控制栏定时器
        /// </summary>
        private Timer mControllerTimer;

        /// <summary>
        /// 坐标点保留
        /// </summary>
        private Point? mLastPoint = null;

        /// <summary>
        /// Keeps thumb_MouseEnter from adding Thumb_DragDelta more than once; as a single flag, it
        /// lets only the first thumb that the mouse enters get the handler.
        /// </summary>
        private bool mIsAddThumbEvent = false;


        /// <summary>
        /// 窗口初始状态
        /// </summary>
        private WindowState mWinState;

        /// <summary>
        /// The target state that MOwnerWin_StateChanged applies to the owner window; close and
        /// Escape also read it to pick the flag passed to OnOkClick.
        /// </summary>
        public WindowState WinState
        {
            get { return mWinState; }
            set { mWinState = value; }
        }

        #endregion

        #region 播放速度相关

        private readonly PlayBackSpeedList mSpeedList;

        public PlayBackSpeedList SpeedList { get { return mSpeedList; } }


        private PlayBackSpeed mSpeed;

        /// <summary>
        /// Setting applies the speed to mpv through SetPlayerSpeed and then raises PropertyChanged
        /// with the name "Speed".
        /// </summary>
        public PlayBackSpeed Speed { get { return mSpeed; } set { mSpeed = value; SetPlayerSpeed(); OnPropertyChanged(); } }

        #endregion

        #region 范围播放相关

        private double mRangeStart;

        public double RangeStart { get { return mRangeStart; } set { mRangeStart = value; } }

        private double mRangeEnd;

        public double RangeEnd { get { return mRangeEnd; } set { mRangeEnd = value; } }

        #endregion

        #region 属性变化

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills propertyName with the name of the calling property, so setters
        /// can call it with no argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            if (null != PropertyChanged)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VideoPlayerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only this constructor hooks the input handlers and loads media; the parameterless one
        /// only builds the XAML tree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VideoPlayerControl(PlayerPara playerPara)
        {
            InitializeComponent();

            mPlayerPara = playerPara;
            InitController();
            InitPlayer();
        }

        #region 初始化
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MediaPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            // The control copies the window's current size once here; later sizing happens only
            // through AdjustPlayerSize.
            mOwnerWin = Window.GetWindow(this);
            Width = mOwnerWin.ActualWidth;
            Height = mOwnerWin.ActualHeight;
            mOwnerWin.StateChanged += MOwnerWin_StateChanged;

            // The timer has to exist before ShowController, which stops and starts it.
            InitControllerTimer();
            ShowController();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MediaPlayer_Unloaded(object sender, RoutedEventArgs e)
        {
            // Hides the bar before releasing mpv; HideController stops the timer so its Elapsed
            // callback will not touch the collapsed panel afterwards.
            HideController();
            DisposeMedia();
        }

        /// <summary>
        /// 初始化 播放器控制 事件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitController()
        {
            this.MouseMove += Player_MouseMove;
            this.KeyDown += Player_KeyDown;
            // PreviewMouseDown tunnels before child handlers, so a press anywhere in the control,
            // buttons included, runs Player_PreviewMouseDown first.
            this.PreviewMouseDown += Player_PreviewMouseDown;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitPlayer()
        {
            // Without parameters no player events are hooked and nothing is loaded.
            if (null != mPlayerPara)
            {
                media.MediaLoaded += Player_MediaLoaded;
                media.MediaPositionChanged += Player_PositionChanged;
                media.MediaFinished += Player_MediaFinished;
                media.MediaError += Player_MediaError;
                media.MediaStartedBuffering += Player_MediaStartedBuffering;
                media.MediaEndedBuffering += Player_MediaEndedBuffering;
                media.LogMessage += Player_LogMessage;
                // Handlers are attached before LoadAndPlay so the first loaded, position and
                // buffering events are not missed.
                media.LoadAndPlay(mPlayerPara.FilePath);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitStyle()
        {

        }
        #endregion

        #region 控制器相关逻辑
        /// <summary>
        /// 初始化 播放器控件 定时器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitControllerTimer()
        {
            // System.Timers.Timer with the default AutoReset, so Elapsed fires every 5000 ms on a
            // thread-pool thread until stopped.
            mControllerTimer = new Timer(5000);
            mControllerTimer.Elapsed += ControllerTimer_Elapsed;
        }

        /// <summary>
        /// 停止 播放器控件 定时器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopControllerTimer()
        {
            mControllerTimer.Stop();
        }

        /// <summary>
        /// 发动 播放器控件 定时器
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StartControllerTimer()
        {
            // Stopping before starting resets the countdown, so every call gives a fresh 5-second
            // window.
            StopControllerTimer();
            mControllerTimer.Start();
        }

        /// <summary>
        /// 释放 媒体资源
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DisposeMedia()
        {
            media.Stop();
            media.Dispose();
        }

        /// <summary>
        /// 关闭 方法调用
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClosingMethod()
        {
            // Same teardown as Unloaded, for callers that close the host window themselves.
            HideController();
            DisposeMedia();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Player_MouseMove(object sender, MouseEventArgs e)
        {
            // Position in this control's coordinates, checked later by ControllerTimer_Elapsed.
            mLastPoint = e.GetPosition(this);
            ShowController();
        }

        /// <summary>
        /// 显示 播放控制面板
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowController()
        {
            // The panel setup and window raising happen only when the bar is hidden; if it is
            // already visible, only the countdown restarts.
            if (gridControl.Visibility == Visibility.Collapsed)
            {
                StopControllerTimer();
                gridControl.Visibility = Visibility.Visible;
                // Checks only the first application window that is not the owner; if that window
                // is not topmost, toggling the owner's Topmost off and on brings the owner to the
                // front and leaves it topmost.
                if (System.Windows.Application.Current.Windows.Count > 1)
                {
                    foreach (Window item in System.Windows.Application.Current.Windows)
                    {
                        if (item != mOwnerWin)
                        {
                            if (item.Topmost == false)
                            {
                                mOwnerWin.Topmost = false;
                                mOwnerWin.Topmost = true;
                            }

                            break;
                        }
                    }
                }
            }
            // Runs on every call, so each mouse move pushes the hide back by another 5 seconds.
            StartControllerTimer();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ControllerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // 需要使用线程调度器
            Dispatcher.Invoke(new Action(() =>
                          {
                              // Runs on the UI thread through Dispatcher.Invoke because Elapsed
                              // fires on a pool thread. Both paths hide the bar; the one for a
                              // point at or beyond Constants.DEFAULT_SIZE on either axis also
                              // clears the saved point.
                              if (null != mLastPoint)
                              {
                                  if (Math.Abs(mLastPoint.Value.X) >= Constants.DEFAULT_SIZE || Math.Abs(mLastPoint.Value.Y) >= Constants.DEFAULT_SIZE)
                                  {
                                      HideController();
                                      mLastPoint = null;
                                      return;
                                  }
                              }
                              HideController();
                          }));
        }

        /// <summary>
        /// 隐藏 播放控制面板
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideController()
        {
            // Stopping here keeps the auto-reset timer from firing again while the bar is hidden;
            // ShowController restarts it.
            mControllerTimer.Stop();
            gridControl.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 事件

        #region 窗口相关
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Player_KeyDown(object sender, KeyEventArgs e)
        {
            // Escape is ignored when WinState is Normal; otherwise it closes the player as the
            // close button does.
            if (e.Key == Key.Escape && WinState != WindowState.Normal)
                btnClose_Click(sender, new RoutedEventArgs());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            bool state = true;
            if (WinState == WindowState.Normal)
                state = false;
            if (null != OnOkClick)
                OnOkClick(mPlayerPara, state);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnMaxWindow_Click(object sender, RoutedEventArgs e)
        {
            // Runs the state-change logic directly; it acts only when the owner window is Normal
            // at that moment.
            MOwnerWin_StateChanged(sender, new EventArgs());
        }

        /// <summary>
        /// 窗口状态改变
        /// </summary>
        private void MOwnerWin_StateChanged(object sender, EventArgs e)
        {
            if (mOwnerWin != null)
            {
                Window win = mOwnerWin;
                // Worked case with WinState Maximized: Normal goes to Maximized, the window gets
                // focus, stays Maximized, becomes topmost, gets focus again and the control is
                // resized to it. For any other starting state the method does nothing.
                if (mOwnerWin.WindowState == WindowState.Normal)
                {
                    mOwnerWin.WindowState = WindowState.Maximized;
                    win.Focus();
                    mOwnerWin.WindowState = WinState;
                    mOwnerWin.Topmost = true;
                    if (mWinState != WindowState.Normal)
                        win.Focus();
                    // Copies the owner's ActualWidth and ActualHeight onto the control.
                    AdjustPlayerSize();
                }
            }
        }

        /// <summary>
        /// 调整窗口大小
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AdjustPlayerSize()
        {
            if (mOwnerWin != null)
            {
                Width = mOwnerWin.ActualWidth;
                Height = mOwnerWin.ActualHeight;
            }
        }


        /// <summary>
        /// 控制窗口位置问题
        /// </summary>
        private void SDKBaseWindow_StateChanged(object sender, EventArgs e)
        {
            Application application = Application.Current;
            if (application.Windows.Count > 0)
            {
                // Setting Topmost true then false lifts a maximized main window to the front
                // without leaving it topmost; the main window gets focus in every state.
                if (application.MainWindow.WindowState == WindowState.Maximized)
                {
                    application.MainWindow.Topmost = true;
                    application.MainWindow.Topmost = false;
                }
                application.MainWindow.Focus();
            }
        }
        /// <summary>
        /// 标题栏区域
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which this handler guarantees; only a
            // Normal window is dragged.
            if (mOwnerWin != null && mOwnerWin.WindowState == WindowState.Normal)
                mOwnerWin.DragMove();
        }
        #endregion

        #region 滑块 及相关逻辑
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            Thumb thumb = sender as Thumb;
            // The handler is attached on first hover rather than at load, and never attached twice
            // because of the flag.
            if (thumb != null && !mIsAddThumbEvent)
            {
                thumb.DragDelta += Thumb_DragDelta;
                mIsAddThumbEvent = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // While the thumb is dragged the passed time follows it.
            tbPassedTime.Text = TimeSpan.FromMilliseconds(sliderTimeLine.Value).ToString(@"hh\:mm\:ss");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sliderTimeLine_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Seeks only in Playing, Paused or Ready; slider values are milliseconds because the
            // slider maximum is set from the duration in Player_MediaLoaded.
            if (media.MediaState == MpvPlayerState.Playing || media.MediaState == MpvPlayerState.Paused || media.MediaState == MpvPlayerState.Ready)
            {
                media.Position = TimeSpan.FromMilliseconds(sliderTimeLine.Value);
            }
            mIsDrag = false;
            // Restarts the 5-second hide countdown that DragStarted stopped.
            ShowController();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sliderTimeLine_DragStarted(object sender, DragStartedEventArgs e)
        {
            mIsDrag = true;
            // Keeps the bar from hiding in the middle of a drag.
            StopControllerTimer();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sliderTimeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // During a drag the value is rebuilt from the mouse X on the slider, e.g. width 400, X
            // 100, duration 60000 gives 0.25 × 60000 = 15000 ms. This also overrides values set by
            // Player_PositionChanged while dragging, and the nested ValueChanged computes the same
            // value, so it stops there.
            Point point = Mouse.GetPosition(sliderTimeLine);
            if (!mIsDrag)
            {
                return;
            }
            double per = point.X / sliderTimeLine.ActualWidth;
            sliderTimeLine.Value = per * mMediaDuration;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void sliderVolumeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates, e.g. 42.7 becomes 42; the icon is chosen from the volume read
            // back from mpv.
            media.Volume = (int)sliderVolumeLine.Value;
            if (media.Volume != 0)
            {
                btnSound.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/SELMELIO.Resources;component/Resources/rec/voice.png")));
            }
            else
            {
                btnSound.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/SELMELIO.Resources;component/Resources/rec/voice1.png")));
            }
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Player_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Every press inside the control resumes playback before any button handler runs.
            StartPlay();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StartPlay()
        {
            media.Resume();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopPlay()
        {
            media.Pause();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // Ready, Paused and Stopped resume and show the pause icon; Playing pauses and shows
            // the play icon; other states do nothing.
            switch (media.MediaState)
            {
                case MpvPlayerState.Ready:
                case MpvPlayerState.Paused:
                case MpvPlayerState.Stopped:
                    media.Resume();
                    btnPlay.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/SELMELIO.Resources;component/Resources/rec/pause.png")));

                    break;
                case MpvPlayerState.Playing:
                    btnPlay.Background = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/SELMELIO.Resources;component/Resources/rec/play.png")));
                    media.Pause();
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnSound_Click(object sender, RoutedEventArgs e)
        {
            // Mute saves the slider value and sets it to 0, and sliderVolumeLine_ValueChanged then
            // applies it; e.g. 35 is saved and restored on the next click. A saved 0 is replaced
            // by DEFAULT_VOL.
            if (sliderVolumeLine.Value != 0)
            {
                mMuteVol = Convert.ToInt32(sliderVolumeLine.Value);
                sliderVolumeLine.Value = 0;
            }
            else
            {
                if (mMuteVol == 0)
                    mMuteVol = DEFAULT_VOL;
                sliderVolumeLine.Value = mMuteVol;
            }
        }

        #region 播放速度
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void lstSpeed_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // With no selected item, 0.10 is used; the Speed setter pushes the value to mpv.
            Speed = (lstSpeed.SelectedItem as PlayBackSpeed) ?? new PlayBackSpeed(0.10, "0.10");
            popSpeed.IsOpen = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void btnPlaybackSpeed_Click(object sender, RoutedEventArgs e)
        {
            popSpeed.IsOpen = true;
            // Preselects the current speed so the open list shows it.
            lstSpeed.SelectedItem = mSpeed;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetPlayerSpeed()
        {
            // In other states the new Speed is kept in the field but not sent to mpv.
            if (media.MediaState == MpvPlayerState.Playing || media.MediaState == MpvPlayerState.Paused || media.MediaState == MpvPlayerState.Ready)
            {
                media.Speed = Speed.Value;
            }
        }
        #endregion

        #region 播放控制

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Player_MediaEndedBuffering(object sender, EventArgs e)
        {
            // Hides the buffering indicator once mpv reports the end of buffering.
            LogManager.GetLogger("FunctionLogs").Info(string.Format("播放器媒体缓冲结束 {0}", sender.ToString()));
            // mpv raises the buffering events on its own thread.
            Dispatcher.Invoke(new Action(() => tbCache.Visibility = Visibility.Hidden));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Player_MediaStartedBuffering(object sender, EventArgs e)
        {
            LogManager.GetLogger("FunctionLogs").Info(string.Format("播放器 媒体缓冲开始 {0}", sender.ToString()));
            Dispatcher.Invoke(new Action(() => tbCache.Visibility = Visibility.Visible));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Player_LogMessage(object sender, MpvLogMessageEventArgs e)
        {
            // mpv Error messages go out at warning level wrapped in an Exception, Debug at debug
            // level, and every other level at info.
            switch (e.LogMessage.Level)
            {
                case MpvLogLevel.Error:
                    LogManager.GetLogger("FunctionLogs").WarnException("播放器异常", new Exception(e.LogMessage.ToString()));
                    break;
                case MpvLogLevel.Debug:
                    LogManager.GetLogger("FunctionLogs").Debug(string.Format("播放器调试 {0}", e.LogMessage.ToString()));
                    break;
                default:
                    LogManager.GetLogger("FunctionLogs").Info(string.Format("播放器消息 {0}", e.LogMessage.ToString()));
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Player_MediaError(object sender, EventArgs e)
        {
            LogManager.GetLogger("FunctionLogs").Error(string.Format("播放器 媒体错误 {0}", sender.ToString()));
            // Only shows the error tip; playback state is not changed here.
            txtErrTip.Visibility = Visibility.Visible;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Player_MediaFinished(object sender, EventArgs e)
        {
            // With KeepOpen.Always the end is handled by pausing, which keeps the media open;
            // otherwise the player is stopped.
            if (media.MediaSource.ProcessKeepOpen == KeepOpen.Always)
            {
                media.Pause();
            }
            else
            {
                media.Stop();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Player_PositionChanged(object sender, MpvPlayerPositionChangedEventArgs e)
        {
            // 需要使用线程调度器
            Dispatcher.Invoke(new Action(() =>
            {
                tbPassedTime.Text = e.NewPosition.ToString(@"hh\:mm\:ss");

                // Within 200 ms of the end, e.g. 59850 > 60000 − 200, the slider is not moved, and
                // the time label reads 00:00:00 unless the player is paused.
                if (e.NewPosition.TotalMilliseconds > mMediaDuration - 200)
                {
                    if (media.MediaState != MpvPlayerState.Paused)
                    {
                        tbPassedTime.Text = "00:00:00";
                    }
                }
                else
                {
                    // The slider follows playback only away from the end.
                    sliderTimeLine.Value = e.NewPosition.TotalMilliseconds;
                }
                // SelectionEnd tracks the position in every case, including near the end.
                sliderTimeLine.SelectionEnd = e.NewPosition.TotalMilliseconds;
            }));
        }


        /// <summary>
        /// 加载媒体文件
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Player_MediaLoaded(object sender, EventArgs e)
        {
            // The duration is treated as milliseconds and bounds the timeline slider, which makes
            // slider values and seek positions milliseconds as well.
            mMediaDuration = (double)media.MediaSource.Duration;
            tbSumTime.Text = TimeSpan.FromMilliseconds(mMediaDuration).ToString(@"hh\:mm\:ss");
            sliderTimeLine.Maximum = mMediaDuration;
        }
        #endregion
        #endregion
    }
}
