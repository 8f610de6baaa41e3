/*
 * Hosts a media player in a WPF window: the constructor creates a player from a shared factory and
 * routes its video into a WinForms panel inside vlcHost. It also builds a companion
 * VideoPlayerOverlay window that carries the controls, and a storyboard that spins the logo.
 * Playback starts in btnPlay_Click, which asks a TraningManager for a stream URL built from
 * mFilePath, adds that URL to the playlist and plays item 0. Player events are marshalled onto the
 * Dispatcher to move the timeline slider and hide the logo. A one-second timer, started on the
 * first duration change, polls IsRecoding and tears down both windows, the main window's live
 * status and the stream, then invokes EndOfPlay.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Declarations;
using Declarations.Events;
using Declarations.Media;
using SELMELIO.OsInfo;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.ViewModel;
using Image = System.Windows.Controls.Image;
using Timer = System.Timers.Timer;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// VideoPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlayer : Window
    {
        /// <summary>
        /// Created in Window_Loaded, so it stays null until the window has loaded; btnSound_Click
        /// toggles its Mute flag.
        /// </summary>
        MVPlayerViewModel mMVPlayerVM = null;

        private string mTitle;
        /// <summary>
        /// Auto-resetting one-second timer. Elapsed fires on a thread-pool thread, which is why
        /// mTimer_Elapsed does all its UI work through Dispatcher.BeginInvoke.
        /// </summary>
        private Timer mTimer;
        private string mFilePath;
        private bool mPlaying = false;
        /// <summary>
        /// Another name for mPlaying: the getter and setter read and write the same field.
        /// </summary>
        public bool mPlayFlg
        {
            get { return mPlaying; }
            set { mPlaying = value; }
        }
        /// <summary>
        /// Created in InitVlcPlayer and set to null by StopPlayMedia and DeInitPlayer, so every
        /// handler checks it before use.
        /// </summary>
        private IVideoPlayer mPlayer;
        /// <summary>
        /// True between DragStarted and DragCompleted of the timeline slider. While it is set,
        /// ValueChanged does not seek, and position updates take the slider value from the event's
        /// position fraction.
        /// </summary>
        private volatile bool mIsDrag = false;
        internal VideoPlayerOverlay mPlayerOverlay;
        /// <summary>
        /// First playlist item, set when playback starts and cleared by StopPlayMedia. A non-null
        /// value gates seeking, the timer check and the stop logic.
        /// </summary>
        private IMedia mMedia = null;
        /// <summary>
        /// Duration read from mMedia at start, used to map a slider fraction back to a seek time.
        /// </summary>
        private long mMediaDuration = 0;
        private static readonly int DEFAULT_VOL = 100;
        private int mMuteVol = DEFAULT_VOL;
        /// <summary>
        /// Logo spin animation: begun when playback starts, stopped on pause, on stop, or at the
        /// first time change.
        /// </summary>
        private Storyboard mLogoRotation = null;

        /// <summary>
        /// Obtained from VlcCoreLoader.Manger and disposed in DeInitPlayer after the player itself.
        /// </summary>
        private IMediaPlayerFactory _playerFactory;

        /// <summary>
        /// Invoked by the teardown in mTimer_Elapsed and Events_PlayerStopped after the overlay is
        /// closed; when it is null, nobody is notified.
        /// </summary>
        private Action mEndOfPlay;
        public Action EndOfPlay
        {
            get { return mEndOfPlay; }
            set { mEndOfPlay = value; }
        }

        private bool mIsLivePlayer;
        /// <summary>
        /// When true, StopPlayMedia ends by calling SetMute, but only if mPlayer is still non-null
        /// at that point.
        /// </summary>
        public bool IsLivePlayer
        {
            get { return mIsLivePlayer; }
            set { mIsLivePlayer = value; }
        }

        /// <summary>
        /// The mute state that SetMute pushes into the player's audio; StopPlayMedia resets it to
        /// false.
        /// </summary>
        public bool IsMute
        {
            get { return mIsMute; }
            set { mIsMute = value; }
        }
        private bool mIsMute = false;

        /// <summary>
        /// Records the last non-minimized window state in Window_StateChanged.
        /// </summary>
        private WindowState currentWindowState;

        public VideoPlayer(string strFilePath, string strTitle)
        {
            // InitializeComponent must run before InitVlcPlayer, which uses vlcHost and vlcPanel,
            // and InitOverlay must run before the overlay title is set.
            InitializeComponent();
            InitVlcPlayer();
            mFilePath = strFilePath;
            mTitle = strTitle;
            Loaded += Window_Loaded;
            Closing += Window_Closing;
            Closed += Window_Closed;
            InitWindow();
            // Created here but not started; Events_DurationChanged starts it once the player
            // reports a length.
            mTimer = new Timer(1000)
            {
                AutoReset = true
            };
            mTimer.Elapsed += mTimer_Elapsed;
            InitOverlay();
            mPlayerOverlay.TitleBar.Title = mTitle;
            mLogoRotation = new Storyboard();
            PlayerLogo.RenderTransformOrigin = new Point(0.5, 0.5);
            PlayerLogo.RenderTransform =
            new RotateTransform()
            {
                Angle = 0
            };
            // Set up so that the property path on the animation resolves through
            // PlayerLogo.RenderTransform to this RotateTransform's Angle.
            RotateTransform rotateTransform = PlayerLogo.RenderTransform as RotateTransform;
            // Turns 0 to 360 degrees every 5000 ms, i.e. 72 degrees per second, repeating until
            // stopped.
            DoubleAnimation doubleAnimation =
                new DoubleAnimation(0, 360, new Duration(TimeSpan.FromMilliseconds(5000)))
                {
                    RepeatBehavior = RepeatBehavior.Forever
                };
            // The animation targets this window, so the storyboard is begun and stopped with this
            // as the containing object, as btnPlay_Click and StopPlayMedia do.
            Storyboard.SetTarget(doubleAnimation, this);
            Storyboard.SetTargetProperty(doubleAnimation, new PropertyPath("PlayerLogo.RenderTransform.Angle"));
            mLogoRotation.Children.Add(doubleAnimation);
        }

        /// <summary>
        /// Gives the title and bottom bars translucent backgrounds (alpha 152 and 128 of 255),
        /// blurs the whole grid with radius 60 for any nonzero angle and radius 0 for zero, applies
        /// the mute state, and replaces the logo transform with a fixed rotation. SetMute
        /// dereferences mPlayer, so this needs a live player.
        /// </summary>
        public void RotatePlayer(double angle)
        {
            bottomSpace.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(128, 0, 0, 0));
            titleSpace.Background = new SolidColorBrush(System.Windows.Media.Color.FromArgb(152, 0, 107, 189));
            if (angle != 0d)
            {
                gridroot.Effect = new BlurEffect(){Radius = 60};
            }
            else
            {
                gridroot.Effect = new BlurEffect(){Radius = 0};
            }
            SetMute();
            IsMute = true;
            PlayerLogo.RenderTransform = new RotateTransform(angle);
        }

        /// <summary>
        /// The overlay is owned by this window, and its mouse moves and key presses are forwarded
        /// to this window's own handlers.
        /// </summary>
        private void InitOverlay()
        {
            mPlayerOverlay = new VideoPlayerOverlay()
            {
                Owner = this
            };
            mPlayerOverlay.Closing += MPlayerOverlay_Closing;
            mPlayerOverlay.Closed += MPlayerOverlay_Closed;
            mPlayerOverlay.MouseMove += MPlayerOverlay_MouseMove;
            mPlayerOverlay.KeyDown += MPlayerOverlay_KeyDown;
        }

        /// <summary>
        /// The overlay is minimized as it closes; the close is not cancelled.
        /// </summary>
        private void MPlayerOverlay_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (mPlayerOverlay != null)
            {
                mPlayerOverlay.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// Closes the overlay only if it has loaded, clearing Owner first, then detaches all four
        /// handlers and drops the reference.
        /// </summary>
        private void DeInitOverlay()
        {
            if (mPlayerOverlay != null)
            {
                if (mPlayerOverlay.IsLoaded)
                {
                    mPlayerOverlay.Owner = null;
                    mPlayerOverlay.Close();
                }
                mPlayerOverlay.Closing -= MPlayerOverlay_Closing;
                mPlayerOverlay.Closed -= MPlayerOverlay_Closed;
                mPlayerOverlay.MouseMove -= MPlayerOverlay_MouseMove;
                mPlayerOverlay.KeyDown -= MPlayerOverlay_KeyDown;
                mPlayerOverlay = null;
            }
        }

        /// <summary>
        /// Subscribes every player event handler, then hands the player the native handle of
        /// vlcPanel so that video renders into that panel.
        /// </summary>
        private void InitVlcPlayer()
        {
            _playerFactory = VlcCoreLoader.Manger.GetPlayerInstance();
            mPlayer = _playerFactory.CreatePlayer<IVideoPlayer>();
            mPlayer.Events.DurationChanged += Events_DurationChanged;
            mPlayer.Events.StateChanged += Events_StateChanged;
            mPlayer.Events.PlayerPositionChanged += Events_PlayerPositionChanged;
            mPlayer.Events.TimeChanged += Events_TimeChanged;
            mPlayer.Events.MediaEnded += Events_MediaEnded;
            mPlayer.Events.PlayerStopped += Events_PlayerStopped;
            mPlayer.Events.PlayerPlaying += Events_PlayerPlaying;
            mPlayer.Events.PlayerOpening += Events_PlayerOpening;
            mPlayer.Events.PlayerEncounteredError += Events_PlayerEncounteredError;
            mPlayer.Events.PlayerBuffering += Events_PlayerBuffering;
            // The panel becomes the host's child before its Handle is read and given to the
            // player.
            vlcHost.Child = vlcPanel;
            mPlayer.WindowHandle = vlcPanel.Handle;
        }

        /// <summary>
        /// Reverses InitVlcPlayer: detaches each handler, stops playback, unparents the panel,
        /// disposes the player, then disposes the factory.
        /// </summary>
        private void DeInitPlayer()
        {
            if (mPlayer != null)
            {
                mPlayer.Events.DurationChanged -= Events_DurationChanged;
                mPlayer.Events.StateChanged -= Events_StateChanged;
                mPlayer.Events.PlayerPositionChanged -= Events_PlayerPositionChanged;
                mPlayer.Events.TimeChanged -= Events_TimeChanged;
                mPlayer.Events.MediaEnded -= Events_MediaEnded;
                mPlayer.Events.PlayerStopped -= Events_PlayerStopped;
                mPlayer.Events.PlayerPlaying -= Events_PlayerPlaying;
                mPlayer.Events.PlayerOpening -= Events_PlayerOpening;
                mPlayer.Events.PlayerEncounteredError -= Events_PlayerEncounteredError;
                mPlayer.Events.PlayerBuffering -= Events_PlayerBuffering;
                mPlayer.Stop();
                vlcHost.Child = null;
                mPlayer.Dispose();
                mPlayer = null;
            }
            if (_playerFactory != null)
            {
                _playerFactory.Dispose();
            }
        }

        /// <summary>
        /// Clears Owner, detaches Closing and nulls the field, so later code such as
        /// StopPlayMedia's queued update sees no overlay.
        /// </summary>
        private void MPlayerOverlay_Closed(object sender, EventArgs e)
        {
            if (mPlayerOverlay != null)
            {
                mPlayerOverlay.Owner = null;
                mPlayerOverlay.Closing -= MPlayerOverlay_Closing;
                mPlayerOverlay = null;
            }
        }

        /// <summary>
        /// Forwarding means this window's mouse and key logic still runs while the overlay has
        /// input.
        /// </summary>
        private void MPlayerOverlay_MouseMove(object sender, MouseEventArgs e)
        {
            this.OnMouseMove(e);
        }

        private void MPlayerOverlay_KeyDown(object sender, KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            StopPlayMedia();
            Close();
        }

        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button held down, which is guaranteed here because this is
            // the MouseLeftButtonDown handler.
            DragMove();
        }

        private void btnMaxWindow_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState != WindowState.Maximized)
            {
                WindowState = WindowState.Maximized;
            }
            else
            {
                // Restores to three quarters of the working area of the screen holding the main
                // window, or to 1280×720 if there is none, then centres on the primary screen.
                // Example: a 1920×1040 working area gives 1440×780, placed at Left 240 and Top
                // 130.
                var mw = Application.Current.MainWindow;
                if (mw != null)
                {
                    var screen = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(mw).Handle);
                    Width = screen.WorkingArea.Width * 3 / 4;
                    Height = screen.WorkingArea.Height * 3 / 4;
                }
                else
                {
                    Width = 1280d;
                    Height = 720d;
                }
                Top = (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - this.Height) / 2;
                Left = (System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - this.Width) / 2;
                WindowState = WindowState.Normal;
                AdjustVlcSize();
            }
        }

        /// <summary>
        /// Sizes the panel to the window's actual width and its height minus 60, and places it at
        /// ((screenWidth − width) / 2, (screenHeight − height − 30) / 2). Example: a 1440×780
        /// window on a 1920×1080 screen gives a 1440×720 panel at (240, 135). Both scale factors
        /// are 1.0, so they change nothing.
        /// </summary>
        private void AdjustVlcSize()
        {
            if (mPlayer != null)
            {
                float fScaleX = (float)1.0;
                float fScaleY = (float)1.0;

                var dWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
                var dHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
                var fwidth = this.ActualWidth * fScaleX;
                var fheight = this.ActualHeight * fScaleY;

                vlcPanel.MinimumSize = new System.Drawing.Size((int)fwidth, (int)(fheight - 60));
                vlcPanel.Width = (int)fwidth;
                vlcPanel.Height = (int)(fheight - 60);
                vlcPanel.Location = new System.Drawing.Point((int)((dWidth - fwidth) / 2), (int)((dHeight - fheight - 30) / 2));
            }
        }

        private void sliderTimeLine_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            mIsDrag = false;
        }

        private void sliderTimeLine_DragStarted(object sender, DragStartedEventArgs e)
        {
            mIsDrag = true;
        }

        private void sliderTimeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mPlayer != null)
            {
                // Seeks only when the pointer is over the slider, media is loaded and no drag is
                // active. Position updates skip the slider while the mouse is over it, so those
                // updates never trigger a seek.
                var sliderFlg = mPlayerOverlay.sliderTimeLine.IsMouseOver;
                if ((sliderFlg)&&(mMedia != null) && (!mIsDrag))
                {
                    // The value is taken as a fraction of Maximum, times the duration. Example:
                    // value 30 of maximum 120 with duration 600000 gives a time of 150000.
                    long newTime = (long)(e.NewValue / mPlayerOverlay.sliderTimeLine.Maximum * mMediaDuration);
                    mPlayer.Time = newTime;
                    Log4.Instance.log("sliderTimeLine_ValueChanged", VlcString.DurationToString(mPlayer.Time));
                }
            }
        }

        private void sliderVolumeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mPlayer != null)
            {
                // The slider value is truncated to an int and passed straight through as the
                // player volume.
                mPlayer.Volume = (int)e.NewValue;
            }
        }

        public void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            if (mPlayer != null)
            {
                if (mPlayer.IsPlaying)
                {
                    // Pausing shows the logo and stops its spin.
                    mPlayer.PlayList.Pause();
                    PlayerLogo.Visibility = System.Windows.Visibility.Visible;
                    mLogoRotation.Stop(this);

                    OnPlayPaused();
                }
                else
                {
                    PreparePlay();
                    mIsDrag = false;
                    var am = new SelvaRa.TraningManager();
                    // The stream URL comes from StartRtspLiveStream for mFilePath. A null or empty
                    // result leaves the player idle and the UI unchanged.
                    var strFileUrl = am.StartRtspLiveStream(mFilePath);
                    if (!string.IsNullOrEmpty(strFileUrl))
                    {
                        mPlayer.PlayList.Add(strFileUrl);
                        mPlayFlg = true;
                        // Item 0 is the entry that PlayItemAt(0) starts below.
                        mMedia = mPlayer.PlayList.Items[0];
                        mPlayerOverlay.btnPlay.Content = "\uE134";
                        mPlayerOverlay.btnPlay.ToolTip = VLCPlayerResources.Pause;
                        // Duration and Length are read before playback starts;
                        // Events_DurationChanged later resets Maximum once the player reports a
                        // length.
                        mMediaDuration = mMedia.Duration;
                        mPlayerOverlay.sliderTimeLine.Value = 0;
                        mPlayerOverlay.sliderTimeLine.Maximum = mPlayer.Length;
                        mPlaying = true;
                        PlayerLogo.Visibility = System.Windows.Visibility.Visible;
                        mLogoRotation.Begin(this, true);
                        // Close, minimize and maximize are disabled while the stream plays.
                        mPlayerOverlay.btnClose.IsEnabled = false;
                        mPlayerOverlay.btnMinWindow.IsEnabled = false;
                        mPlayerOverlay.btnMaxWindow.IsEnabled = false;

                        // Blocks the UI thread for 2000 ms before item 0 is played.
                        System.Threading.Thread.Sleep(2000);
                        mPlayer.PlayList.PlayItemAt(0);
                        // Once it is detached, Events_PlayerStopped no longer runs, so the timer
                        // check is what ends playback from then on.
                        mPlayer.Events.PlayerStopped -= Events_PlayerStopped;
                    }
                }
            }
        }

        public void RtspPlay()
        {
            // Queued onto the UI thread. It plays item 0 only if the player is idle, then sets the
            // same state as btnPlay_Click without fetching a URL, sleeping or spinning the logo.
            // It relies on the playlist already holding an item.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                mIsDrag = false;
                if (mPlayer != null)
                {
                    if (!mPlayer.IsPlaying)
                    {
                        mPlayer.PlayList.PlayItemAt(0);
                    }
                    mPlayFlg = true;
                    mMedia = mPlayer.PlayList.Items[0];
                    mPlayerOverlay.btnPlay.Content = "\uE134";
                    mPlayerOverlay.btnPlay.ToolTip = VLCPlayerResources.Pause;
                    mMediaDuration = mMedia.Duration;
                    mPlayerOverlay.sliderTimeLine.Value = 0;
                    mPlayerOverlay.sliderTimeLine.Maximum = mPlayer.Length;
                    mPlaying = true;
                    mPlayerOverlay.btnClose.IsEnabled = false;
                    mPlayerOverlay.btnMinWindow.IsEnabled = false;
                    mPlayerOverlay.btnMaxWindow.IsEnabled = false;
                }
            }));
        }

        private void btnSound_Click(object sender, RoutedEventArgs e)
        {
            // Inverts the view model's Mute and applies the new value to the player. This needs
            // Window_Loaded to have run and mPlayer to be non-null.
            var flg = mMVPlayerVM.Mute;
            mMVPlayerVM.Mute = !flg;
            mPlayer.Audio.IsMute = !flg;
        }

        private void mTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (mPlayer != null)
            {
                if (mMedia != null)
                {
                    // While media is loaded and mPlaying is true, an IsRecoding value equal to "0"
                    // queues the same teardown that Events_PlayerStopped performs.
                    if (mPlayer.IsRecoding.Equals("0")&&mPlaying)
                    {
                        Dispatcher.BeginInvoke((Action)(() =>
                        {
                            StopPlayMedia();
                            this.Close();
                            // The main window must be a MainWindow for the status label and
                            // StopHDMI calls that follow.
                            var mwwin = Application.Current.MainWindow as MainWindow;
                            mwwin.lblLivePlayerStatus.Content = "0";
                            mwwin.StopHDMI(true);
                            if (mPlayerOverlay != null)
                            {
                                mPlayerOverlay.Owner = null;
                                mPlayerOverlay.Close();
                                mPlayerOverlay = null;
                            }
                            if (mEndOfPlay != null)
                                mEndOfPlay();
                            Close();
                        }));
                    }
                }
            }
        }

        public void StopPlayMedia()
        {
            if (mPlayer != null)
            {
                if (mMedia != null)
                {
                    // Stops the timer, pauses and disposes the player, clears the fields and
                    // resets IsMute. Any exception in this block is swallowed, so the UI reset
                    // below still runs.
                    try
                    {
                        mTimer.Stop();
                        mPlayer.PlayList.Pause();
                        mPlayer.Dispose();
                        mPlayer = null;
                        mMedia = null;
                        mPlayFlg = false;

                        if (IsMute == true )
                        {
                            IsMute = false; 
                        }

                    }
                    catch
                    {

                    }
                    // The button reset is queued and checks the overlay for null, because teardown
                    // code may have cleared it before this runs.
                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        if (mPlayerOverlay != null)
                        {
                            mPlayerOverlay.btnPlay.Content = "\uE136";
                            mPlayerOverlay.btnPlay.ToolTip = VLCPlayerResources.Play;
                        }
                        PlayerLogo.Visibility = System.Windows.Visibility.Visible;
                    }));
                    mLogoRotation.Stop(this);
                }
            }

            //停止全屏课堂直播流媒体
            var am = new SelvaRa.TraningManager();
            am.StopLiveStream();
            // mPlayer was nulled above whenever media was loaded, so SetMute only runs here when
            // no media had been loaded.
            if (IsLivePlayer && mPlayer != null)
                SetMute();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The play button is made non-focusable and borderless. The volume slider, timeline
            // drag handlers and thumb MouseEnter are wired only on Loaded, so they do nothing
            // before then.
            var btn = mPlayerOverlay.btnPlay as Button;
            if (btn != null)
            {
                btn.Focusable = false;
                btn.BorderThickness = new Thickness(0);
            }
            mMVPlayerVM = new MVPlayerViewModel();
            mPlayerOverlay.sliderVolumeLine.ValueChanged += sliderVolumeLine_ValueChanged;
            mPlayerOverlay.sliderTimeLine.DragStarted += sliderTimeLine_DragStarted;
            mPlayerOverlay.sliderTimeLine.DragCompleted += sliderTimeLine_DragCompleted;
            mPlayerOverlay.thumb.MouseEnter += thumb_MouseEnter;
        }

        /// <summary>
        /// During a drag, entering the thumb seeks to the slider's current fraction of
        /// mMediaDuration; this is the only seek path while mIsDrag is set.
        /// </summary>
        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            if (mPlayer != null)
            {
                if (mIsDrag)
                {
                    if (mMedia != null)
                    {
                        long newTime = (long)(mPlayerOverlay.sliderTimeLine.Value / mPlayerOverlay.sliderTimeLine.Maximum * mMediaDuration);
                        mPlayer.Time = newTime;
                    }
                }
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Minimizing this window also minimizes the overlay; any other state is recorded in
        /// currentWindowState.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState != WindowState.Minimized)
            {
                currentWindowState = WindowState;
            }
            else
            {
                if (mPlayerOverlay != null)
                {
                    mPlayerOverlay.WindowState = WindowState.Minimized;
                }
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
        }

        private void Events_PlayerBuffering(object sender, MediaPlayerBuffering e)
        {
        }

        private void Events_PlayerEncounteredError(object sender, EventArgs e)
        {

        }

        private void Events_PlayerOpening(object sender, EventArgs e)
        {
        }

        private void Events_PlayerPlaying(object sender, EventArgs eventArgs)
        {

        }

        /// <summary>
        /// Raised off the UI thread, so the teardown is marshalled. It stops media, closes this
        /// window, sets the main window's live status label to "0", calls StopHDMI(true), closes
        /// the overlay, invokes EndOfPlay, then closes again.
        /// </summary>
        private void Events_PlayerStopped(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                StopPlayMedia();
                this.Close();
                var mwwin = Application.Current.MainWindow as MainWindow;
                mwwin.lblLivePlayerStatus.Content = "0";
                mwwin.StopHDMI(true);
                if (mPlayerOverlay != null)
                {
                    mPlayerOverlay.Owner = null;
                    mPlayerOverlay.Close();
                    mPlayerOverlay = null;
                }
                if (mEndOfPlay != null)
                    mEndOfPlay();
                this.Close();
            }));
        }

        private void Events_MediaEnded(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The first time change after start hides the logo and stops its spin; later changes find
        /// it hidden and do nothing.
        /// </summary>
        private void Events_TimeChanged(object sender, MediaPlayerTimeChanged e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                if (PlayerLogo.Visibility == System.Windows.Visibility.Visible)
                {
                    PlayerLogo.Visibility = System.Windows.Visibility.Hidden;
                    mLogoRotation.Stop(this);
                }
            }));
        }

        /// <summary>
        /// The slider is left alone while the mouse is over it. Otherwise it shows the player Time,
        /// or during a drag the position fraction times Maximum; for example, 0.25 × 600000 gives
        /// 150000.
        /// </summary>
        private void Events_PlayerPositionChanged(object sender, MediaPlayerPositionChanged e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                if (mPlayerOverlay.sliderTimeLine.IsMouseOver == false)
                {
                    if (!mIsDrag)
                        mPlayerOverlay.sliderTimeLine.Value = (double)mPlayer.Time;
                    else
                        mPlayerOverlay.sliderTimeLine.Value = (double)(e.NewPosition * mPlayerOverlay.sliderTimeLine.Maximum);
                }
            }));
        }

        private void Events_StateChanged(object sender, MediaStateChange e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
            }));
        }

        /// <summary>
        /// Sets Maximum from the player Length and starts the timer, so the IsRecoding check begins
        /// only after a duration is reported.
        /// </summary>
        private void Events_DurationChanged(object sender, MediaDurationChange e)
        {
            Dispatcher.BeginInvoke((Action)(() =>
            {
                mPlayerOverlay.sliderTimeLine.Maximum = mPlayer.Length;
                mTimer.Start();
            }));
        }

        /// <summary>
        /// Copies IsMute into the player's audio mute. It dereferences mPlayer, so callers need a
        /// live player.
        /// </summary>
        public void SetMute()
        {
            if (IsMute)
            {
                mPlayer.Audio.IsMute = true;
            }
            else
            {
                mPlayer.Audio.IsMute = false;
            }
        }
    }
}
