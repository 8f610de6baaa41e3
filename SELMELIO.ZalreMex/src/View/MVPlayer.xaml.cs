/*
 * Plays one media file in a WPF window and shows its controls on a separate overlay window, a
 * VideoPlayerOverlay placed over gridroot. The constructor builds the view model and the overlay
 * and wires the overlay's events. Window_Loaded then creates the player, which draws into
 * vlcPanel's handle, and shows the overlay. It also starts a one-second timer that hides the
 * controls and cursor when the mouse is idle. Player and media events arrive off the UI thread and
 * are posted through the Dispatcher to update the time texts, the timeline slider, the buffering
 * text and the video track. Closing the window stops playback, then tears down the overlay and the
 * player in that order; closing the overlay closes this window.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.ViewModel;
using System.Windows.Forms.Integration;
using Declarations;
using SELMELIO.Threading;
using SELMELIO.OsInfo;


namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// Interaction logic for MVPlayer.xaml
    /// </summary>
    public partial class MVPlayer : Window
    {
        private MVPlayerViewModel mMVPlayerVM;
        private string mTitle;
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, which is why mTimer_Elapsed
        /// posts its UI work through the Dispatcher; Window_Loaded sets its interval to 1000 ms.
        /// </summary>
        private System.Timers.Timer mTimer = new System.Timers.Timer();
        private string mFilePath = String.Empty;
        /// <summary>
        /// True while playback is treated as running, because InitVlcPlayer starts playing on load;
        /// btnPlay_Click toggles it, and StopPlayMedia clears it so the next play click takes the
        /// play branch.
        /// </summary>
        private bool mPlayFlg = true;

        public string DataFolderPath { get; set; }

        private Declarations.Players.IVideoPlayer mPlayer;
        /// <summary>
        /// Set by the timeline thumb's drag start and cleared on drag completion; while true,
        /// slider changes seek the player, and the player's position and time events leave the
        /// slider and passed-time text alone so they do not pull the thumb back.
        /// </summary>
        private volatile bool mIsDrag = false;
        private VideoPlayerOverlay mPlayerOverlay = null;

        private Declarations.Media.IMedia mMedia;
        /// <summary>
        /// Duration in milliseconds, taken from Events_DurationChanged and written on the media
        /// event's thread; slider values are multiplied by it as fractions, e.g. 200000 ms at 0.25
        /// gives 50000 ms, shown as "00:50".
        /// </summary>
        private long mMediaDuration;
        /// <summary>
        /// First video track found in Events_PlayerPlaying; AdjustVlcSize uses its width and height
        /// for the aspect ratio and does nothing while it is null.
        /// </summary>
        private VideoTrack mVideoTrack;
        private static readonly int DEFAULT_VOL = 100;
        /// <summary>
        /// Slider volume saved by btnSound_Click when muting and restored on unmute; it starts at
        /// DEFAULT_VOL so an unmute without an earlier mute restores 100.
        /// </summary>
        private double mVolumeBeforeMute = DEFAULT_VOL;

        private Storyboard mLogoRotation = null;

        public MVPlayer(string strFilePath, string strTitle)
        {
            // The player is not created here; InitVlcPlayer runs from Window_Loaded, once
            // vlcPanel's handle can be used.
            InitializeComponent();

            mMVPlayerVM = new MVPlayerViewModel();
            mFilePath = strFilePath;
            mTitle = strTitle;

            // FindResource throws if the key is missing, and the "as" cast yields null if the
            // resource is not a Storyboard, so every later use checks for null.
            mLogoRotation = FindResource("LogoRotation") as Storyboard;

            InitOverlay();
        }

        /// <summary>
        /// Creates the overlay window with the same view model, places it over gridroot and
        /// subscribes to its controls; DeInitOverlay removes exactly these subscriptions.
        /// </summary>
        private void InitOverlay()
        {
            mPlayerOverlay = new VideoPlayerOverlay();
            mPlayerOverlay.DataContext = mMVPlayerVM;
            mPlayerOverlay.PlacementTarget = gridroot;
            // Set before the ValueChanged handler is attached, so this initial value does not
            // reach sliderVolumeLine_ValueChanged; mPlayer is still null at this point in any
            // case.
            mPlayerOverlay.sliderVolumeLine.Value = DEFAULT_VOL;

            mPlayerOverlay.MouseMove += new MouseEventHandler(MPlayerOverlay_MouseMove);
            mPlayerOverlay.KeyDown += new KeyEventHandler(MPlayerOverlay_KeyDown);
            mPlayerOverlay.sliderVolumeLine.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sliderVolumeLine_ValueChanged);
            mPlayerOverlay.btnSound.Click += new RoutedEventHandler(btnSound_Click);
            mPlayerOverlay.sliderTimeLine.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sliderTimeLine_ValueChanged);
            mPlayerOverlay.btnPlay.Click += new RoutedEventHandler(btnPlay_Click);
            mPlayerOverlay.btnClose.Click += new RoutedEventHandler(btnClose_Click);
            mPlayerOverlay.btnClose1.Click += new RoutedEventHandler(btnClose_Click);
            mPlayerOverlay.btnMaxWindow.Click += new RoutedEventHandler(btnMaxWindow_Click);
            mPlayerOverlay.gridTitle.MouseLeftButtonDown += new MouseButtonEventHandler(gridTitle_MouseLeftButtonDown);
            mPlayerOverlay.Closed += new EventHandler(MPlayerOverlay_Closed);
            // DragStarted and DragCompleted are routed events raised by the slider's Thumb, so
            // they are caught with AddHandler on the slider itself.
            mPlayerOverlay.sliderTimeLine.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(sliderTimeLine_DragStarted));
            mPlayerOverlay.sliderTimeLine.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(sliderTimeLine_DragCompleted));

            // Before Windows 10 the title and bottom spacers are shown; AdjustVlcSize subtracts
            // their heights, and mTimer_Elapsed skips auto-hiding the controls on these systems.
            if (OsExtensions.IsLessThan(Environment.OSVersion, OsVersion.Windows10))
            {
                titleSpace.Visibility = Visibility.Visible;
                bottomSpace.Visibility = Visibility.Visible;
            }
        }

        private void DeInitOverlay()
        {
            // The handlers are removed with new delegate instances; this works because delegates
            // compare equal when they share the same target and method.
            try
            {
                // Once this is null, StopPlayMedia no longer updates the play caption.
                mMVPlayerVM = null;

                if (mPlayerOverlay != null)
                {
                    mPlayerOverlay.MouseMove -= new MouseEventHandler(MPlayerOverlay_MouseMove);
                    mPlayerOverlay.KeyDown -= new KeyEventHandler(MPlayerOverlay_KeyDown);
                    mPlayerOverlay.sliderVolumeLine.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(sliderVolumeLine_ValueChanged);
                    mPlayerOverlay.btnSound.Click -= new RoutedEventHandler(btnSound_Click);
                    mPlayerOverlay.sliderTimeLine.ValueChanged -= new RoutedPropertyChangedEventHandler<double>(sliderTimeLine_ValueChanged);
                    mPlayerOverlay.btnPlay.Click -= new RoutedEventHandler(btnPlay_Click);
                    mPlayerOverlay.btnClose.Click -= new RoutedEventHandler(btnClose_Click);
                    mPlayerOverlay.btnClose1.Click -= new RoutedEventHandler(btnClose_Click);
                    mPlayerOverlay.btnMaxWindow.Click -= new RoutedEventHandler(btnMaxWindow_Click);
                    mPlayerOverlay.gridTitle.MouseLeftButtonDown -= new MouseButtonEventHandler(gridTitle_MouseLeftButtonDown);
                    // Removed before Close so that closing the overlay here does not run
                    // MPlayerOverlay_Closed and call this.Close again while the window is already
                    // closing.
                    mPlayerOverlay.Closed -= new EventHandler(MPlayerOverlay_Closed);

                    mPlayerOverlay.sliderTimeLine.RemoveHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(sliderTimeLine_DragStarted));
                    mPlayerOverlay.sliderTimeLine.RemoveHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(sliderTimeLine_DragCompleted));
                    mPlayerOverlay.Owner = null;
                    mPlayerOverlay.PlacementTarget = null;
                    mPlayerOverlay.Close();
                }

                mPlayerOverlay = null;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }

        }

        private void InitVlcPlayer()
        {
            // The video output is drawn into vlcPanel's native window handle rather than into a
            // WPF surface.
            mPlayer = MediaPlayerHelper.PlayerFactory.CreatePlayer<Declarations.Players.IVideoPlayer>();
            mPlayer.WindowHandle = vlcPanel.Handle;
            mPlayer.Volume = DEFAULT_VOL;

            mPlayer.Events.PlayerPositionChanged += new EventHandler<Declarations.Events.MediaPlayerPositionChanged>(Events_PlayerPositionChanged);
            mPlayer.Events.TimeChanged += new EventHandler<Declarations.Events.MediaPlayerTimeChanged>(Events_TimeChanged);
            mPlayer.Events.MediaEnded += new EventHandler(Events_MediaEnded);
            mPlayer.Events.PlayerStopped += new EventHandler(Events_PlayerStopped);
            mPlayer.Events.PlayerPlaying += new EventHandler(Events_PlayerPlaying);
            mPlayer.Events.PlayerOpening += new EventHandler(Events_PlayerOpening);
            mPlayer.Events.PlayerEncounteredError += new EventHandler(Events_PlayerEncounteredError);
            mPlayer.Events.PlayerBuffering += new EventHandler<Declarations.Events.MediaPlayerBuffering>(Events_PlayerBuffering);

            var media = MediaPlayerHelper.CreateMedia(mFilePath);
            mMedia = media;


            // Removing before adding leaves a single subscription per handler on this media
            // object.
            media.Events.DurationChanged -= new EventHandler<Declarations.Events.MediaDurationChange>(Events_DurationChanged);
            media.Events.StateChanged -= new EventHandler<Declarations.Events.MediaStateChange>(Events_StateChanged);

            media.Events.DurationChanged += new EventHandler<Declarations.Events.MediaDurationChange>(Events_DurationChanged);
            media.Events.StateChanged += new EventHandler<Declarations.Events.MediaStateChange>(Events_StateChanged);

            // Open and Parse run on a background task. Play is then posted back to the UI thread
            // at Loaded priority and checks mPlayer, because DeInitPlayer may have cleared it if
            // the window closed in the meantime.
            TaskEx.Run(() =>
            {
                mPlayer.Open(media);
                media.Parse(true);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() =>
                {
                    if (mPlayer != null)
                    {
                        mPlayer.Play();
                    }
                }));
            });
        }

        /// <summary>
        /// All player events are unsubscribed before Dispose so that no further callbacks arrive.
        /// Both fields are then cleared, so callbacks that were already posted see null.
        /// </summary>
        private void DeInitPlayer()
        {
            try
            {
                if (mPlayer != null)
                {
                    mPlayer.Events.PlayerPositionChanged -= new EventHandler<Declarations.Events.MediaPlayerPositionChanged>(Events_PlayerPositionChanged);
                    mPlayer.Events.TimeChanged -= new EventHandler<Declarations.Events.MediaPlayerTimeChanged>(Events_TimeChanged);
                    mPlayer.Events.MediaEnded -= new EventHandler(Events_MediaEnded);
                    mPlayer.Events.PlayerStopped -= new EventHandler(Events_PlayerStopped);
                    mPlayer.Events.PlayerPlaying -= new EventHandler(Events_PlayerPlaying);
                    mPlayer.Events.PlayerOpening -= new EventHandler(Events_PlayerOpening);
                    mPlayer.Events.PlayerEncounteredError -= new EventHandler(Events_PlayerEncounteredError);
                    mPlayer.Events.PlayerBuffering -= new EventHandler<Declarations.Events.MediaPlayerBuffering>(Events_PlayerBuffering);
                    mPlayer.Dispose();
                }

                mPlayer = null;
                mMedia = null;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Runs when the overlay is closed by itself; closing this window then runs Window_Closing,
        /// which cleans up both windows.
        /// </summary>
        private void MPlayerOverlay_Closed(object sender, EventArgs e)
        {
            try
            {
                mPlayerOverlay.Closed -= new EventHandler(MPlayerOverlay_Closed);
                this.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Brings back the control and title bars and the cursor that mTimer_Elapsed hides after
        /// the mouse has been idle.
        /// </summary>
        private void MPlayerOverlay_MouseMove(object sender, MouseEventArgs e)
        {
            //鼠标移动后覆盖层出现
            if (mPlayerOverlay != null)
            {
                if (mPlayerOverlay.gridControl.Visibility != Visibility.Visible)
                {
                    mPlayerOverlay.gridControl.Visibility = Visibility.Visible;
                }

                if (mPlayerOverlay.gridTitle.Visibility != Visibility.Visible)
                {
                    mPlayerOverlay.gridTitle.Visibility = Visibility.Visible;
                }
            }

            //将鼠标设置为箭头
            Mouse.OverrideCursor = Cursors.Arrow;
        }

        private void MPlayerOverlay_KeyDown(object sender, KeyEventArgs e)
        {
            //在全屏下按Enter切换回小窗口状态
            if (e.Key == Key.Enter && WindowState == WindowState.Maximized)
            {
                // Passes null event args; btnMaxWindow_Click does not read them.
                btnMaxWindow_Click(sender, null);
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click on the title bar toggles maximize; a single press starts a window
            // drag. DragMove requires the left button to be down, hence the check.
            if (e.ClickCount == 2)
            {
                btnMaxWindow_Click(sender, e);
            }
            else
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    DragMove();
                }
            }
        }

        //最大化按钮
        private void btnMaxWindow_Click(object sender, RoutedEventArgs e)
        {
            // Window_StateChanged is detached while WindowState changes, so it cannot force the
            // state back from the view model's image path; the finally block reattaches it even if
            // a step throws.
            this.StateChanged -= new EventHandler(Window_StateChanged);
            try
            {
                if (this.WindowState != WindowState.Maximized)
                {
                    this.WindowState = WindowState.Maximized;
                    mPlayerOverlay.maxText.Text = "还原";
                }
                else
                {
                    this.WindowState = WindowState.Normal;
                    // The window is fitted to the video's aspect ratio only when returning to the
                    // normal state.
                    AdjustVlcSize();
                    mPlayerOverlay.maxText.Text = "全屏";
                }
            }
            finally
            {
                this.StateChanged += new EventHandler(Window_StateChanged);
            }
        }

        /// <summary>
        /// Fits the window to the video's aspect ratio, using the height left after the spacers.
        /// Example: a 1920x1080 video (ratio 1.778) in a window 1000 wide with 500 available height
        /// gives a ratio of 2.0, which is wider, so Width = 500/1080*1920 - 1 ≈ 887.9. In a window
        /// 800 wide with 600 available height (ratio 1.333), Height = 800*1080/1920 + spacers + 1 =
        /// 451 + spacers.
        /// </summary>
        private void AdjustVlcSize()
        {
            // The zero checks keep the track dimensions out of the division.
            if (mVideoTrack != null && mVideoTrack.Height != 0 && mVideoTrack.Width != 0)
            {
                var sumHeight = this.ActualHeight - titleSpace.ActualHeight - this.bottomSpace.ActualHeight;
                if ((this.ActualWidth / sumHeight) > (((double)mVideoTrack.Width) / mVideoTrack.Height))
                {
                    Width = ((sumHeight / mVideoTrack.Height * mVideoTrack.Width)) - 1;
                }
                else
                {
                    Height = (ActualWidth * mVideoTrack.Height / mVideoTrack.Width) + titleSpace.ActualHeight + bottomSpace.ActualHeight + 1;
                }
            }
        }

        private void sliderTimeLine_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
            }
            finally
            {
                // Dragging ends here in every case; the player's position events then move the
                // slider again.
                mIsDrag = false;
            }
        }

        private void sliderTimeLine_DragStarted(object sender, DragStartedEventArgs e)
        {
            mIsDrag = true;
        }

        /// <summary>
        /// Seeks only during a thumb drag. Outside a drag, value changes come from
        /// Events_PlayerPositionChanged and must not be sent back to the player. Example: 200000 ms
        /// at 0.5 shows "01:40" and sets Position to 0.5.
        /// </summary>
        private void sliderTimeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                if (mIsDrag)
                {
                    mPlayerOverlay.tbPassedTime.Text = TimeSpan.FromMilliseconds(mMediaDuration * e.NewValue).ToString(@"mm\:ss");
                    mPlayer.Position = (float)e.NewValue;
                }

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// A volume of 0 also sets Mute, and any other value clears it. Because the check reads
        /// back mPlayer.Volume, the mute button's change of the slider to 0 or back ends up here
        /// too.
        /// </summary>
        private void sliderVolumeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mPlayer != null)
            {
                mPlayer.Volume = (int)e.NewValue;
                if (mPlayer.Volume == 0)
                {
                    mPlayer.Mute = true;
                    mPlayerOverlay.soundText.Text = "开启声音";
                }
                else
                {
                    mPlayer.Mute = false;
                    mPlayerOverlay.soundText.Text = "关闭声音";
                }
            }
        }

        //播放和暂停按钮
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Pausing stops the logo animation; playing restarts it and also restarts the
                // timer if StopPlayMedia stopped it.
                if (mPlayFlg)
                {
                    mPlayer.Pause();
                    mPlayFlg = false;
                    mPlayerOverlay.playText.Text = "播放";

                    if (mLogoRotation != null)
                    {
                        mLogoRotation.Stop();
                    }
                }
                else
                {
                    mPlayFlg = true;
                    mPlayerOverlay.playText.Text = "暂停";
                    if (!mTimer.Enabled)
                    {
                        // Detaching first keeps mTimer_Elapsed subscribed only once when the timer
                        // is restarted.
                        mTimer.Elapsed -= new ElapsedEventHandler(mTimer_Elapsed);
                        mTimer.Elapsed += new ElapsedEventHandler(mTimer_Elapsed);
                        mTimer.Start();
                    }
                    mPlayer.Play();
                    if (mLogoRotation != null)
                    {
                        mLogoRotation.Begin();
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        //声音按钮
        private void btnSound_Click(object sender, RoutedEventArgs e)
        {
            // Setting the slider value below runs sliderVolumeLine_ValueChanged, which sets the
            // volume and mute state again. Example: with the slider at 60, muting saves 60 and
            // sets the slider to 0 (volume 0, muted); unmuting sets the slider back to 60 (volume
            // 60, unmuted).
            if (mPlayer.Mute)
            {
                mPlayer.Mute = false;
                mPlayerOverlay.soundText.Text = "关闭声音";
                mPlayerOverlay.sliderVolumeLine.Value = mVolumeBeforeMute;
            }
            else
            {
                mVolumeBeforeMute = mPlayerOverlay.sliderVolumeLine.Value;
                mPlayer.Mute = true;
                mPlayerOverlay.soundText.Text = "开启声音";
                mPlayerOverlay.sliderVolumeLine.Value = 0;
            }
        }

        /// <summary>
        /// Runs every 1000 ms on a pool thread. After three ticks in a row on which
        /// MouseMonitorHelper.HaveUsedTo returns false, it hides both bars and the cursor and
        /// resets the shared CheckCount; a tick with use resets the count.
        /// </summary>
        private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (OsExtensions.IsLessThan(Environment.OSVersion, OsVersion.Windows10))
                {
                    return;
                }

                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (SELMELIO.Utilities.MouseMonitorHelper.HaveUsedTo() == false)
                    {
                        SELMELIO.Utilities.MouseMonitorHelper.CheckCount = SELMELIO.Utilities.MouseMonitorHelper.CheckCount + 1;
                        if (SELMELIO.Utilities.MouseMonitorHelper.CheckCount == 3)
                        {
                            SELMELIO.Utilities.MouseMonitorHelper.CheckCount = 0;
                            mPlayerOverlay.gridControl.Visibility = Visibility.Collapsed;
                            mPlayerOverlay.gridTitle.Visibility = Visibility.Collapsed;
                            Mouse.OverrideCursor = System.Windows.Input.Cursors.None;
                        }
                    }
                    else
                    {
                        SELMELIO.Utilities.MouseMonitorHelper.CheckCount = 0;
                    }
                }));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// Called when the media ends and when the window closes. It stops the idle timer, stops
        /// the player and resets the timeline to 0 and "00:00" with the bars visible. The slider
        /// reset does not seek, because mIsDrag is false outside a drag.
        /// </summary>
        public void StopPlayMedia()
        {
            mTimer.Elapsed -= new ElapsedEventHandler(mTimer_Elapsed);
            mTimer.Stop();

            if (mPlayer != null)
            {
                mPlayer.Stop();
            }

            if (mPlayerOverlay != null)
            {
                mPlayerOverlay.sliderTimeLine.Value = 0;
                mPlayerOverlay.tbPassedTime.Text = TimeSpan.Zero.ToString(@"mm\:ss");
                mPlayerOverlay.gridTitle.Visibility = System.Windows.Visibility.Visible;
                mPlayerOverlay.gridControl.Visibility = System.Windows.Visibility.Visible;
            }

            // Cleared so that the next play click restarts playback instead of pausing.
            mPlayFlg = false;

            if (mMVPlayerVM != null)
            {
                mPlayerOverlay.playText.Text = "播放";
            }

            Mouse.OverrideCursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Playback is stopped first, while the overlay and player still exist, and then each is
        /// torn down. Clearing OverrideCursor afterwards returns cursor control to the elements
        /// under the mouse.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                StopPlayMedia();
                DeInitOverlay();
                DeInitPlayer();
                Mouse.OverrideCursor = null;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InitVlcPlayer();
                mPlayerOverlay.Show();
                // Finding the thumb is deferred to Loaded priority because the slider's template
                // part PART_Track exists only after the overlay has been shown and laid out.
                mPlayerOverlay.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)(() =>
                {
                    Track track = (mPlayerOverlay.sliderTimeLine.Template.FindName("PART_Track", mPlayerOverlay.sliderTimeLine) as Track);
                    (track.Thumb).MouseEnter += new MouseEventHandler(thumb_MouseEnter);
                    mPlayerOverlay.Activate();
                }));
                mPlayerOverlay.lblTitle.Text = mTitle;
                mTimer.Elapsed += new ElapsedEventHandler(mTimer_Elapsed);
                mTimer.Interval = 1000;
                mTimer.Start();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// Covers the thumb jumping under a pressed mouse that no element has captured, for example
        /// after a click on the track. It seeks directly to the slider's value; ValueChanged is
        /// detached meanwhile so this update does not run sliderTimeLine_ValueChanged.
        /// </summary>
        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && (e.MouseDevice.Captured == null))
            {
                mPlayerOverlay.sliderTimeLine.ValueChanged -= sliderTimeLine_ValueChanged;
                double val = mPlayerOverlay.sliderTimeLine.Value;
                mPlayerOverlay.tbPassedTime.Text = TimeSpan.FromMilliseconds(mMediaDuration * val).ToString(@"mm\:ss");
                mPlayer.Position = (float)val;
                mPlayerOverlay.sliderTimeLine.ValueChanged += sliderTimeLine_ValueChanged;
            }
        }


        private void Window_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Forces the window state to follow the view model: maximized when MaxWindowNormalImage
        /// holds the restore image path, normal otherwise. The handler detaches itself because
        /// setting WindowState raises StateChanged again.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            this.StateChanged -= new EventHandler(Window_StateChanged);
            try
            {
                if (mMVPlayerVM.MaxWindowNormalImage == "/ZalreMex;component/Themes/Theme/Img/Player/Restore.png")
                {
                    this.WindowState = WindowState.Maximized;
                }
                else
                {
                    this.WindowState = WindowState.Normal;
                }
            }
            finally
            {
                this.StateChanged += new EventHandler(Window_StateChanged);
            }
        }

        /// <summary>
        /// Keeps the window inside the virtual screen, using RestoreBounds. Example: on a 1920x1080
        /// virtual screen at 0,0, a window 800 wide whose right edge is at 2000 gets Left = 1920 -
        /// 800 = 1120.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            var desktopWorkingArea = System.Windows.Forms.SystemInformation.VirtualScreen;
            var currentWindowRect = RestoreBounds;
            if (currentWindowRect.X <= desktopWorkingArea.X)
            {
                Left = desktopWorkingArea.X;
            }
            if (currentWindowRect.Y <= desktopWorkingArea.Y)
            {
                Top = desktopWorkingArea.Y;
            }
            if (currentWindowRect.Right >= desktopWorkingArea.Width)
            {
                Left = (desktopWorkingArea.Width - currentWindowRect.Width);
            }

            if (currentWindowRect.Bottom >= desktopWorkingArea.Height)
            {
                Top = (desktopWorkingArea.Height - currentWindowRect.Height);
            }
        }

        private void Events_PlayerBuffering(object sender, Declarations.Events.MediaPlayerBuffering e)
        {
            // Above 95% the buffering text is hidden and the total time shown. Between 0 and 95
            // the text shows the whole percentage, e.g. 42.7 gives 42%, and the total time is
            // hidden. At 0 or below nothing changes. The null checks cover an overlay torn down
            // before the posted action runs.
            if (e.NewCache > 95.0f)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (mPlayerOverlay == null)
                    {
                        return;
                    }
                    if (mPlayerOverlay.tbCache.Visibility == Visibility.Visible)
                    {
                        mPlayerOverlay.tbCache.Visibility = Visibility.Hidden;
                    }
                    if (mPlayerOverlay.tbSumTime.Visibility != Visibility.Visible)
                    {
                        mPlayerOverlay.tbSumTime.Visibility = Visibility.Visible;
                    }
                    mPlayerOverlay.tbCache.Text = String.Empty;
                }));
            }
            else if (e.NewCache > 0.0f)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (mPlayerOverlay == null)
                    {
                        return;
                    }
                    if (mPlayerOverlay.tbCache.Visibility != Visibility.Visible)
                    {
                        mPlayerOverlay.tbCache.Visibility = Visibility.Visible;
                    }
                    if (mPlayerOverlay.tbSumTime.Visibility == Visibility.Visible)
                    {
                        mPlayerOverlay.tbSumTime.Visibility = Visibility.Hidden;
                    }

                    mPlayerOverlay.tbCache.Text = String.Format("缓冲:{0}%", (int)e.NewCache);
                }));
            }
        }

        private void Events_PlayerEncounteredError(object sender, EventArgs e)
        {
            // Only the file path is logged; the event carries no error details here.
            LogHelper.Instance.Error(String.Format("文件:{0}，播放错误", mFilePath));
        }

        private void Events_PlayerOpening(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Records the first video track for AdjustVlcSize; the "as" cast yields null if that track
        /// is not a VideoTrack.
        /// </summary>
        private void Events_PlayerPlaying(object sender, EventArgs eventArgs)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (mMedia != null && mMedia.TracksInfoEx != null)
                {
                    foreach (var item in mMedia.TracksInfoEx)
                    {
                        if (item.TrackType == TrackType.Video)
                        {
                            mVideoTrack = item as VideoTrack;
                            break;
                        }
                    }
                }
            }));
        }

        private void Events_PlayerStopped(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {

            }));
        }

        private void Events_MediaEnded(object sender, EventArgs e)
        {
            // Hides the video host and resets the controls through StopPlayMedia;
            // Events_TimeChanged shows the host again once playback time advances.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (mLogoRotation != null)
                {
                    mLogoRotation.Stop();
                }
                vlcHost.Visibility = System.Windows.Visibility.Hidden;
                StopPlayMedia();
            }));
        }

        /// <summary>
        /// NewTime is in milliseconds, e.g. 65000 shows "01:05". The passed-time text is left alone
        /// during a drag, because sliderTimeLine_ValueChanged writes it then.
        /// </summary>
        private void Events_TimeChanged(object sender, Declarations.Events.MediaPlayerTimeChanged e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (vlcHost.Visibility != Visibility.Visible)
                {
                    vlcHost.Visibility = Visibility.Visible;
                }

                try
                {
                    if (mPlayerOverlay != null && mIsDrag == false)
                    {
                        mPlayerOverlay.tbPassedTime.Text = TimeSpan.FromMilliseconds(e.NewTime).ToString(@"mm\:ss");
                    }
                }
                catch (Exception e1)
                {
                    LogHelper.Instance.Error(e1);
                }
            }));
        }

        /// <summary>
        /// The slider follows the player's position fraction except during a drag; this is the
        /// source of the value changes that sliderTimeLine_ValueChanged ignores.
        /// </summary>
        private void Events_PlayerPositionChanged(object sender, Declarations.Events.MediaPlayerPositionChanged e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    if (mPlayerOverlay != null && mIsDrag == false)
                    {
                        mPlayerOverlay.sliderTimeLine.Value = e.NewPosition;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                }
            }));
        }

        private void Events_StateChanged(object sender, Declarations.Events.MediaStateChange e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {

            }));
        }

        private void Events_DurationChanged(object sender, Declarations.Events.MediaDurationChange e)
        {
            // Stored at once on the event's thread so that seeks can use it; only the text update
            // is posted, e.g. 125000 ms shows "02:05".
            mMediaDuration = e.NewDuration;

            this.Dispatcher.BeginInvoke(new Action(() =>
                   {
                       try
                       {
                           if (mPlayerOverlay != null)
                           {
                               mPlayerOverlay.tbSumTime.Text = TimeSpan.FromMilliseconds(e.NewDuration).ToString(@"mm\:ss");
                           }
                       }
                       catch (Exception ex)
                       {
                           LogHelper.Instance.Error(ex);
                       }
                   }));
        }
    }
}
