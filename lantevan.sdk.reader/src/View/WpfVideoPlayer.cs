/*
 * Hosts a VLC-based video window that plays a file address once loaded or, when IsLivePlayer is
 * set, a stream started through RtspPlay. The constructor wires player events and overlay
 * controls, then either reports a missing local file or queues playback for the Loaded event.
 * Player callbacks are marshalled onto the dispatcher to update the play button, time labels and
 * timeline slider. A one-second timer, created on the first Playing event, keeps the slider in
 * step with playback. mIsDrag is shared between the slider handlers and that timer so that
 * dragging suppresses the refresh, and closing stops the player, records the track and tears the
 * timer down.
 */
using SELMELIO.Logs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Declarations;
using Declarations.Events;
using Declarations.Media;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Events;
using lantevan.sdk.utility.Events.Args;
using lantevan.sdk.utility.View;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Screen = System.Windows.Forms.Screen;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    ///     WpfVideoPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class WpfVideoPlayer : SDKBaseWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Only checked for null in ClosingMethod, where a non-null value makes closing write a
        /// track record.
        /// </summary>
        private SELMELIO.SelvaRa.ViewModel.MVPlayerViewModel mMVPlayerVM;

        /// <summary>
        /// Shown title passed to VideoTrackRecord; in live mode Events_PlayerPlaying replaces it
        /// with the media's Title metadata when that differs.
        /// </summary>
        string mTitle;

        /// <summary>
        /// One-second System.Timers.Timer created on the first Playing event; its Elapsed fires on
        /// a pool thread, so mTimer_Elapsed marshals UI work through the dispatcher.
        /// </summary>
        System.Timers.Timer mTimer;

        /// <summary>
        /// Address handed to the player as a Uri, both for the first play and for the replay after
        /// MediaEnded.
        /// </summary>
        private string mFilePath;

        private bool requestClose = false;


        /// <summary>
        /// Read by the timer thread and written by UI slider handlers, hence volatile; while true
        /// the timer stops writing to the timeline slider and slider changes seek the player
        /// instead.
        /// </summary>
        private volatile bool mIsDrag;

        /// <summary>
        ///     播放媒体对象
        /// </summary>
        IMedia mMedia;

        /// <summary>
        ///     集合的长度，单位ms
        ///     -1：未知时长
        /// </summary>
        long mMediaDuration;

        /// <summary>
        /// Expressed in volume-slider units (0 to 100); sliderVolumeLine_ValueChanged doubles it,
        /// so 100 reaches the player as 200.
        /// </summary>
        readonly static int DEFAULT_VOL = 100;


        /// <summary>
        ///     静音前的音量值（百分比）
        /// </summary>
        int mMuteVol;

        /// <summary>
        ///     Logo旋转时间轴
        /// </summary>
        Storyboard mLogoRotation;


        /// <summary>
        ///     是否是内存播放
        /// </summary>
        public bool mPlayFlg { get; set; } = true;

        /// <summary>
        ///     播放结束时的回调
        /// </summary>
        public Action EndOfPlay { get; set; }

        /// <summary>
        ///     判断模式 true 直播推送方式  false 文件方式
        /// </summary>
        public bool IsLivePlayer { get; set; }

        /// <summary>
        /// Raised through OnPropertyChanged, which fires only for IsMute in this class.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        bool mIsMute = false;

        /// <summary>
        ///     是否静音
        /// </summary>
        public bool IsMute
        {
            get { return mIsMute; }
            set
            {
                if (mIsMute != value)
                {
                    mIsMute = value;
                    // The button image is picked from application resources by mute state; a
                    // missing or non-BitmapImage resource gives a null image source rather than an
                    // exception.
                    var tmpBtnSoundImg = Application.Current.Resources[mIsMute ? "Lantevan.Player.Sound.Off" : "Lantevan.Player.Sound.On"] as BitmapImage;
                    // The brush is built inside Invoke on the button's dispatcher, so the setter
                    // can be called from another thread.
                    btnSound.Dispatcher.Invoke(new Action(() => { btnSound.Background = new ImageBrush() { ImageSource = tmpBtnSoundImg, Stretch = Stretch.UniformToFill }; }));
                    // Raised only when the value really changes, so repeated slider moves at the
                    // same mute state notify nothing.
                    OnPropertyChanged();
                }
            }
        }

        double _videoRotate = 0;

        /// <summary>
        ///     视频旋转角度
        /// </summary>
        public double VideoRotate
        {
            get { return _videoRotate; }
            set
            {
                // The angle is truncated to a whole number before storing, e.g. 90.7 is kept as 90
                // and -45.9 as -45.
                _videoRotate = (int)(value);
            }
        }

        /// <summary>
        /// CallerMemberName fills the name with the calling property, so IsMute's setter reports
        /// "IsMute" without passing it.
        /// </summary>
        protected  void OnPropertyChanged([CallerMemberName]string name = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public WpfVideoPlayer()
        {
        }

        private void SendSDKMessage(ToastInfo obj)
        {
            // Runs on the application dispatcher because the shared tooltip from application
            // resources belongs to the UI thread.
            Application.Current.Dispatcher.Invoke(() =>
            {
                System.Windows.Controls.ToolTip tp = Application.Current.Resources["LantevanToolTip"] as System.Windows.Controls.ToolTip;
                var mBtnNext = Application.Current.Resources["Lantevan.BtnText.ZhyYj"] as BitmapImage;

                tp.Content = obj;
                // The tooltip is anchored to gridroot and shifted left by half its width plus 30;
                // for a grid 800 wide the offset is -430, with a drop of 60.
                tp.PlacementTarget = gridroot;

                tp.VerticalOffset = 60;
                tp.HorizontalOffset = -(tp.PlacementTarget as Grid).ActualWidth / 2 - 30;

                tp.IsOpen = true;


                (tp.Content as ToastInfo).ResourceImage = mBtnNext;
            });
        }
        



        /// <summary>
        /// 初始化播放器界面
        /// </summary>
        /// <param name="strFilePath"></param>
        /// <param name="strTitle"></param>
        public WpfVideoPlayer(string strFilePath, string strTitle)
        {
            // Must come before InitVlcPlayer and InitOverlay, which use vlcControl, the sliders
            // and btnPlay created from the XAML.
            InitializeComponent();
            try
            {

                InitVlcPlayer();
                InitOverlay();
                this.mFilePath = strFilePath;
                this.mTitle = strTitle;

                // The video area starts at half the primary monitor, e.g. 1920x1080 gives 960x540.
                sdkVideo.Width = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width / 2;
                sdkVideo.Height = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height / 2;

                // Only a file Uri whose file does not exist is treated as missing; network
                // addresses always go to the Loaded branch. A relative path makes new Uri throw,
                // which lands in the catch below and is only logged.
                if (new Uri(strFilePath).IsFile && !File.Exists(strFilePath))
                {
                    PlayerLogo.Visibility = Visibility.Visible;
                    // 已经关闭播放器
                    if (requestClose)
                        return;

                    SendSDKMessage(new ToastInfo("未找到该视频，请重新选择播放地址。", ToastInfo.cPlayNextVRImage));
                    // The missing-file path stops the player straight away, and StopPlayMedia also
                    // writes the track record.
                    StopPlayMedia();
                }
                else
                {
                    // A file or a proxied address plays once the window is loaded; a live stream
                    // is started by RtspPlay.
                    Loaded += (s, e) => { if (!IsLivePlayer) vlcControl.MediaPlayer.Play(new Uri(mFilePath)); };
                }

                // Called with null arguments so that no DragMove is attempted; only the clamp of
                // the window to the current screen's working area runs.
                gridTitle_MouseLeftButtonDown(null, null);

                AdjustVlcSize();
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error(e);
            }
        }

        /// <summary>
        ///     初始化播放控制界面
        /// </summary>
        private void InitOverlay()
        {
            // player menu
            // menu on close function
            this.Closing += (sender, e) => ClosingMethod();

            // Starts with the 2C play image, the same one Events_PlayerStopped restores;
            // Events_PlayerPlaying switches to 1C.
            this.btnPlay.Background = new ImageBrush() { ImageSource = Application.Current.Resources["Lantevan.BtnPlay.Img.2C"] as BitmapImage };

            // 控制条
            sliderVolumeLine.Maximum = 100;

            // WebView显示完成
            MessageBus.Default.Register<PubEvents.WebalbeOpenedEvent>(this, p =>
                {
                    // 控制视频窗口大小
                    this.Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                    {
                        // Background priority queues the resize after pending layout work;
                        // listeners are told whether the window is currently maximized before the
                        // video is resized.
                        MessageBus.Default.Send(new lantevan.sdk.models.Event.Pub.OnMaximiz(new object(), new OnMaximizEventArgs(this.WindowState==WindowState.Maximized)));

                        AdjustVlcSize();
                    }));
                });
        }

        private void InitVlcPlayer()
        {
            try
            {
                // vlcControl is created by InitializeComponent; every subscription is attached
                // once here and never detached before the control is disposed on close.
                if (vlcControl != null)
                {
                    vlcControl.MediaPlayer.PlayerBuffering += Events_PlayerBuffering;
                    vlcControl.MediaPlayer.PlayerEncounteredError += Events_PlayerEncounteredError;
                    vlcControl.MediaPlayer.PlayerOpening += Events_PlayerOpening;
                    vlcControl.MediaPlayer.PlayerPlaying += Events_PlayerPlaying;
                    vlcControl.MediaPlayer.PlayerStopped += Events_PlayerStopped;
                    vlcControl.MediaPlayer.MediaEnded += Events_MediaEnded;
                    vlcControl.MediaPlayer.TimeChanged += Events_TimeChanged;
                    vlcControl.MediaPlayer.PositionChanged += Events_PlayerPositionChanged;
                    vlcControl.MediaPlayer.StateChanged += Events_StateChanged;
                    ((Implementation.MediaPlayer)vlcControl.MediaPlayer).DurationChanged += Events_DurationChanged;

                    (this.Content as Grid).MouseMove += MPlayerOverlay_MouseMove;
                }
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error(e);
            }
        }

        #region 界面事件处理

        /// <summary>
        ///     鼠标移动到视频界面，显示播放控制面板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MPlayerOverlay_MouseMove(object sender, MouseEventArgs e)
        {
            // In live mode the control and title bars are never shown by mouse movement.
            if (!IsLivePlayer)
            {
                gridControl.Opacity = gridTitle.Opacity = 1;
            }
        }

        /// <summary>
        ///     响应快捷键
        ///     空格：播放/暂停
        ///     esc：退出播放器
        ///     小键盘＋：增加音量
        ///     小键盘－：减小音量
        ///     小键盘←：后退
        ///     小键盘→：快进
        ///     m：开启/关闭静音
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MPlayerOverlay_KeyDown(object sender, KeyEventArgs e)
        {
            // Keys outside this list fall through untouched; the default case is therefore never
            // reached.
            List<Key> functionKey = new List<Key> { Key.Space, Key.Escape, Key.Add, Key.Subtract, Key.Left, Key.Right, Key.M };
            if (functionKey.Contains(e.Key))
            {
                switch (e.Key)
                {
                    case Key.Space:
                        btnPlay_Click(btnPlay, null);
                        break;
                    case Key.Escape:
                        btnClose_Click(this, null);
                        break;
                    case Key.Add:
                        // Volume steps of 10 slider units, i.e. 20 player-volume units after the
                        // doubling in sliderVolumeLine_ValueChanged.
                        sliderVolumeLine.Value += 10;
                        break;
                    case Key.Subtract:
                        sliderVolumeLine.Value -= 10;
                        break;
                    case Key.Left:
                        // Steps are a tenth of the media length in ms, e.g. 600000 ms moves the
                        // slider by 60000; this changes only the slider value, and its
                        // ValueChanged seeks only while mIsDrag is true.
                        sliderTimeLine.Value -= vlcControl.MediaPlayer.Length / 10;
                        break;
                    case Key.Right:
                        sliderTimeLine.Value += vlcControl.MediaPlayer.Length / 10;
                        break;
                    case Key.M:
                        btnSound_Click(btnSound, null);
                        break;
                    default:
                        break;
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // The window closes only after the confirmation from WindowHelper; closing then
            // triggers ClosingMethod through the Closing hook.
            if (WindowHelper.confirmVideoClose())
            {
                this.Close();
            }
        }

        /// <summary>
        ///    鼠标移动到标题栏，鼠标左键按下，将会拖动视频窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 移动
            if (e != null)
            {
                try
                {
                    // Exceptions from DragMove are swallowed, so a call that is not from a pressed
                    // left button does not stop the size clamp below.
                    this.DragMove();
                }
                catch (Exception)
                {
                }
            }

            // 获取光标示的屏幕
            Screen currentScreen = Screen.FromHandle((new System.Windows.Interop.WindowInteropHelper(this).Handle));

            Rectangle workingArea = currentScreen.WorkingArea;

            // Width is capped at the space right of the restore position. For example, with a
            // working area 1920 wide, Left 1000 and width 1200, the window becomes 920 wide;
            // height is capped the same way.
            this.Width = this.RestoreBounds.Width < workingArea.Width - this.RestoreBounds.Left
               ? this.RestoreBounds.Width
               : workingArea.Width - this.RestoreBounds.Left;

            this.Height = this.RestoreBounds.Height < workingArea.Height - this.RestoreBounds.Top
                ? this.RestoreBounds.Height
                : workingArea.Height - this.RestoreBounds.Top;

            this.Left = this.RestoreBounds.Left;
            this.Top = this.RestoreBounds.Top;

            AdjustVlcSize();
        }

        /// <summary>
        ///     最大化按钮处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMaxWindow_Click(object sender, RoutedEventArgs e)
        {
            // The event carries the state before MaxBtn_Click runs, so listeners receive the old
            // maximized flag.
            MessageBus.Default.Send(new lantevan.sdk.models.Event.Pub.OnMaximiz(new object(), new OnMaximizEventArgs(this.WindowState == WindowState.Maximized)));

            MaxBtn_Click(sender, e);

            AdjustVlcSize();

        }

        /// <summary>
        ///     最小化按钮处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMinWindow_Click(object sender, RoutedEventArgs e)
        {
            // Always reports true to listeners, whatever the current state.
            MessageBus.Default.Send(new lantevan.sdk.models.Event.Pub.OnMaximiz(new object(), new OnMaximizEventArgs(true)));

            MinBtn_Click(sender, e);

            // 当屏幕为双屏时，最大化保持不变
            Screen currentScreen = Screen.FromHandle((new System.Windows.Interop.WindowInteropHelper(this).Handle));
            // If the restore bounds already fill the screen or its working area, only the border
            // style changes and the window is left in its current state.
            if ((currentScreen.Bounds.Width == this.RestoreBounds.Width && currentScreen.Bounds.Height == this.RestoreBounds.Height)
                || (currentScreen.WorkingArea.Width == this.RestoreBounds.Width && currentScreen.WorkingArea.Height == this.RestoreBounds.Height))
            {
                WindowStyle = WindowStyle.SingleBorderWindow;
                return;
            }

            this.WindowState = WindowState.Normal;
            AdjustVlcSize();
        }

        /// <summary>
        ///     设置视频面体
        /// </summary>
        private void AdjustVlcSize()
        {
            // 获取光标示的屏幕
            Screen currentScreen = Screen.FromHandle((new System.Windows.Interop.WindowInteropHelper(this).Handle));

            // The working area of the screen holding the window is used, so the clamp follows the
            // window across monitors.
            Rectangle workingArea = currentScreen.WorkingArea;

            // shrinking
            if (WindowState != WindowState.Maximized)
            {
                // Same clamp as in gridTitle_MouseLeftButtonDown, applied only when not maximized
                // so a maximized window keeps the screen size.
                this.Width = this.RestoreBounds.Width < workingArea.Width - this.RestoreBounds.Left
                    ? this.RestoreBounds.Width
                    : workingArea.Width - this.RestoreBounds.Left;

                this.Height = this.RestoreBounds.Height < workingArea.Height - this.RestoreBounds.Top
                    ? this.RestoreBounds.Height
                    : workingArea.Height - this.RestoreBounds.Top;

                this.Left = this.RestoreBounds.Left;
                this.Top = this.RestoreBounds.Top;
            }
        }
        #endregion 界面事件处理

        /// <summary>
        ///     滚动条事件
        ///     鼠标左键点击滚动条
        ///     使用键盘左右方向键滑动滚动条
        ///     鼠标左键单击滚动条两端
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sliderTimeLine_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // Go on
            mIsDrag = false;
        }

        private void sliderTimeLine_DragStarted(object sender, DragStartedEventArgs e)
        {
            // pause
            mIsDrag = true;
        }

        private void sliderTimeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Seeking happens only during a drag and when the control exists; position is a 0 to 1
            // fraction, e.g. 30000 on a slider of Maximum 120000 gives 0.25.
            if (mIsDrag && (e.NewValue > -1) && (vlcControl != null))
            {
                vlcControl.MediaPlayer.Position = (float)(e.NewValue / sliderTimeLine.Maximum);
            }
        }

        private void sliderVolumeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (this.vlcControl != null)
            {
                // The slider value is truncated and doubled, e.g. 55.7 becomes 55 and is sent as
                // volume 110.
                vlcControl.MediaPlayer.Volume = ((int)e.NewValue * 2);
            }

            // Mute state follows the slider: exactly 0 mutes and anything else unmutes, which
            // keeps the icon in step with keyboard and button changes.
            if (e.NewValue == 0)
            {
                IsMute = true;
            }
            else
            {
                IsMute = false;
            }
        }

        /// <summary>
        ///     媒体暂停/播放状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // Both the playing and pausable branches call Pause; only when neither holds does Play
            // restart the current media.
            if (this.vlcControl.IsPlaying)
            {
                vlcControl.MediaPlayer.Pause();
            }
            else if (vlcControl.IsPauseable)
            {
                vlcControl.MediaPlayer.Pause();
            }
            else
            {
                vlcControl.MediaPlayer.Play();
            }
        }

        /// <summary>
        ///     音量静音/关闭切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSound_Click(object sender, RoutedEventArgs e)
        {
            // When the volume is adjusted to zero, click Mute and return the volume to mMuteVol
            if (this.sliderVolumeLine.Value == 0)
            {
                // Restores the volume saved before muting; if none was saved (0), DEFAULT_VOL is
                // used, e.g. first unmute after dragging to 0 sets 100.
                sliderVolumeLine.Value = mMuteVol == 0 ? DEFAULT_VOL : mMuteVol;
            }
            else
            {
                // record the media vol，and then set the vol to zero
                mMuteVol = (int)sliderVolumeLine.Value;
                // Setting the slider to 0 goes through sliderVolumeLine_ValueChanged, which zeroes
                // the player volume and sets IsMute.
                sliderVolumeLine.Value = 0;
            }
        }


        /// <summary>
        ///     定时刷新滚动条及播放进度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (!mIsDrag)
            {
                // The slider is in milliseconds because Events_PlayerPlaying and
                // Events_DurationChanged set its Maximum to the duration in ms.
                sliderTimeLine.Dispatcher.Invoke(new Action(() => { this.sliderTimeLine.Value = vlcControl.MediaPlayer.Time; }));

                // 剩余时间不足1秒时停止
                if (mMediaDuration > 0 && mMediaDuration - vlcControl.MediaPlayer.Time < 1000)
                {
                    Dispatcher.Invoke(() =>
                        {
                            mMedia?.Stop();
                            tbPassedTime.Text = "00:00";
                            sliderTimeLine.Value = 0;
                        });
                }
            }
        }

        public void StopPlayMedia()
        {
            try
            {
                if (vlcControl != null)
                {
                    // Stop and dispose run on the application dispatcher, so StopPlayMedia may be
                    // called from any thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.vlcControl.MediaPlayer.Stop();
                        vlcControl.Dispose();
                    });
                }
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error(e);
            }
            finally
            {
                // The track record is written whether or not stopping succeeded.
                VideoTrackUtil.VideoTrackRecord(mMediaDuration, mTitle, mFilePath);
            }
        }


        /// <summary>
        ///     窗口关闭方法，资源释放
        /// </summary>
        private void ClosingMethod()
        {
            try
            {
                if (mLogoRotation != null)
                {
                    mLogoRotation.Pause();
                    mLogoRotation.Stop();
                }

                // vlcControl is nulled after disposal so later handlers that test it for null skip
                // it.
                if (vlcControl != null)
                {
                    vlcControl.Stop();

                    vlcControl.Dispose();
                    vlcControl = null;
                }

                if (mMVPlayerVM != null)
                {
                    VideoTrackUtil.VideoTrackRecord(mMediaDuration, mTitle, mFilePath);
                }

                // Timer teardown runs on the dispatcher; the Elapsed handler is removed before
                // Stop and Dispose.
                if (mTimer != null)
                    Dispatcher.Invoke(() =>
                    {
                        mTimer.Elapsed -= mTimer_Elapsed;
                        mTimer.Stop();
                        mTimer.Dispose();
                        mTimer = null;
                    });
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error(e);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Records the track at load time with whatever duration is known then.
            VideoTrackUtil.VideoTrackRecord(mMediaDuration, mTitle, mFilePath);
        }

        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Window_StateChanged(object sender, EventArgs e)
        {
            // The size is clamped before the state check, so it runs for every state change.
            AdjustVlcSize();

            if (WindowState == WindowState.Minimized)
            {
                // A minimized window is put straight back to Normal and playback is paused if it
                // was running.
                WindowState = WindowState.Normal;
                if (vlcControl.IsPlaying)
                {
                    vlcControl.MediaPlayer.Pause();
                }
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            AdjustVlcSize();
        }

        #region 播放器事件（MediaPlayer）

        /// <summary>
        ///     媒体缓冲
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Events_PlayerBuffering(object sender, MediaPlayerBuffering e)
        {
            Dispatcher.Invoke(() =>
            {
                // e.Cache is shown as-is followed by a percent sign.
                tbCache.Text = "已缓冲" + e.Cache + "%";
            });
        }

        /// <summary>
        ///     媒体遇到错误
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Events_PlayerEncounteredError(object sender, System.EventArgs e)
        {
            Dispatcher.Invoke(() =>
            {
                // Error state resets both time labels; the slider and timer are left as they are.
                tbSumTime.Text = "00:00";
                tbPassedTime.Text = "00:00";
            });
        }

        /// <summary>
        ///     媒体打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Events_PlayerOpening(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        ///     媒体正在播放····
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void Events_PlayerPlaying(object sender, System.EventArgs eventArgs)
        {
            Dispatcher.Invoke(() =>
            {
                this.btnPlay.Background = new ImageBrush() { ImageSource = Application.Current.Resources["Lantevan.BtnPlay.Img.1C"] as BitmapImage };

                btnPlay.IsEnabled = true;
                // 当模式为文件方式时
                if (!IsLivePlayer)
                {
                    // File mode takes the length in ms as both the stored duration and the slider
                    // range; live mode leaves them to Events_DurationChanged.
                    mMediaDuration = vlcControl.MediaPlayer.Length;
                    sliderTimeLine.Maximum = mMediaDuration;
                }

                // The timer doubles as a first-play flag: the opening event, the default volume
                // and the timer start happen only on the first Playing event, not after a resume
                // from pause.
                if (mTimer == null)
                {
                    MessageBus.Default.Send(new PubEvents.VideoOpenningEvent(this, new VideoOpenningEventArgs(mFilePath, true)));
                    if (!IsLivePlayer)
                    {
                        this.sliderVolumeLine.Dispatcher.Invoke(new Action(() => { sliderVolumeLine.Value = DEFAULT_VOL; }));
                    }

                    // 启动定时器，刷新进度条
                    mTimer = new System.Timers.Timer(1000);
                    mTimer.Elapsed += mTimer_Elapsed;
                    mTimer.Start();
                }

                if (IsLivePlayer && mMedia != null)
                {
                    // In live mode the window title follows the stream's Title metadata whenever
                    // it changes.
                    var titleAssem = mMedia.Meta(MetaDataType.Title);
                    if (mTitle != titleAssem)
                    {
                        mTitle = titleAssem;

                        lblTitle.Text = mTitle;
                        Title = mTitle;
                    }
                }
            });
        }

        /// <summary>
        ///     媒体播放停止事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Events_PlayerStopped(object sender, System.EventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.btnPlay.Background = new ImageBrush() { ImageSource = Application.Current.Resources["Lantevan.BtnPlay.Img.2C"] as BitmapImage };

                // Sent on every stop, including the one raised from Events_MediaEnded.
                MessageBus.Default.Send(new PubEvents.VideoClosedEvent(this, new VideoClosedEventArgs(mFilePath, true)));
            });
        }

        /// <summary>
        ///     媒体播放结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Events_MediaEnded(object sender, System.EventArgs e)
        {
            try
            {
                // Runs the stop handling first, so the play image and VideoClosedEvent are updated
                // before any replay.
                Events_PlayerStopped(sender, e);
                mIsDrag = false;
                if (!IsLivePlayer)
                {
                    // File playback loops: position is reset and the same address replayed on a
                    // worker task. Live streams are left stopped.
                    Task.Factory.StartNew(() =>
                    {
                        vlcControl.MediaPlayer.Position = 0;
                        vlcControl.MediaPlayer.Play(new Uri(mFilePath));
                    });
                }
            }
            catch (Exception v)
            {
                Console.WriteLine(v);
            }
        }

        /// <summary>
        ///     媒体播放时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Events_TimeChanged(object sender, MediaPlayerTimeChanged e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                // One second is added before formatting, with parts unpadded, e.g. 65000 ms
                // becomes 66000 and is shown as "0:1:6".
                TimeSpan time = TimeSpan.FromMilliseconds(e.Time + 1000d);
                tbPassedTime.Text = (int)time.TotalHours + ":" + time.Minutes + ":" + time.Seconds;
            });
        }

        public void RtspPlay()
        {
            // Entry point for live mode, since the Loaded handler plays only when IsLivePlayer is
            // false.
            vlcControl.MediaPlayer.Play(new Uri(mFilePath));
        }

        /// <summary>
        ///     媒体播放进度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Events_PlayerPositionChanged(object sender, MediaPlayerPositionChanged e)
        {
        }

        /// <summary>
        ///     媒体播放状态改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Events_StateChanged(object sender, MediaStateChange e)
        {
        }

        /// <summary>
        ///     媒体集合时长变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Events_DurationChanged(object sender, MediaDurationChange e)
        {
            // -1 marks an unknown duration, as for mMediaDuration.
            if (e.NewDuration != -1)
            {
                Dispatcher.Invoke(() =>
                {
                    mMediaDuration = e.NewDuration;
                    // 计算时间
                    TimeSpan time = TimeSpan.FromMilliseconds(e.NewDuration + 1000d);
                    tbSumTime.Text = (int)time.TotalHours + ":" + time.Minutes + ":" + time.Seconds;
                    // 设置进度条
                    sliderTimeLine.Maximum = e.NewDuration;
                });
            }
            else
            {
                Dispatcher.Invoke(() =>
                {
                    // The time shaft is not drawn
                    sliderTimeLine.Maximum = 0;

                    tbSumTime.Text = "00:00:00";

                    // Set the progress bar
                    tbPassedTime.Text = "00:00:00";
                });
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Jumps to 180 seconds as a fraction of the duration in whole seconds, e.g. 600000 ms
            // gives 180/600 = 0.3.
            Dispatcher.Invoke(() => { vlcControl.MediaPlayer.Position = 180f / (int)(this.mMediaDuration / 1000); });
        }

        #endregion 播放器事件

        private void maxText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Passes a null sender, so MaxBtn_Click receives null.
            btnMaxWindow_Click(null, e);
        }
    }
}
