/*
 * Plays one media file through mpv inside a WPF window and, in edit mode, lets the user mark a
 * start and end range in milliseconds and hand it back. The constructor shows or hides controls by
 * mode, wires the sliders, then creates the player and loads the file. When the media loads, the
 * range is clamped from PlayerPara, the player seeks to the start, playback optionally begins, and
 * position tracking is only then subscribed. Position updates move the timeline, drive page turns
 * from the seconds-to-page map, and treat reaching RangeEnd as finishing. Range setters pause
 * playback unless mSupressNotification is raised, and the OK button writes the floored range back
 * into PlayerPara before closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Mpv.NET.API;
using Mpv.NET.Player;
using lantevan.sdk.utility.View;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using System.Windows.Media.Animation;
using Forms = System.Windows.Forms;

namespace lantevan.sdk.reader.View
{
    public partial class EditableAudioPlayer : SDKBaseWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Starting volume for the slider and the player, and the first value restored on unmute if
        /// the user never changed the volume before muting.
        /// </summary>
        private static readonly int DEFAULT_VOL = 100;
        private MpvPlayer mPlayer = null;
        /// <summary>
        /// True between thumb DragStarted and DragCompleted. While it is set, slider changes seek
        /// the player and position updates leave the slider alone, so the two do not fight over the
        /// value.
        /// </summary>
        private bool mIsDrag = false;
        /// <summary>
        /// Media length in milliseconds, read when loading finishes. It is the same scale as the
        /// sliders and the range.
        /// </summary>
        private double mMediaDuration = 0;
        /// <summary>
        /// Records that the thumb's MouseEnter handler was attached, so it is added only once even
        /// though ValueChanged fires repeatedly.
        /// </summary>
        private bool mIsAddThumbEvent = false;
        private PlayerPara mPlayerPara = null;
        /// <summary>
        /// Volume to restore when unmuting. It is saved by btnSound_Click just before muting.
        /// </summary>
        private int mMuteVol = DEFAULT_VOL;
        /// <summary>
        /// While true, the range setters still raise PropertyChanged but skip StopPlay. Code that
        /// changes the range itself sets this in a try/finally.
        /// </summary>
        private bool mSupressNotification;
        /// <summary>
        /// Maps whole seconds of playback to a page index. The constructor replaces it with the
        /// caller's map when one is given.
        /// </summary>
        private SortedDictionary<int, int> mdicTurnPageIndex = new SortedDictionary<int, int>();
        /// <summary>
        /// Called with the page index when playback reaches a second listed in mdicTurnPageIndex.
        /// </summary>
        public TurnPage TurnPageCallBack { get; set; }
        /// <summary>
        /// Raised with the updated PlayerPara when the user confirms the range.
        /// </summary>
        internal SELMELIO.Utilities.EventHandler<PlayerPara> OnOkClick = null;
        #region RangeStart
        /// <summary>
        /// Range start in milliseconds, on the same scale as the player position.
        /// </summary>
        private double mRangeStart = 0;
        public double RangeStart
        {
            get { return mRangeStart; }
            set
            {
                // The value is stored without checking it against RangeEnd or RangeMax, so callers
                // must keep start before end themselves.
                mRangeStart = value;
                OnPropertyChanged("RangeStart");
                if (mSupressNotification)
                    return;

                // Any range change not marked as programmatic pauses playback.
                StopPlay( );
            }
        }
        #endregion
        #region RangeEnd
        /// <summary>
        /// Range end in milliseconds. It holds 100 until load sets it from EndTime or the duration.
        /// </summary>
        private double mRangeEnd = 100;
        public double RangeEnd
        {
            get { return mRangeEnd; }
            set
            {
                mRangeEnd = value;
                OnPropertyChanged("RangeEnd");
                if (mSupressNotification)
                    return;

                StopPlay( );
            }
        }
        #endregion
        #region RangeMax
        /// <summary>
        /// Upper limit for the range. It becomes the media duration in Player_MediaLoaded.
        /// </summary>
        private double mRangeMax = 100;
        public double RangeMax
        {
            get { return mRangeMax; }
            set
            {
                mRangeMax = value;
                OnPropertyChanged("RangeMax");
            }
        }
        #endregion
        #region 初始化
        /// <summary>
        /// DataContext is set before InitializeComponent so XAML bindings to the range properties
        /// resolve against this window. InitPlayer runs last because loading raises player events
        /// that use the controls and mPlayerPara.
        /// </summary>
        public EditableAudioPlayer(PlayerPara playerPara, SortedDictionary<int, int> dicTurnPageIndex)
        {
            this.DataContext = this;
            InitializeComponent( );

            // Hands ClosingMethod to the base window's closing hook, which ties player disposal to
            // the window closing.
            ExcuteMethodOnClosing = ClosingMethod;
            // A null argument becomes a default PlayerPara, so later code reads mPlayerPara
            // without null checks.
            mPlayerPara = playerPara ?? new PlayerPara( );
            if (dicTurnPageIndex != null)
                mdicTurnPageIndex = dicTurnPageIndex;

            InitStyle( );
            InitController( );//初始化控制栏
            InitPlayer( );//初始化播放器
        }

        //初始化控制栏
        private void InitController()
        {
            // The value is set before ValueChanged is subscribed, because mPlayer is still null
            // here and the handler writes to it.
            sliderVolumeLine.Value = DEFAULT_VOL;

            sliderVolumeLine.ValueChanged += sliderVolumeLine_ValueChanged;
            sliderTimeLine.ValueChanged += sliderTimeLine_ValueChanged;
            // AddHandler catches the thumb's routed drag events as they bubble up through the
            // slider.
            sliderTimeLine.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(sliderTimeLine_DragStarted));
            sliderTimeLine.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(sliderTimeLine_DragCompleted));
        }
        //初始化播放器
        private void InitPlayer()
        {
            // mpv renders into the native window of PlayerHost.
            mPlayer = new MpvPlayer(PlayerHost.Handle);
            // Keeping the file open at end of playback leaves the media loaded, so
            // Player_MediaFinished can seek back to RangeStart.
            mPlayer.KeepOpen = KeepOpen.Yes;
            mPlayer.Volume = DEFAULT_VOL;

            mPlayer.MediaLoaded += Player_MediaLoaded; // Useful for getting video length.
            mPlayer.MediaFinished += Player_MediaFinished;
            mPlayer.MediaStartedBuffering += Player_MediaStartedBuffering;
            mPlayer.MediaEndedBuffering += Player_MediaEndedBuffering;

            // mpv log output is suppressed at the source. Any LogMessage events that still arrive
            // go to Player_LogMessage.
            mPlayer.LogLevel = MpvLogLevel.None;
            mPlayer.MediaError += Player_MediaError;
            mPlayer.API.LogMessage += Player_LogMessage;
            // Loading completes asynchronously. Player_MediaLoaded then sets the duration, the
            // range and the start position.
            mPlayer.Load(mPlayerPara.FilePath, false);
        }
        //初始化样式
        private void InitStyle()
        {
            // Normal shows the close button and the timeline. Slider hides the close button. Edit
            // also shows the range slider and the cut panel. Any other mode leaves the XAML
            // defaults.
            switch (mPlayerPara.PlayerMode)
            {
                case PlayerMode.Normal:
                    btnClose.Visibility = Visibility.Visible;
                    sliderTimeLine.Visibility = Visibility.Visible;
                    rngSlider.Visibility = Visibility.Collapsed;
                    pnlMediaCut.Visibility = Visibility.Collapsed;
                    break;
                case PlayerMode.Slider:
                    btnClose.Visibility = Visibility.Collapsed;
                    sliderTimeLine.Visibility = Visibility.Visible;
                    rngSlider.Visibility = Visibility.Collapsed;
                    pnlMediaCut.Visibility = Visibility.Collapsed;
                    break;
                case PlayerMode.Edit:
                    btnClose.Visibility = Visibility.Visible;
                    sliderTimeLine.Visibility = Visibility.Visible;
                    rngSlider.Visibility = Visibility.Visible;
                    pnlMediaCut.Visibility = Visibility.Visible;
                    break;
                default: break;
            }
        }
        #endregion
        #region 关闭播放器方法
        private void ClosingMethod()
        {
            DisposeMedia( );
        }

        /// <summary>
        /// Stops following the position and releases the player; reached on close.
        /// </summary>
        private void DisposeMedia()
        {
            // mPlayer stays null if construction failed before InitPlayer, so closing must not
            // touch it.
            if (mPlayer == null)
            {
                return;
            }
            // Position tracking is detached first so Stop does not push updates into a window that
            // is closing.
            mPlayer.PositionChanged -= this.Player_PositionChanged;
            mPlayer.Stop();
            mPlayer.Dispose();
        }
        #endregion
        #region 关闭播放器命令
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close( );
        }
        #endregion
        #region 拖动悬浮播放器
        /// <summary>
        /// 标题栏-拖动窗口
        /// </summary>
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                this.DragMove( );
            }
        }
        /// <summary>
        /// 不允许拖动到屏幕外
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // VirtualScreen is the union of all monitors. Each edge that crosses it is pulled
            // back; for example, when the right edge passes r.Right, Left becomes r.Right minus
            // the window width.
            var r = Forms.SystemInformation.VirtualScreen;
            var bounds = this.RestoreBounds;
            if (bounds.X <= r.X) { this.Left = r.X; }
            if (bounds.Y <= r.Y) { this.Top = r.Y; }
            if (bounds.Right >= r.Right) { this.Left = r.Right - bounds.Width; }
            if (bounds.Bottom >= r.Bottom) { this.Top = r.Bottom - bounds.Height; }
        }
        #endregion
        #region 播放器的相关操作
        public void StartPlay()
        {
            // Does nothing before load, since the range and duration are not yet known.
            if (mPlayer.IsMediaLoaded == false)
                return;
            if (mPlayer.IsPlaying) return;
            // A position outside [RangeStart, RangeEnd) restarts from RangeStart. For example,
            // with a range of 2000–5000 and a position of 5000, it seeks to 2000 first.
            if (mPlayer.Position.TotalMilliseconds < this.RangeStart || mPlayer.Position.TotalMilliseconds >= this.RangeEnd)
            {
                mPlayer.Position = TimeSpan.FromMilliseconds(this.RangeStart);
            }
            mPlayer.Resume( );
            // The PlayState storyboard switches the button visuals and is skipped if the resource
            // is missing.
            Storyboard resume = null;
            if ((resume = TryFindResource("PlayState") as Storyboard) != null)
                resume.Begin( );
        }

        public void StopPlay()
        {
            Storyboard resume = null;
            // The stop animation runs even when already paused, so the button look is reset in
            // every case.
            if ((resume = TryFindResource("StopState") as Storyboard) != null)
                resume.Begin( );                
            if (mPlayer.IsPlaying == false) return;
            mPlayer.Pause( );
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            if (mPlayer.IsPlaying)
            {
                StopPlay( );
            }
            else
            {
                StartPlay( );
            }
        }
        #endregion
        #region 播放时间控件的相关操作
        private void btnSound_Click(object sender, RoutedEventArgs e)
        {
            Storyboard resume = null;
            try
            {
                // Detached so the slider changes below do not re-enter
                // sliderVolumeLine_ValueChanged. The finally block always reattaches it.
                this.sliderVolumeLine.ValueChanged -= sliderVolumeLine_ValueChanged;
                // Volume 0 means muted, so mMuteVol is restored. Otherwise the current volume is
                // saved before muting; for example, 60 is saved, and the next click restores 60.
                if (mPlayer.Volume == 0)
                {
                    mPlayer.Volume = mMuteVol;
                    this.sliderVolumeLine.Value = mMuteVol;
                    if ((resume = TryFindResource("VolOpenState") as Storyboard) != null)
                        resume.Begin( );
                }
                else
                {
                    mMuteVol = mPlayer.Volume;
                    this.sliderVolumeLine.Value = 0;
                    mPlayer.Volume = 0;
                    if ((resume = TryFindResource("VolMuteState") as Storyboard) != null)
                        resume.Begin( );
                }
            }
            finally
            {
                this.sliderVolumeLine.ValueChanged += sliderVolumeLine_ValueChanged;
            }
        }
        #endregion

        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            // Seeks to the slider value when the pointer enters the thumb with the left button
            // held and no element holding mouse capture.
            if (e.LeftButton == MouseButtonState.Pressed && Mouse.Captured == null)
            {
                try
                {
                    this.sliderTimeLine.ValueChanged -= sliderTimeLine_ValueChanged;
                    var timespan = TimeSpan.FromMilliseconds(sliderTimeLine.Value);
                    mPlayer.Position = timespan;
                }
                finally
                {
                    this.sliderTimeLine.ValueChanged += sliderTimeLine_ValueChanged;
                }
            }
        }
        private void sliderTimeLine_DragCompleted( object sender, DragCompletedEventArgs e )
        {
            mIsDrag = false;
        }

        private void sliderTimeLine_DragStarted( object sender, DragStartedEventArgs e )
        {
            mIsDrag = true;
        }

        private void sliderTimeLine_ValueChanged( object sender, RoutedPropertyChangedEventArgs<double> e )
        {
            if (mIsAddThumbEvent == false)
            {
                // PART_Track exists only once the slider template is applied, so the thumb hook is
                // attached lazily on the first value change after that.
                if (sliderTimeLine.Template.FindName("PART_Track", sliderTimeLine) != null)
                {
                    mIsAddThumbEvent = true;
                    (sliderTimeLine.Template.FindName("PART_Track", sliderTimeLine) as Track).Thumb.MouseEnter += thumb_MouseEnter;
                }
            }
            // Only user drags seek. Updates written by Player_PositionChanged happen while mIsDrag
            // is false, so they never seek back into the player.
            if (mIsDrag)
            {
                var timespan = TimeSpan.FromMilliseconds(e.NewValue);
                mPlayer.Position = timespan;
            }
        }

        private void sliderVolumeLine_ValueChanged( object sender, RoutedPropertyChangedEventArgs<double> e )
        {
            Storyboard resume = null;
            // Slider values are truncated to whole volume steps. A result of 0 also switches the
            // icon to its muted state.
            var vol = (int)e.NewValue;
            if (vol == 0)
            {
                mPlayer.Volume = 0;
                if ((resume = TryFindResource("VolMuteState") as Storyboard) != null)
                    resume.Begin( );
            }               
            else
            {
                mPlayer.Volume = vol;
                if ((resume = TryFindResource("VolOpenState") as Storyboard) != null)
                    resume.Begin( );
            }
        }

        /// <summary>
        /// Centers the player horizontally on its owner and places its bottom 60 pixels above the
        /// owner's bottom. For example, an owner 1000 wide and a player 400 wide give a left offset
        /// of 300.
        /// </summary>
        public void ResetWinPostion()
        {
            if(this.Owner != null)
            {
                if(Owner.WindowState == WindowState.Maximized)
                {
                    // When the owner is maximized, the origin comes from the bounds of the screen
                    // it is on instead of Owner.Left/Top.
                    var screen = Forms.Screen.FromHandle(new System.Windows.Interop.WindowInteropHelper(Owner).Handle);
                    this.Left = screen.Bounds.X + (this.Owner.ActualWidth - this.ActualWidth) / 2;
                    this.Top = screen.Bounds.Y + (this.Owner.ActualHeight - 60 - this.ActualHeight);
                }
                else
                {
                    this.Left = this.Owner.Left + (this.Owner.ActualWidth - this.ActualWidth) / 2;
                    this.Top = this.Owner.Top + (this.Owner.ActualHeight - 60 - this.ActualHeight);
                }
            }
        }

        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            // Repositioning happens only when PlayerPara asks for the window to be visible.
            if(mPlayerPara.IsVisible)
                ResetWinPostion( );
        }

        private void Window_KeyDown( object sender, KeyEventArgs e )
        {
            if(e.Key == Key.Escape)
            {
                // Escape behaves like the close button. The null event args are unused by that
                // handler.
                this.btnClose_Click(sender, null);
            }
        }

        private void Player_MediaEndedBuffering( object sender, EventArgs e )
        {
            // Buffering events come from the player, so the cache indicator is updated through the
            // dispatcher.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if(this.tbCache.Visibility == Visibility.Visible)
                    this.tbCache.Visibility = Visibility.Hidden;
            }));
        }

        private void Player_MediaStartedBuffering( object sender, EventArgs e )
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if(this.tbCache.Visibility != Visibility.Visible)
                    this.tbCache.Visibility = Visibility.Visible;
            }));
        }

        private void Player_LogMessage(object sender, MpvLogMessageEventArgs e)
        {
            // Every mpv log message is recorded at Error level, whatever its mpv level.
            LogHelper.Instance.Error(e.Message.Text);
        }

        private void Player_MediaError(object sender, EventArgs e)
        {
            // Logs the failing path and shows the error tip on the UI thread.
            LogHelper.Instance.Error("文件["+mPlayerPara.FilePath + "]播放失败.");
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.txtErrTip.Visibility = Visibility.Visible;
            }));
        }
        #region 媒体播放引擎方法
        private void Player_MediaFinished(object sender, EventArgs e)
        {
            // This can be reached from player events off the UI thread, so it re-posts itself to
            // the dispatcher and returns.
            if (this.CheckAccess() == false)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.Player_MediaFinished(sender, e);
                }));
                return;
            }

            // Either closes the window or pauses and seeks back to RangeStart, ready to play the
            // range again.
            if(mPlayerPara.CloseWhenPlayCompleted)
            {
                this.Close( );
            }
            else
            {
                this.StopPlay( );
                this.mPlayer.Position = TimeSpan.FromMilliseconds(this.RangeStart);
            }

        }

        private void Player_PositionChanged( object sender, MpvPlayerPositionChangedEventArgs e )
        {
            // Reaching RangeEnd counts as finishing. This check runs on the calling thread, and
            // Player_MediaFinished marshals itself to the UI thread.
            if(e.NewPosition.TotalMilliseconds >= this.RangeEnd)
            {
                this.Player_MediaFinished(null,null);
                return;
            }
            // Invoke blocks the player's event thread until the UI has shown this position.
            this.Dispatcher.Invoke(() =>
            {
                tbPassedTime.Text = e.NewPosition.ToString(@"hh\:mm\:ss");
                if(mIsDrag == false)
                {
                    sliderTimeLine.Value = e.NewPosition.TotalMilliseconds;
                    if(mdicTurnPageIndex.Count > 0 && TurnPageCallBack != null)
                    {
                        foreach(var item in mdicTurnPageIndex)
                        {
                            var nTime = item.Key;
                            var nPageIndex = item.Value;
                            // Whole seconds are compared by truncation, so 12.9 s matches key 12.
                            // It can fire on each position update within that second.
                            if((int)e.NewPosition.TotalSeconds == nTime)
                            {
                                // Background priority lets the page turn run after the current UI
                                // work finishes.
                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
                                {
                                    TurnPageCallBack(nPageIndex);
                                }));
                                break;
                            }
                        }
                    }
                }
            });
        }

        private void Player_MediaLoaded( object sender, EventArgs e )
        {
            // Duration is read on the event thread before switching to the UI thread.
            mMediaDuration = mPlayer.Duration.TotalMilliseconds;
            this.Dispatcher.Invoke(() =>
            {
                this.RangeMax = mMediaDuration;
                this.sliderTimeLine.Maximum = mMediaDuration;
                try
                {
                    // Suppression keeps the range setters below from calling StopPlay during
                    // setup.
                    this.mSupressNotification = true;
                    double dTime;
                    //获取开始时间
                    if(double.TryParse(mPlayerPara.StartTime,out dTime) && dTime > 0 && dTime < mMediaDuration)
                    {
                        RangeStart = dTime;
                    }
                    else
                    {
                        RangeStart = 0;
                    }
                    //获取结束时间
                    if(double.TryParse(mPlayerPara.EndTime, out double dTime2) && dTime2 > dTime && dTime2 < mMediaDuration)
                    {
                        RangeEnd = dTime2;
                    }
                    else
                    {
                        RangeEnd = mMediaDuration;
                    }
                    tbSumTime.Text = mPlayer.Duration.ToString(@"hh\:mm\:ss");
                    mPlayer.Position = TimeSpan.FromMilliseconds(this.RangeStart);
                }
                finally
                {
                    mSupressNotification = false;
                }
                // Autoplay runs after suppression is cleared and the player has been positioned at
                // RangeStart.
                if(mPlayerPara.PlayWhenLoaded)
                    this.StartPlay( );
                // Position tracking starts only once the range and start position are final, so
                // the first update is checked against the real RangeEnd.
                mPlayer.PositionChanged += this.Player_PositionChanged;//监听进度变化
                this.tbCache.Visibility = Visibility.Collapsed;
            });
        }
        #endregion
        #region 剪切音视频命令区
        private void btnSetStart_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.mSupressNotification = true;
                // Marks the current position as the start. If it lies past the end, the end widens
                // to RangeMax so start stays before end; for example, an end of 5000 and a
                // position of 7000 give an end of RangeMax and a start of 7000.
                var dPosition = this.mPlayer.Position.TotalMilliseconds;
                if(dPosition > RangeEnd)
                    RangeEnd = RangeMax;
                RangeStart = dPosition;
            }
            finally
            {
                this.mSupressNotification = false;
            }
        }

        private void btnSetEnd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.mSupressNotification = true;
                var dPosition = this.mPlayer.Position.TotalMilliseconds;
                // Marks the current position as the end, resetting the start to 0 if it would come
                // after it. StopPlay is called directly because suppression skips it in the
                // setter.
                if(dPosition < RangeStart)
                    RangeStart = 0;
                RangeEnd = dPosition;
                this.StopPlay( );
            }
            finally
            {
                this.mSupressNotification = false;
            }
        }

        private void btnSetCompleted_Click(object sender, RoutedEventArgs e)
        {
            // Range values are floored to whole milliseconds and stored as strings, the same
            // format Player_MediaLoaded parses.
            this.mPlayerPara.StartTime = GetLongValue(this.RangeStart).ToString();
            this.mPlayerPara.EndTime = GetLongValue(this.RangeEnd).ToString();
            this.OnOkClick?.Invoke(sender, this.mPlayerPara);
            this.Close( );
        }


        /// <summary>
        /// double类型转long
        /// </summary>
        /// <param name="time"></param>
        /// <returns></returns>
        private long GetLongValue(double time)
        {
            // Floors toward negative infinity, so 1234.9 becomes 1234.
            return (long)Math.Floor(time);
        }
        #endregion
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the name when none is passed. The range setters pass their
        /// names explicitly.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
