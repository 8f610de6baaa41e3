/*
 * Hosts an mpv-based video player in a WPF user control with a hideable control bar, a seek
 * slider, a volume slider with mute, and a playback-speed popup. The constructor sizes the control
 * from the player parameters, creates the player and wires its events, and loads the slider style.
 * Loaded then creates the auto-hide timer and subscribes to the owner window's state changes.
 * Player events (loaded, position, finished, error, buffering) update the time labels, the seek
 * slider and the start image. Mouse moves show the bar and restart the timer, and each timer tick
 * hides the bar again.
 */
using SELMELIO.Enums;
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Mpv.NET.API;
using Mpv.NET.Player;
using lantevan.sdk.models;
using lantevan.sdk.utility.Paramter;
using SELMELIO.Utilities;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// VideoControl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Volume used as the restore level until MediaLoaded replaces it with the configured
        /// volume.
        /// </summary>
        private static readonly int DEFAULT_VOL = 100;
        private Window mOwnerWin;
        /// <summary>
        /// Set between DragStarted and DragCompleted so that PositionChanged does not overwrite the
        /// slider while the user drags it.
        /// </summary>
        private bool mIsDrag = false;  //是否在拖动进度条
        /// <summary>
        /// Length of the media in seconds. It stays 0 until MediaLoaded reads it, and both slider
        /// conversions scale by it.
        /// </summary>
        private double mMediaDuration = 0.0; //总时间

        /// <summary>
        /// Volume saved when muting so that unmuting can put the same level back on the player and
        /// the volume slider.
        /// </summary>
        private int mMuteVol = DEFAULT_VOL; //静音前的音量

        private PlayerPara mPlayerPara;

        internal SELMELIO.Utilities.EventHandler<PlayerPara> OnOkClick;

        private System.Timers.Timer mControllerTimer;

        /// <summary>
        /// Last cursor position seen by Player_MouseMove, used to ignore MouseMove events raised
        /// without real movement.
        /// </summary>
        private Point? mLastPoint;
        /// <summary>
        /// Guards against attaching the thumb MouseEnter handler again when MediaLoaded fires more
        /// than once.
        /// </summary>
        private bool mIsAddThumbEvent = false;

        private WindowState mWinState;
        /// <summary>
        /// Holds the owner window's state, recorded each time the video area is pressed.
        /// </summary>
        public WindowState WinState
        {
            get { return mWinState; }
            set { mWinState = value; }
        }

        private readonly PlaybackSpeedList mSpeedList = new PlaybackSpeedList();
        public PlaybackSpeedList SpeedList { get { return mSpeedList; } }

        private PlaybackSpeed mSpeed = new PlaybackSpeed(1.0f);
        public PlaybackSpeed Speed
        {
            get { return mSpeed; }
            set
            {
                mSpeed = value;
            }
        }

        private double mRangeStart = 18.05;
        public double RangeStart
        {
            get { return mRangeStart; }
            set { mRangeStart = value; }
        }

        private double mRangeEnd = 235.4;
        public double RangeEnd
        {
            get { return mRangeEnd; }
            set { mRangeEnd = value; }
        }

        private VideoControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The order matters: InitPlayer reads the parameters before InitController subscribes to
        /// player events, and InitStyle runs last to replace the volume slider style.
        /// </summary>
        public VideoControl(PlayerPara playerPara)
        {
            InitializeComponent();

            mPlayerPara = playerPara;
            OnOkClick = null;

            this.Width = playerPara.PlayerWidth;
            this.Height = playerPara.PlayerHeight;

            InitPlayer();
            InitController();

            InitStyle();
        }

        private void MediaPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            // The auto-hide timer exists only from this point on, so the timer start and stop
            // helpers rely on Loaded having run.
            InitControllerTimer();

            //高层级弹窗，获取自定义窗口而不是MainWindow
            mOwnerWin =  Global.Instance.FindLevelWindow(-1);
            if (mOwnerWin != null)
            {
                // Minimizing the owner window collapses the player, and any other state change
                // resizes it.
                mOwnerWin.StateChanged += SDKBaseWindow_StateChanged;
            }
        }

        private void MediaPlayer_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Shuts the player down when the control leaves the visual tree.
            DisposeMedia();
        }

        private void InitController()
        {
            this.media.PreviewMouseDown += Player_PreviewMouseDown;

            this.media.MediaLoaded += Player_MediaLoaded;
            this.media.PositionChanged += Player_PositionChanged;
            this.media.MediaError += Player_MediaError;
            this.media.MediaFinished += Player_MediaFinished;

            this.media.MediaStartedBuffering += Player_MediaStartedBuffering;
            this.media.MediaEndedBuffering += Player_MediaEndedBuffering;

            // Speed is applied from a background task after a 500 ms wait, and it is marshalled
            // back onto the UI dispatcher because the media element must be touched on that
            // thread.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(500); // 延迟500毫秒

                Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    SetPlayerSpeed();
                }));

            });
        }

        private void InitPlayer()
        { 

            ToolSponsor.CreateAelitaPlayer();
            imgStart.Visibility = Visibility.Hidden;

            #region 参数与默认值控制


            // In full-screen mode the control bar and error text start hidden, and the media
            // element is told to report screen errors.
            VideoPlayPara videoPlayPara = mPlayerPara as VideoPlayPara;

            if (videoPlayPara.fullScreen)
            {
                gridControl.Visibility = Visibility.Hidden;
                txtErrTip.Visibility = Visibility.Hidden;
                media.IsNeedScreenErr = true;
            }

            #endregion

        }

        private void InitStyle()
        {
            // Takes the shared SliderStyle from the control library's generic theme and uses it
            // both as a local resource and as the volume slider's style.
            Uri uriPlayPauseArrow = new Uri("pack://application:,,,/SELMELIO.Controls;Component/Themes/Generic.xaml");
            ResourceDictionary resourDicPlayPauseArrow = new ResourceDictionary();
            resourDicPlayPauseArrow.Source = uriPlayPauseArrow;

            Style MySliderStyle = (Style)resourDicPlayPauseArrow["SliderStyle"];
            this.Resources["SliderStyle"] = MySliderStyle; 
            this.sliderVolumeLine.Style = MySliderStyle;
        }

        private void InitControllerTimer()
        {
            mControllerTimer = new System.Timers.Timer();
            mControllerTimer.Elapsed += ControllerTimer_Elapsed;
            // Each tick hides the control bar after three seconds without mouse movement.
            mControllerTimer.Interval = 3000;
        }

        private void StopControllerTimer()
        {
            if (mControllerTimer.Enabled == true)
            {
                mControllerTimer.Stop();
            }
        }

        /// <summary>
        /// When the timer is already running it is stopped and started again, which restarts the
        /// three-second countdown.
        /// </summary>
        private void StartControllerTimer()
        {
            if (mControllerTimer.Enabled == false)
            {
                mControllerTimer.Start();
            }
            else
            {
                mControllerTimer.Stop();
                mControllerTimer.Start();
            }
        }

        private void DisposeMedia()
        {
            media.ShutDown();
            media.Dispose();
        }

        /// <summary>
        /// Public entry point for the host to release the player, the same way Unloaded does.
        /// </summary>
        public void ClosingMethod()
        {
            DisposeMedia();
        }

        private void Player_MouseMove(object sender, MouseEventArgs e)
        {
            Point point = e.GetPosition(this);
            //判断是否鼠标真正移动，而不是在视频画面点击时也触发MouseMove事件
            if (mLastPoint != null && mLastPoint.Value.X == point.X && mLastPoint.Value.Y == point.Y)
            {
                return;
            }
            mLastPoint = new Point(point.X, point.Y);
            ShowController();
        }

        private void ShowController()
        {
            // The timer is restarted only if the bar is already visible. The first move shows the
            // bar, and the timer is started on the next move.
            if (gridControl.Visibility == Visibility.Visible)
            {
                StartControllerTimer();
            }
            gridControl.Visibility = Visibility.Visible;
        }

        private void ControllerTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The Elapsed event of System.Timers.Timer fires on a pool thread, so the work is sent
            // to the dispatcher. The timer auto-resets and stays enabled, so this branch stops it.
            // ShowController then starts it again while the bar is visible, and HideController
            // runs afterwards.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (mControllerTimer.Enabled == true)
                {
                    mControllerTimer.Stop();
                    ShowController();
                }
                HideController();
            }));
        }

        private void HideController()
        {
            // Reads the cursor position in screen coordinates and converts it into this control's
            // space, because the check must also work while the mouse is not over the control.
            PointerInfo pointer = InteropHelper.GetCursorPos();

            Point point = this.PointFromScreen(new Point(pointer.ptScreenPos.X, pointer.ptScreenPos.Y));
            //在进度条上方，控制栏下方不隐藏
            if (point.Y <= this.Height - 64 && point.Y >= this.Height - 80 && point.X >= 0 && point.X <= this.Width)
            {
                return;
            }
            //综合处理
            if (this.IsMouseOver == false || this.IsMouseCaptured == false || this.sliderVolumeLine.IsMouseOver == false)
            {
                gridControl.Visibility = Visibility.Hidden;
            }
         
        }

        private void Player_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Collapsing is queued at Send priority, the highest dispatcher priority, so it
                // runs ahead of pending work.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
               new Action(() =>
               {
                   this.Visibility = Visibility.Collapsed;
               })
               );
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                new Action(() =>
                {
                    this.Visibility = Visibility.Collapsed;
                })
                );

            StringBuilder builder = new StringBuilder("\r\n");
            builder.Append("\r\n=====(VideoControl)播放器点击关闭按钮=====\r\n");
            SelmelioPageLog.Instance().Log(WeldeRo.Info, builder.ToString());
        }

        private void AdjustPlayerSize()
        {//当主窗体调整时，自适应调节视频播放器尺寸
            if (mOwnerWin == null || gridControl.Visibility == Visibility.Hidden)
            {
                return;
            }
            // The target size comes from the owner window, with a separate layout for the
            // Middle765 application type.
            var s = SELMELIO.WinAPI.CalcPara.CalcPopUpWindownPara(mOwnerWin, LantevanUIDataFlow.Instance().AppType == AppType.Middle765);

            //参数不变就不设置大小了，避免触发播放器的频繁resize功能
            if (Math.Abs(s.Width - this.Width) > 0 || Math.Abs(s.Height - this.Height) > 0) 
            {
                this.Width = s.Width;
                this.Height = s.Height;
            }       
        }

        #region 控件事件
        private void SDKBaseWindow_StateChanged(object sender, EventArgs e)
        {
            if (mOwnerWin == null)
            {
                return;
            }
            // Restoring or maximizing the owner window refits the player, and minimizing it
            // collapses the player.
            if (mOwnerWin.WindowState != WindowState.Minimized)
            {
                AdjustPlayerSize();
            }
            else
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                   new Action(() =>
                   {
                       this.Visibility = Visibility.Collapsed;
                   })
                   );
            }
        }

        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            // The handler is attached with handledEventsToo, so it runs even when the thumb has
            // handled MouseEnter. It keeps the control bar visible while the pointer is on the
            // thumb.
            Mouse.SetCursor(Cursors.Arrow);
            StopControllerTimer();
        }

        private void sliderTimeLine_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // The countdown restarts and the drag flag is cleared before seeking, so position
            // updates move the slider again.
            StartControllerTimer();
            mIsDrag = false;

            // The slider value is a percentage of mMediaDuration. A value of 0 seeks to 1 second
            // instead of 0. Otherwise, for a 200 s video at 25, the seek goes to 50 s.
            if (sliderTimeLine.Value <= 0.0)
            {
                media.Position= TimeSpan.FromSeconds(1);
            }
            else
            {
                media.Position = TimeSpan.FromSeconds(mMediaDuration * sliderTimeLine.Value / 100);
            }

            // Finishing a drag always resumes playback, because DragStarted paused it, and the
            // start image is hidden.
            if (media.IsPlaying() == false)
            {
                media.IsPlaying(true);

                if (imgStart.Visibility == Visibility.Visible)
                {
                    imgStart.Visibility = Visibility.Hidden;
                }
            }
        }

        private void sliderTimeLine_DragStarted(object sender, DragStartedEventArgs e)
        {
            StopControllerTimer();
            mIsDrag = true;

            // The play button marker is set to the text that btnPlay_Click treats as "start
            // playing", so one click after the drag resumes playback.
            btnPlay.Tag = "暂停";
            if (media.IsPlaying() == true)
            {
                media.IsPlaying(false);

            }
        }

        private void sliderTimeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Shows the time matching the slider while it moves, for example 25 of 200 s gives
            // 00:00:50.
            TimeSpan ts = TimeSpan.FromSeconds(mMediaDuration * sliderTimeLine.Value / 100);
            tbPassedTime.Text = ts.ToString(@"hh\:mm\:ss");
        }

        private void sliderVolumeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // A value of 0 is not sent to the player. Muting instead sets the player volume to 0
            // directly in btnSound_Click.
            if (sliderVolumeLine.Value > 0)
            {
                this.media.Volume = (int)sliderVolumeLine.Value;
            }
        }

        private void Player_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ShowController();

            // In full-screen mode any press closes the player view after recording the owner
            // window state.
            if (this.media.IsFullScreen)
            {

                if (mOwnerWin != null) { mWinState = mOwnerWin.WindowState; }

                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                    new Action(() =>
                    {
                        this.Visibility = Visibility.Collapsed;
                    })
                    );
            }
            else
            {
                if (mOwnerWin != null) { mWinState = mOwnerWin.WindowState; }


                //判断是否点击在slider上，如果是则不执行播放暂停操作 
                if (media.IsPlaying() == true && e.OriginalSource != sliderTimeLine)
                {
                    media.IsPlaying(false);
                    btnPlay.Tag = "播放";
                    btnPlay.Style = (Style)Application.Current.FindResource("btnPlaySytle");

                    // A nonzero VideoPausePolicy shows the start image and keeps the bar shown on
                    // pause. Policy 0 leaves the image hidden.
                    if (LantevanUIDataFlow.Instance().VideoPausePolicy != 0)
                    {
                        StringBuilder builder = new StringBuilder("\r\n");
                        builder.Append("\r\n=====(VideoControl)点击播放器进入暂停=====\r\n");
                        SelmelioPageLog.Instance().Log(WeldeRo.Info, builder.ToString());
                        imgStart.Visibility = Visibility.Visible;  
                        ShowController();
                    }
                    else
                    {
                        imgStart.Visibility = Visibility.Hidden;
                    }
                    return;
                }
                else if (media.IsPlaying() == false)
                {
                    media.IsPlaying(true);
                    btnPlay.Tag = "暂停";
                    btnPlay.Style = (Style)Application.Current.FindResource("btnPauseSytle");

                    // Policy 2 keeps the control bar visible after resuming, and every other
                    // policy tries to hide it right away.
                    if (LantevanUIDataFlow.Instance().VideoPausePolicy != 2)  
                    {
                        HideController();
                    }
                    if (imgStart.Visibility == Visibility.Visible)
                    {
                        imgStart.Visibility = Visibility.Hidden;
                    }
                }
                else
                {
                    return;
                }
            }
        }

        #endregion

        /// <summary>
        /// Public calls that set the button marker to the value the click handler expects for the
        /// next toggle.
        /// </summary>
        public void StartPlay()
        {
            media.IsPlaying(true);
            btnPlay.Tag = "暂停";
        }

        public void StopPlay()
        {
            media.IsPlaying(false);
            btnPlay.Tag = "播放";
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            // The Tag holds a text marker: "暂停" makes the click start playback and switch to "播放",
            // and "播放" pauses and switches back. Any other value, such as the initial "Init",
            // leaves the click with no effect.
            if (btnPlay.Tag.ToString() == "暂停")
            {
                media.IsPlaying(true);
                btnPlay.Tag = "播放"; //原来是播放，现在变成暂停（UI状态）

                if (imgStart.Visibility == System.Windows.Visibility.Visible)
                {
                    imgStart.Visibility = System.Windows.Visibility.Hidden;
                }
            }
            else if (btnPlay.Tag.ToString() == "播放")
            {
                media.IsPlaying(false);
                btnPlay.Tag = "暂停"; //原来是暂停，现在变成播放（UI状态）
            }
            else
            {
                return;
            }

            ShowController();
        }

        private void btnSound_Click(object sender, RoutedEventArgs e)
        {
            // The Tag "静音" means the click mutes: the current volume is saved in mMuteVol and the
            // volume and slider are set to 0. If the volume is already 0, only the Tag flips.
            if (btnSound.Tag.ToString() == "静音")
            {
                if (this.media.Volume != 0)
                {
                    this.mMuteVol = this.media.Volume;
                    this.media.IsMute = true;
                    this.media.Volume = 0;
                    sliderVolumeLine.Value = 0;
                }
                btnSound.Tag = "取消静音";
            }
            else
            {
                // The saved volume is restored only when the player is at 0, so a volume raised by
                // the slider while muted is kept.
                if (this.media.Volume == 0)
                {
                    this.media.IsMute = false;
                    this.media.Volume = this.mMuteVol;
                    sliderVolumeLine.Value = this.mMuteVol;
                }
                btnSound.Tag = "静音";
            }
        }

        private void lstSpeed_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Hit-tests the click and walks up the visual tree towards the ListBox until a
            // ListBoxItem is found, so clicks on text or borders inside an item still select that
            // item's speed.
            Point point = e.GetPosition((IInputElement)sender);
            HitTestResult result = VisualTreeHelper.HitTest((Visual)sender, point);
            Visual hitTest = (Visual)result.VisualHit;
            while (hitTest != sender)
            {
                if (hitTest is ListBoxItem)
                {
                    Speed = (PlaybackSpeed)((ListBoxItem)hitTest).Content;

                    // The new speed is applied to the player only while the popup is open, and the
                    // popup is closed at the same moment.
                    if (popSpeed.IsOpen == true)
                    {
                        popSpeed.IsOpen = false;
                        btnPlaybackSpeed.Tag = "打开倍数菜单";
                        SetPlayerSpeed();
                    }
                    break;
                }
                hitTest = (Visual)VisualTreeHelper.GetParent(hitTest);
            }
        }

        private void btnPlaybackSpeed_Click(object sender, RoutedEventArgs e)
        {
            // The Tag text tracks whether the speed popup is open, so each click switches between
            // opening and closing it.
            if (btnPlaybackSpeed.Tag.ToString() == "关闭倍数菜单")
            {
                popSpeed.IsOpen = false;
                btnPlaybackSpeed.Tag = "打开倍数菜单";
            }
            else
            {
                popSpeed.IsOpen = true;
                btnPlaybackSpeed.Tag = "关闭倍数菜单";
            }
        }

        private void SetPlayerSpeed()
        {
            // Copies the selected PlaybackSpeed value to the player. This runs once after the 500
            // ms startup wait and again on each list choice.
            this.media.Speed = this.Speed.SpeedValue;
        }


        #region Media 控制事件

        private void Player_MediaEndedBuffering(object sender, EventArgs e)
        {
            // The error tip is hidden both at the start and at the end of buffering, so a
            // recovered stream clears an earlier error message.
            txtErrTip.Visibility = Visibility.Hidden;
        }

        private void Player_MediaStartedBuffering(object sender, EventArgs e)
        {
            txtErrTip.Visibility = Visibility.Hidden;
        }

        private void Player_LogMessage(object sender, MpvLogMessageEventArgs e)
        {
            StringBuilder builder = new StringBuilder("\r\n");
            builder.Append("=====Vlc Player====Log=====");
            // Writes the player log level, the scene data path and the log entry's prefix, level
            // and text into the page log.
            builder.Append(string.Format("Player.LogLevel({0}),场景路径({1})\r\n", media.LogLevel, this.mPlayerPara.Data));
            builder.Append(string.Format("Player.LogMessage({0}:{1}:{2})\r\n", e.LogMessage.Prefix, e.LogMessage.Level, e.LogMessage.Text));
            SelmelioPageLog.Instance().Log(WeldeRo.Info, builder.ToString());
        }

        private void Player_MediaError(object sender, EventArgs e)
        {
            // Shows the error tip and logs the failing data path and title at Error level.
            txtErrTip.Visibility = Visibility.Visible;
            StringBuilder builder = new StringBuilder("\r\n");
            builder.Append("=====Vlc Player====Media=====");
            builder.Append(string.Format("场景路径为【{0}】,标题为【{1}】,发生未知错误。\r\n", this.mPlayerPara.Data, this.mPlayerPara.Title));
            SelmelioPageLog.Instance().Log(WeldeRo.Error, builder.ToString());
        }

        private void Player_MediaFinished(object sender, EventArgs e)
        {
            // On finish the button marker is set back so that the next click starts playback, and
            // the pause style plus the start image are shown.
            btnPlay.Tag = "暂停";
            btnPlay.Style = (Style)Application.Current.FindResource("btnPauseSytle");

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                  new Action(() =>
                  {
                      imgStart.Visibility = Visibility.Visible;
                  })
                  );

            return;
        }

        private void Player_PositionChanged(object sender, MpvPlayerPositionChangedEventArgs e)
        {
            try
            {
                // Position events arrive off the UI thread, so the elapsed-time label is updated
                // through the application dispatcher, and dispatch failures are ignored.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                    new Action(() =>
                    {
                        TimeSpan time = TimeSpan.FromSeconds(e.Position);
                        tbPassedTime.Text = time.ToString(@"hh\:mm\:ss");
                    })
                    );
            }
            catch {/*不需要记录日志 */}

            // Slider updates are skipped while dragging. Otherwise the position becomes a
            // percentage, for example 30 s of 120 s gives 25.
            if (mIsDrag == false)
            {
                try
                {
                    LantevanUIDataFlow.mOriginWindow.Dispatcher.BeginInvoke(DispatcherPriority.Send,
                        new Action(() =>
                        {
                            try
                            {
                                TimeSpan total = TimeSpan.FromSeconds(e.Position);
                                double pro = (total.TotalSeconds / mMediaDuration) * 100;
                                sliderTimeLine.Value = pro;
                                // Playback is paused whenever a position update arrives while the
                                // origin window is minimized.
                                if (LantevanUIDataFlow.mOriginWindow.WindowState == WindowState.Minimized)
                                {
                                    media.IsPlaying(false);
                                }
                            }
                            catch {/*不需要记录日志 */}
                        })
                        );
                }
                catch {/*不需要记录日志 */}
            }
        }

        private void Player_MediaLoaded(object sender, EventArgs e)
        {
            if (mPlayerPara is VideoPlayPara)
            {
                // A nonzero start offset from the parameters seeks there before the duration and
                // configured volume are read. The volume is also stored as the restore level for
                // unmuting.
                double start = (mPlayerPara as VideoPlayPara).Start;
                if (start != 0)
                {
                    media.Position = TimeSpan.FromSeconds(start);
                }
                mMediaDuration = media.Duration.TotalSeconds;
                int vol = (mPlayerPara as VideoPlayPara).Volume;
                this.media.Volume = vol;
                if (sliderVolumeLine != null)
                {
                    sliderVolumeLine.Value = vol;
                }
                mMuteVol = vol;
            }
            TimeSpan sum = media.Duration;
            tbSumTime.Text = sum.ToString(@"hh\:mm\:ss");

            {
                // The slider thumb exists only once the slider template is applied, so the thumb
                // handler is attached here. The flag keeps it to one attachment.
                Track track = this.sliderTimeLine.Template.FindName("PART_Track", this.sliderTimeLine) as Track;
                Thumb thumb = track.Thumb;
                if (!mIsAddThumbEvent)
                {
                    thumb.AddHandler(Thumb.MouseEnterEvent, new MouseEventHandler(thumb_MouseEnter), true);
                    mIsAddThumbEvent = true;
                }
            }

            // The first load turns the "Init" marker into a state that the play button and click
            // handler understand, and sets the play style.
            if (btnPlay.Tag.ToString() == "Init")
            {
                btnPlay.Tag = "播放";
                btnPlay.Style = (Style)Application.Current.FindResource("btnPlaySytle");
            }
        }

        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the name of the calling property when no name is given.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

    }
}
