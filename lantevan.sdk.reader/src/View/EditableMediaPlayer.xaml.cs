/*
 * A WPF window that plays one media file through an mpv-backed player control and lets the user
 * mark a start and end point to trim it. The Loaded handler wires the sliders and player events
 * and then loads the file. When loading finishes, Player_MediaLoaded moves onto the UI thread
 * through the Dispatcher, sets the range from PlayerPara's StartTime and EndTime, and only then
 * subscribes to position updates. RangeStart, RangeEnd, the time slider and the player position
 * all share one scale in milliseconds, and playback is kept inside the range by StartPlay and
 * Player_PositionChanged. Confirming writes the floored range back into PlayerPara, raises
 * OnOkClick and closes the window, and closing disposes the player.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Mpv.NET.API;
using Mpv.NET.Player;
using lantevan.sdk.models;
using lantevan.sdk.utility.View;

namespace lantevan.sdk.reader.View
{
    public partial class EditableMediaPlayer : SDKBaseWindow, INotifyPropertyChanged
    {
        #region data
        /// <summary>
        /// Starting volume for the player and the volume slider, and the first value restored when
        /// the sound button unmutes.
        /// </summary>
        private static readonly int DEFAULT_VOL = 100;
        /// <summary>
        /// True while the time slider thumb is dragged; it makes slider changes seek the player and
        /// stops position updates from overwriting the slider.
        /// </summary>
        private bool mIsDrag;
        /// <summary>
        /// Media length in milliseconds from MediaSource.Duration, or 0 when no duration is
        /// reported.
        /// </summary>
        private double mMediaDuration;
        /// <summary>
        /// Volume restored by the sound button on unmute; it is saved from the player each time the
        /// button mutes.
        /// </summary>
        private int mMuteVol;
        private PlayerPara mPlayerPara;
        /// <summary>
        /// Raised with the updated PlayerPara when the user confirms the cut range.
        /// </summary>
        internal SELMELIO.Utilities.EventHandler<PlayerPara> OnOkClick;
        /// <summary>
        /// Keeps the thumb MouseEnter handler from being attached more than once.
        /// </summary>
        private bool mIsAddThumbEvent;
        /// <summary>
        /// While true, the RangeStart and RangeEnd setters still notify bindings but skip StopPlay,
        /// so code-driven range changes do not pause playback.
        /// </summary>
        private bool mSupressNotification;
        private PlaybackSpeed mSpeed;
        private bool mCutPanelVisible;
        private double mRangeStart;
        private double mRangeEnd;
        private double mRangeMax;

        public PlaybackSpeedList SpeedList { get; }
        public PlaybackSpeed Speed
        {
            get { return mSpeed; }
            // A new speed is applied to the player at once, provided the media is already loaded.
            set { mSpeed = value; SetPlayerSpeed(); }
        }

        public bool CutPanelVisible
        {
            get { return mCutPanelVisible; }
            set { mCutPanelVisible = value; OnPropertyChanged(); }
        }

        public double RangeStart
        {
            get { return mRangeStart; }
            // Outside suppressed updates, any change to the start pauses playback.
            set { mRangeStart = value; OnPropertyChanged(); if (mSupressNotification) return; StopPlay(); }
        }
        public double RangeEnd
        {
            get { return mRangeEnd; }
            set { mRangeEnd = value; OnPropertyChanged(); if (mSupressNotification) return; StopPlay(); }
        }

        public double RangeMax
        {
            get { return mRangeMax; }
            set { mRangeMax = value; OnPropertyChanged(); }
        }
        #endregion

        /// <summary>
        /// Range values stay at a 0 to 100 placeholder until Player_MediaLoaded replaces them with
        /// real millisecond bounds.
        /// </summary>
        private EditableMediaPlayer()
        {
            this.mMuteVol = DEFAULT_VOL;
            SpeedList = new PlaybackSpeedList()
            {
                new PlaybackSpeed(){Caption="正常",Value=1,IsSelected=true},
                new PlaybackSpeed(){Caption="1.5 X",Value=1.5},
                new PlaybackSpeed(){Caption="2 X",Value=2},
                new PlaybackSpeed(){Caption="3 X",Value=3}
            };
            this.mRangeEnd = 100;
            this.mRangeMax = 100;
            this.InitializeComponent();
            this.ExcuteMethodOnClosing += this.ClosingMethod;
            this.ShowSDKMessageMethod = this.SendSDKMessage;
            this.Loaded += this.EditableMediaPlayer_Loaded;
            // The window is its own binding source, and PropertyChanged is raised for the
            // cut-panel and range properties.
            this.DataContext = this;
        }

        public EditableMediaPlayer(PlayerPara playerPara) : this()
        {
            // A null argument becomes a default PlayerPara, so later reads of Title, FilePath and
            // the other settings need no null checks.
            this.mPlayerPara = playerPara == null ? new PlayerPara() : playerPara;
        }

        private void EditableMediaPlayer_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Handlers are wired before the player loads the file; any failure here is logged
                // and the window closes.
                this.InitController();
                this.InitPlayer();
                this.AdjustPlayerSize();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                this.Close();
            }
        }

        private void InitController()
        {
            this.lblTitle.Text = this.mPlayerPara.Title;
            this.sliderVolumeLine.Value = DEFAULT_VOL;
            this.sliderVolumeLine.ValueChanged += this.sliderVolumeLine_ValueChanged;
            this.sliderTimeLine.ValueChanged += this.sliderTimeLine_ValueChanged;
            // Drag events come from the Thumb inside the slider template and bubble up, so they
            // are subscribed with AddHandler on the slider.
            this.sliderTimeLine.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(sliderTimeLine_DragStarted));
            this.sliderTimeLine.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(sliderTimeLine_DragCompleted));
        }

        private void InitPlayer()
        {
            // Keeps the media loaded when playback reaches the end, so Player_MediaFinished can
            // still seek back to RangeStart.
            this.media.Player.KeepOpen = KeepOpen.Yes;
            this.media.Player.Volume = DEFAULT_VOL;
            this.media.Player.MediaLoaded += this.Player_MediaLoaded;
            this.media.Player.MediaFinished += this.Player_MediaFinished;
            this.media.Player.MediaStartedBuffering += Player_MediaStartedBuffering;
            this.media.Player.MediaEndedBuffering += Player_MediaEndedBuffering;
            this.media.Player.LogLevel = MpvLogLevel.None;
            this.media.Player.MediaError += this.Player_MediaError;
            this.media.Player.API.LogMessage += this.Player_LogMessage;
            this.media.Player.Load(this.mPlayerPara.FilePath,false);
        }

        private void ClosingMethod()
        {
            this.DisposeMedia();
        }

        private void Player_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Escape closes the window; Space toggles play and pause through the same path as the
            // play button.
            if (e.Key == Key.Escape)
                this.btnClose_Click(sender, null);

            if (e.Key == Key.Space)
                this.btnPlay_Click(null, null);
        }

        private void btnClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            base.Close();
        }

        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click on the title bar toggles maximize; a single press drags the window.
            if (e.ClickCount == 2)
            {
                this.btnMaxWindow_Click(sender, e);
                return;
            }
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }

        private void AdjustPlayerSize()
        {
        }
        
        private void btnMaxWindow_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.WindowState != WindowState.Maximized)
            {
                this.WindowState = WindowState.Maximized;
            }
            else
            {
                this.WindowState = WindowState.Normal;
            }
        }

        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            // Runs when the button is held without mouse capture, as when a click on the track has
            // jumped the thumb under the pointer. The handler then seeks to the slider value with
            // ValueChanged detached, and finally reattaches it even if the seek throws.
            if (e.LeftButton == MouseButtonState.Pressed && e.MouseDevice.Captured == null)
            {
                try
                {
                    this.sliderTimeLine.ValueChanged -= this.sliderTimeLine_ValueChanged;
                    var newPosition = TimeSpan.FromMilliseconds(this.sliderTimeLine.Value);
                    this.media.Player.Time = newPosition;
                }
                finally
                {
                    this.sliderTimeLine.ValueChanged += this.sliderTimeLine_ValueChanged;
                }
            }
        }

        private void sliderTimeLine_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            this.mIsDrag = false;
        }

        private void sliderTimeLine_DragStarted(object sender, DragStartedEventArgs e)
        {
            this.mIsDrag = true;
        }

        private void sliderTimeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The Track part exists only after the template is applied, so the thumb handler is
            // attached on the first value change where it can be found.
            if (this.mIsAddThumbEvent == false && this.sliderTimeLine.Template.FindName("PART_Track", this.sliderTimeLine) != null)
            {
                this.mIsAddThumbEvent = true;
                (this.sliderTimeLine.Template.FindName("PART_Track", this.sliderTimeLine) as Track).Thumb.MouseEnter += this.thumb_MouseEnter;
            }
            // Only user drags seek; Player_PositionChanged sets the slider while mIsDrag is false,
            // so its updates never seek back.
            if (mIsDrag)
            {
                var newPosition = TimeSpan.FromMilliseconds(e.NewValue);
                this.media.Player.Time = newPosition;
            }
        }

        private void sliderVolumeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            Storyboard stb = null;
            // The slider value is truncated to an int; zero mutes the player and plays the mute
            // storyboard.
            var vol = (int)e.NewValue;
            if (vol == 0)
            {
                this.media.Player.Volume = 0;
                if ((stb = this.TryFindResource("VolMuteState") as Storyboard) != null)
                    stb.Begin();
            }
            else
            {
                this.media.Player.Volume = vol;
                if ((stb = this.TryFindResource("VolOpenState") as Storyboard) != null)
                    stb.Begin();
            }
        }

        private void Player_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is Grid || e.OriginalSource is Image)
                this.btnPlay_Click(null, null);
        }

        public void StartPlay()
        {
            if (!this.media.Player.IsMediaLoaded)
                return;
            if (this.media.Player.IsPlaying)
                return;

            // Playback restarts from RangeStart when the position is outside the range; for
            // example, with a range of 2000 to 5000 and a position of 5000, play resumes at 2000.
            if(this.media.Player.Time.TotalMilliseconds < this.RangeStart|| this.media.Player.Time.TotalMilliseconds >= this.RangeEnd)
                this.media.Player.Time = TimeSpan.FromMilliseconds(this.RangeStart);

            this.media.Player.Resume();
            Storyboard stb = null;
            if ((stb = this.TryFindResource("PlayState") as Storyboard) != null)
                stb.Begin();

        }

        public void StopPlay()
        {
            // The stop storyboard runs even when already paused, so the buttons always show the
            // stopped state.
            Storyboard stb = null;
            if ((stb = this.TryFindResource("StopState") as Storyboard) != null)
                stb.Begin();

            if (!this.media.Player.IsPlaying)
                return;
            this.media.Player.Pause();
        }

        private void btnPlay_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this.media.Player.IsPlaying)
            {
                this.StopPlay();
                return;
            }

            this.StartPlay();
        }

        private void btnSound_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Detached so that setting the slider below does not re-enter
                // sliderVolumeLine_ValueChanged. For example, muting at volume 60 saves 60 and
                // moves the slider to 0, and the next click restores 60 to both.
                this.sliderVolumeLine.ValueChanged -= this.sliderVolumeLine_ValueChanged;
                Storyboard stb = null;
                if (this.media.Player.Volume == 0)
                {
                    this.media.Player.Volume = this.mMuteVol;
                    this.sliderVolumeLine.Value = this.mMuteVol;
                    if ((stb = this.TryFindResource("VolOpenState") as Storyboard) != null)
                        stb.Begin();
                    return;
                }

                this.mMuteVol = this.media.Player.Volume;
                this.sliderVolumeLine.Value = 0;
                this.media.Player.Volume = 0;
                if ((stb = this.TryFindResource("VolMuteState") as Storyboard) != null)
                    stb.Begin();
            }
            finally
            {
                this.sliderVolumeLine.ValueChanged += this.sliderVolumeLine_ValueChanged;
            }
        }

        private void SetPlayerSpeed()
        {
            // A speed chosen before the media loads, or equal to the current speed, is not applied
            // by this call.
            if (Speed != null && this.media.Player.IsMediaLoaded && Speed.Value != this.media.Player.Speed)
                this.media.Player.Speed = Speed.Value;
        }

        private void Player_MediaEndedBuffering(object sender, EventArgs e)
        {
            // Buffering events are posted to the UI thread before the caching indicator is
            // touched.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.tbCache.Visibility == Visibility.Visible)
                    this.tbCache.Visibility = Visibility.Hidden;
            }));
        }

        private void Player_MediaStartedBuffering(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.tbCache.Visibility != Visibility.Visible)
                    this.tbCache.Visibility = Visibility.Visible;
            }));
        }

        private void Player_LogMessage(object sender, MpvLogMessageEventArgs e)
        {
            // Each mpv log message is written to the log at error level.
            LogHelper.Instance.Error(e.Message.Text);
        }

        private void Player_MediaError(object sender, EventArgs e)
        {
            LogHelper.Instance.Error("文件[" + this.mPlayerPara.FilePath + "]播放失败.");
            // The error tip is shown on the UI thread through BeginInvoke.
            this.Dispatcher.BeginInvoke(new Action(() => { this.txtErrTip.Visibility = Visibility.Visible; }));
        }

        private void Player_MediaFinished(object sender, EventArgs e)
        {
            // When called from another thread, the method re-posts itself to the UI thread and
            // returns.
            if (!this.CheckAccess())
            {
                this.Dispatcher.BeginInvoke(new Action(() => { Player_MediaFinished(sender, e); }));
                return;
            }
            // Either the window closes, or playback pauses and rewinds to RangeStart, ready to
            // play the same range again.
            if (this.mPlayerPara.CloseWhenPlayCompleted)
            {
                this.Close();
                return;
            }
			 this.StopPlay();
            this.media.Player.Time = TimeSpan.FromMilliseconds(this.RangeStart);
        }

        private void Player_PositionChanged(object sender, MpvPlayerPositionChangedEventArgs e)
        {
            // Reaching RangeEnd counts as the end of the media; this is what stops playback at the
            // cut end.
            if (e.NewPosition.TotalMilliseconds >= this.RangeEnd)
            {
                this.Player_MediaFinished(null, null);
                return;
            }

            // Invoke blocks the calling thread until the time text and, unless a drag is under
            // way, the slider are updated.
            this.Dispatcher.Invoke(new Action(() =>
             {
                 this.tbPassedTime.Text = e.NewPosition.ToString(@"hh\:mm\:ss");
                 if (!this.mIsDrag)
                     this.sliderTimeLine.Value = e.NewPosition.TotalMilliseconds;
             }));
        }

        private void Player_MediaLoaded(object sender, EventArgs e)
        {
            // A missing duration becomes 0, which leaves the slider and the range with a maximum
            // of 0.
            this.mMediaDuration = this.media.MediaSource.Duration ?? 0;
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.RangeMax = this.mMediaDuration;
                this.sliderTimeLine.Maximum = this.mMediaDuration;
                try
                {
                    mSupressNotification = true;
                    double pStart;
                    // The start is accepted only when strictly between 0 and the duration; with a
                    // duration of 10000, "1500" gives 1500, while "abc" or "12000" give 0.
                    if (double.TryParse(this.mPlayerPara.StartTime, out pStart) && pStart > 0 && pStart < this.mMediaDuration)
                    {
                        this.RangeStart = pStart;
                    }
                    else
                    {
                        this.RangeStart = 0;
                    }
                    double pEnd;
                    // The end must exceed the parsed start and be below the duration; otherwise
                    // the range runs to the full length. For example, "8000" against a start of
                    // 1500 and a duration of 10000 gives 8000.
                    if (double.TryParse(this.mPlayerPara.EndTime, out pEnd) && pEnd > pStart && pEnd < this.mMediaDuration)
                    {
                        this.RangeEnd = pEnd;
                    }
                    else
                    {
                        this.RangeEnd = this.mMediaDuration;
                    }
                    this.tbSumTime.Text = TimeSpan.FromMilliseconds(this.mMediaDuration).ToString(@"hh\:mm\:ss");
                    // Seeks to the range start, so the first play begins inside the range.
                    this.media.Player.Time = TimeSpan.FromMilliseconds(this.RangeStart);
                }
                finally
                {
                    // Cleared in finally so later user edits to the range pause playback again
                    // even if parsing or seeking throws.
                    mSupressNotification = false;
                }
               

                // Autoplay starts only after the range is set, so StartPlay checks the final
                // bounds.
                if (this.mPlayerPara.PlayWhenLoaded)
                    this.StartPlay();

                // Position updates are subscribed only after the range is known, so
                // Player_PositionChanged never compares against the placeholder RangeEnd of 100.
                this.media.Player.PositionChanged += Player_PositionChanged;

                this.tbCache.Visibility = Visibility.Collapsed;
            }));
        }

        private void btnSetStart_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                mSupressNotification = true;
                var pPosition = this.media.Player.Time.TotalMilliseconds;
                // A new start past the current end resets the end to RangeMax to keep the range
                // ordered; for example, setting the start at 7000 with an end of 5000 moves the
                // end to the full length.
                if (pPosition > this.RangeEnd)
                {
                    this.RangeEnd = this.RangeMax;
                }
                // The start is taken from the player's current position.
                this.RangeStart = pPosition;
            }
            finally
            {
                mSupressNotification = false;
            }
        }

        private void btnSetEnd_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                mSupressNotification = true;
                var pPosition = this.media.Player.Time.TotalMilliseconds;
                // A new end before the current start resets the start to 0, for the same ordering
                // reason.
                if (pPosition < this.RangeStart)
                {
                    this.RangeStart = 0;
                }
                this.RangeEnd = pPosition;
				// StopPlay is called here directly because suppression skips the call in the
				// RangeEnd setter.
				this.StopPlay();		
            }
            finally
            {
                mSupressNotification = false;
            }
        }

        /// <summary>
        /// 完成剪切调整
        /// </summary>
        private void btnSetCompleted_Click(object sender, RoutedEventArgs e)
        {
            // Bounds are floored to whole milliseconds before being written back as strings; for
            // example, 1234.9 becomes "1234".
            this.mPlayerPara.StartTime = this.GetLongValue(this.RangeStart).ToString();
            this.mPlayerPara.EndTime = this.GetLongValue(this.RangeEnd).ToString();
            this.OnOkClick?.Invoke(sender,this.mPlayerPara);
            this.Close();
        }

        private void SendSDKMessage(ToastInfo obj)
        {
            MessageBus.Default.Send(obj, SELMELIO.LantevanUtility.SdkConstants.MESSAGEBUS_TOKEN_INNERBOOK);
        }

        private long GetLongValue(object time)
        {
            // The value goes through ToString and double.Parse, both using the current culture,
            // then is floored.
            return (long)Math.Floor(double.Parse(time.ToString()));
        }

        private void DisposeMedia()
        {
            // Position updates are unsubscribed before the player stops and is disposed, so no
            // further callbacks reach the window.
            this.media.Player.PositionChanged -= this.Player_PositionChanged;
            this.media.Stop();
            this.media.Dispose();
        }
        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            // Copying the delegate to a local means a handler removed on another thread between
            // the null check and the call cannot cause a null reference.
            var handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
