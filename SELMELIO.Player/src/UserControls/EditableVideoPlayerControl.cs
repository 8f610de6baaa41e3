/*
 * A WPF control plays one media file through an mpv-backed player and lets the user mark a start
 * and an end on a range slider. It then writes those times, and in some modes the chosen speed,
 * into the PlayerPara passed to the constructor and raises OnOkClick. The constructor wires the
 * mpv events and slider handlers, and Loaded fills the speed list and starts playback. Most mpv
 * events arrive off the UI thread, so their handlers go through Dispatcher.Invoke before touching
 * controls. The flags mIsDrag and mIsPositionUpdate keep playback position reports and user seeks
 * on the timeline slider from triggering each other.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SELMELIO.Models;
using SELMELIO.Players.Extensions;
using SELMELIO.Windows.Enums;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Mpv.NET.API;
using Mpv.NET.Player;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Threading;
using SELMELIO.Logs;
namespace SELMELIO.Player.Players.UserControls
{
    /// <summary>
    /// EditableVideoPlayerControl.xaml 的交互逻辑
    /// </summary>
    public partial class EditableVideoPlayerControl : UserControl, INotifyPropertyChanged
    {

        #region 常数
        /// <summary>
        /// StartPlay applies this volume each time it opens the file, together with clearing Mute.
        /// </summary>
        private static readonly int DEFAULT_VOL = 100;
        #endregion

        #region 私有字段

        private Window mOwnerWin;
        /// <summary>
        /// True from DragStarted to DragCompleted; while set, Player_PositionChanged leaves the
        /// timeline slider alone so the thumb stays where the user holds it.
        /// </summary>
        private bool mIsDrag = false;
        /// <summary>
        /// Set only around the programmatic slider update in Player_PositionChanged, so
        /// sliderTimeLine_ValueChanged can tell a playback report from a user change.
        /// </summary>
        private bool mIsPositionUpdate = false;
        private double mMediaDuration = 0;
        /// <summary>
        /// Volume captured by btnSound_Click when muting and restored on unmute; it is meaningful
        /// only after a mute has happened.
        /// </summary>
        private int mMuteVol;
        /// <summary>
        /// Supplies the file path to StartPlay and receives the start, end and speed values in
        /// CutMedia.
        /// </summary>
        private PlayerPara mPlayerPara;

        /// <summary>
        /// Raised by CutMedia with this control's type and the updated mPlayerPara; CutMedia does
        /// nothing with the times when no handler is attached.
        /// </summary>
        internal SELMELIO.Utilities.EventHandler<PlayerPara> OnOkClick;
        #endregion

        #region 公共属性

        /// <summary>
        /// Records whether InitController found the slider thumb and attached its handler, so
        /// Unloaded detaches only in that case.
        /// </summary>
        private bool mIsAddThumbEvent = false;
        private bool mSupressNotification;
        /// <summary>
        /// Backing list for SpeedList; Loaded adds one speed button item per entry.
        /// </summary>
        private readonly PlayBackSpeedList dv = new PlayBackSpeedList();

        public PlayBackSpeedList SpeedList
        {
            get
            {
                return dv;
            }
        }

        private PlayBackSpeed mSpeed;
        /// <summary>
        /// Read by SetPlayerSpeed and CutMedia; the setter raises no change notification, so
        /// bindings do not see changes made from code.
        /// </summary>
        public PlayBackSpeed Speed
        {
            get
            {
                return this.mSpeed;
            }
            set
            {
                this.mSpeed = value;
            }
        }

        private bool mCutPanelVisible;
        /// <summary>
        /// Plain stored value; the setter raises no change notification.
        /// </summary>
        public bool CutPanelVisible
        {
            get
            {
                return this.mCutPanelVisible;
            }
            set
            {
                this.mCutPanelVisible = value;
            }
        }

        private double mRangeStart;
        /// <summary>
        /// btnSetCompleted_Click writes the backing field directly, bypassing this setter.
        /// </summary>
        public double RangeStart
        {
            get
            {
                return this.mRangeStart;
            }
            set
            {
                this.mRangeStart = value;
            }
        }

        private double mRangeEnd;
        public double RangeEnd
        {
            get
            {
                return this.mRangeEnd;
            }
            set
            {
                this.mRangeEnd = value;
            }
        }

        private double mRangeMax;
        /// <summary>
        /// Player_MediaLoaded fills the backing field with the media duration in seconds.
        /// </summary>
        public double RangeMax
        {
            get
            {
                return this.mRangeMax;
            }
            set
            {
                this.mRangeMax = value;
            }
        }

        #endregion

        #region External API

        //播放器前台实例
        internal static EditableVideoPlayerControl Instance;

        /// <summary>
        /// Only builds the XAML tree; it neither sets Instance nor wires the player, so a control
        /// built this way cannot play.
        /// </summary>
        private EditableVideoPlayerControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// mPlayerPara is assigned last, so nothing before it may read it; its first users are
        /// ApplyMaskAndAdjustSize and StartPlay in Loaded. Instance always points at the most
        /// recently constructed control.
        /// </summary>
        public EditableVideoPlayerControl(PlayerPara playerPara)
        {
            InitializeComponent();
            Instance = this;
            InitPlayer();
            InitController();
            DataContext = this;
            mPlayerPara = playerPara;
        }

        #endregion

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Loaded calls this with no argument, so CallerMemberName fills in
        /// "EditableMediaPlayer_Loaded" as the property name.
        /// </summary>
        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region Player Controller
        /// <summary>
        /// FindThumb returns null when the slider has no thumb yet; in that case no tooltip handler
        /// is attached and mIsAddThumbEvent stays false.
        /// </summary>
        private void InitController()
        {
            var sliderThumb = SELMELIO.Players.Extensions.SliderExtensions.FindThumb(sliderTimeLine);
            if (sliderThumb is null)
                return;
            sliderThumb.MouseEnter += new MouseEventHandler(this.thumb_MouseEnter);
            mIsAddThumbEvent = true;
        }
        #endregion

        #region Player Event
        private void EditableMediaPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            // The owner window is looked up here rather than in the constructor because the
            // control is only in a window once loaded; gridTitle_MouseLeftButtonDown uses it for
            // dragging.
            this.mOwnerWin = Window.GetWindow(this);

            Style toolTipStyle = new Style(typeof(ToolTip));
            toolTipStyle.Setters.Add(new Setter(System.Windows.Controls.ToolTip.BackgroundProperty, System.Windows.Media.Brushes.Black));
            toolTipStyle.Setters.Add(new Setter(System.Windows.Controls.ToolTip.ForegroundProperty, System.Windows.Media.Brushes.White));
            System.Windows.Media.TextOptions.SetTextRenderingMode(this, System.Windows.Media.TextRenderingMode.ClearType);
            this.Resources[typeof(ToolTip)] = toolTipStyle;
            mPlayerPara.ApplyMaskAndAdjustSize(this.gridroot, SizeType.Both);

            mSupressNotification = true;
            // Labels come from the index rather than the speed values: a list of three entries
            // yields "1X", "2X" and "3X".
            for (int j = 0; j < SpeedList.Count; j++)
            {
                lstSpeed.Items.Add(new { IndexString = (j + 1).ToString() + "X" });
            }
            OnPropertyChanged();
            // Playback starts only after mPlayerPara has been applied to the layout.
            StartPlay();
        }

        private void EditableVideoPlayerControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // A new delegate for the same method and target compares equal to the attached one, so
            // this removal detaches the handler added in InitController.
            if (mIsAddThumbEvent)
                SELMELIO.Players.Extensions.SliderExtensions.FindThumb(sliderTimeLine).MouseEnter -= new MouseEventHandler(this.thumb_MouseEnter);
        }

        private void ClosingMethod()
        {
            StopPlay();
        }

        private void InitPlayer()
        {
            // These mpv options are set before StartPlay opens the file, so they apply to it.
            media.Player.API.SetStrProperty("vd-lavc-skiploopfilter", "all");
            media.Player.API.SetStrProperty("target-colorspace-hint", "yes");
            media.Player.API.SetStrProperty("non-local-stream-cache", "1");
            media.Player.API.SetStrProperty("stream-cache-pause-at", "1");
            media.Player.MediaError += new EventHandler(this.Player_MediaError);
            media.Player.MediaLoaded += new EventHandler(this.Player_MediaLoaded);
            media.Player.MediaStartedBuffering += new EventHandler(this.Player_MediaStartedBuffering);
            media.Player.MediaEndedBuffering += new EventHandler(this.Player_MediaEndedBuffering);
            media.Player.MediaFinished += new EventHandler(this.Player_MediaFinished);
            media.Player.LogMessage += new System.EventHandler<MpvLogMessageEventArgs>(this.Player_LogMessage);
            media.Player.PositionChanged += new System.EventHandler<MpvPlayerPositionChangedEventArgs>(this.Player_PositionChanged);
            sliderTimeLine.ValueChanged += new RoutedPropertyChangedEventHandler<double>(this.sliderTimeLine_ValueChanged);
            sliderTimeLine.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(this.sliderTimeLine_DragStarted));
            sliderTimeLine.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(this.sliderTimeLine_DragCompleted));
            sliderVolumeLine.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sliderVolumeLine_ValueChanged);
            this.PreviewKeyDown += new KeyEventHandler(Player_KeyDown);
        }

        /// <summary>
        /// After Dispose the player must not be used again; CutMedia and btnClose_Click call this
        /// only when the player is playing or paused.
        /// </summary>
        private void DisposeMedia()
        {
            this.imgStart.Visibility = Visibility.Collapsed;
            this.borderMediaCut.Visibility = Visibility.Collapsed;
            media.Player.Stop();
            media.Player.KeepOpen = KeepOpen.Always;
            media.Player.Dispose();
        }

        private void Player_KeyDown(object sender, KeyEventArgs e)
        {
            // This tests whether Space is currently held rather than checking e.Key, so any key
            // pressed while Space is down also toggles playback.
            if (Keyboard.IsKeyDown(Key.Space))
            {
                // The event args are null, which btnPlay_Click never reads.
                btnPlay_Click(btnPlay, null);
            }
        }

        private void Player_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse press on the control dismisses the error text shown by Player_MediaError.
            if (this.txtErrTip.Visibility == Visibility.Visible)
            {
                this.txtErrTip.Visibility = Visibility.Collapsed;
            }
        }

        private void Player_PositionChanged(object sender, MpvPlayerPositionChangedEventArgs e)
        {
            // Invoke blocks the mpv event thread until the UI thread has applied the update.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                if (this.mIsDrag)
                    return;
                // Setting Value also raises sliderTimeLine_ValueChanged; the flag keeps it from
                // seeking to the same position.
                this.mIsPositionUpdate = true;
                // For example, a report of 75.4 seconds moves the slider to 75.4 without the
                // ValueChanged handler seeking back to it.
                this.sliderTimeLine.Value = e.NewPosition.TotalSeconds;
                this.mIsPositionUpdate = false;
                this.tbPassedTime.Text = e.NewPosition.ShortForamt();
            }));
        }

        private void Player_MediaLoaded(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                // With no duration known, the sliders keep their previous maximum.
                if (media.Player.Duration != null)
                {
                    this.mRangeMax = media.Player.Duration ?? 0;
                    // The higher thumb is placed at the end, so the initial selection spans the
                    // whole file; for a 90-second file both sliders get a maximum of 90.
                    this.rngSlider.Maximum = this.rngSlider.HigherValue = this.mRangeMax;
                    this.sliderTimeLine.Maximum = this.mRangeMax;
                    this.tbSumTime.Text = TimeSpan.FromSeconds(this.mRangeMax).ShortForamt();
                }
            }));
        }

        private void Player_MediaFinished(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                // This restores the play button, which a buffering start may have disabled.
                this.btnPlay.IsEnabled = true;
            }));
        }

        private void Player_MediaError(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                this.txtErrTip.Visibility = Visibility.Visible;
            }));
        }

        /// <summary>
        /// This handler is not marshalled to the UI thread; it only writes to the debug output.
        /// </summary>
        private void Player_LogMessage(object sender, MpvLogMessageEventArgs e)
        {
            // Only messages ending in a newline are written, with everything from the last newline
            // on removed; other messages are dropped.
            if (e.Text.EndsWith("\n"))
            {
                Debug.WriteLine(e.Text.Substring(0, e.Text.LastIndexOf('\n')));
            }
        }

        /// <summary>
        /// The mpv buffering events are marshalled to the UI thread, like the other player events.
        /// </summary>
        private void Player_MediaStartedBuffering(object sender, EventArgs e)
        {
            // Playback is paused and the play button disabled while the cache fills, and the cache
            // notice is shown.
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                this.media.Player.Pause();
                btnPlay.IsEnabled = false;
                this.tbCache.Visibility = Visibility.Visible;
            }));
        }

        private void Player_MediaEndedBuffering(object sender, EventArgs e)
        {
            this.Dispatcher.Invoke(new System.Action(() =>
            {
                // Playback resumes here whatever the play state was before buffering began.
                this.media.Player.Play();
                btnPlay.IsEnabled = true;
                this.tbCache.Visibility = Visibility.Collapsed;
            }));
        }
        #endregion

        #region Button Ctrl

        private void btnSound_Click(object sender, RoutedEventArgs e)
        {
            // Muting both sets Mute and drops the volume property to 0, after saving the current
            // volume for the unmute branch.
            if (!media.Player.Mute)
            {
                mMuteVol = media.Player.Volume;
                media.Player.Mute = true;
                media.Player.SetPropertyInt("volume", 0);
            }
            else
            {
                media.Player.SetPropertyInt("volume", mMuteVol);
                media.Player.Mute = false;
            }
        }

        /// <summary>
        /// Speed must be set before this runs, since Speed.Value is read without a null check.
        /// </summary>
        private void SetPlayerSpeed()
        {
            popSpeed.IsOpen = false;
            media.Player.SetPropertyDouble("speed", Speed.Value);
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            if (media == null)
                return;

            if (media.Player.IsPlaying == true)
            {
                // StopPlay only pauses, so pressing play again continues from the same position.
                StopPlay();
            }
            else
            {
                media.Player.Play();
            }
        }
        #endregion

        #region User-Defined Function

        public void StartPlay()
        {
            media.Player.Volume = DEFAULT_VOL;
            media.Player.Mute = false;
            // The file path comes from mPlayerPara, so it must be set before this runs.
            media.Player.Open(this.mPlayerPara.FilePath);
            media.Player.Play();
        }

        public void StopPlay()
        {
            media.Player.Pause();
        }

        private void CutMedia()
        {
            // The player is disposed before the result is reported, so this control cannot play
            // again afterwards.
            if (media.Player.IsPlaying || media.IsMediaPaused)
                DisposeMedia();

            // Built-in media reports through BeginInvoke, after the current handler returns; edit
            // mode reports at once, and both include the speed caption. Any other mode reports
            // only the times.
            if (mPlayerPara.IsBuildInMedia)
            {
                this.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    if (OnOkClick != null)
                    {
                        // Times are stored as seconds formatted with double.ToString in the
                        // current culture, for example 12.5 becomes "12.5".
                        mPlayerPara.StartTime = this.mRangeStart.ToString();
                        mPlayerPara.EndTime = this.mRangeEnd.ToString();
                        if (this.Speed != null)
                            mPlayerPara.PlaybackSpeed = this.Speed.Caption;
                        OnOkClick(this.GetType(), this.mPlayerPara);
                    }
                }));
            }
            else if (mPlayerPara.IsDoubleClickOrCutForEdit)
            {
                if (OnOkClick != null)
                {
                    mPlayerPara.StartTime = this.mRangeStart.ToString();
                    mPlayerPara.EndTime = this.mRangeEnd.ToString();
                    if (this.Speed != null)
                        mPlayerPara.PlaybackSpeed = this.Speed.Caption;
                    OnOkClick(this.GetType(), this.mPlayerPara);
                }
            }
            else
            {
                if (OnOkClick != null)
                {
                    mPlayerPara.StartTime = this.mRangeStart.ToString();
                    mPlayerPara.EndTime = this.mRangeEnd.ToString();
                    OnOkClick(this.GetType(), this.mPlayerPara);
                }
            }
        }

        private void AdjustPlayerSize()
        {
        }

        /// <summary>
        /// This parses colon-separated fields into seconds. Reversing the fields makes index i the
        /// power of 60, so "01:02:03" becomes [03, 02, 01] and 3 + 2*60 + 1*3600 = 3723. A
        /// non-string argument throws on the cast, a non-integer field such as "03.5" throws in
        /// int.Parse, and checked arithmetic throws OverflowException instead of wrapping.
        /// </summary>
        private long GetLongValue(object time)
        {
            string[] fields = ((string)time).Split(new char[] { ':' });
            Array.Reverse(fields);
            long seconds = 0L;
            for (int i = 0; i < fields.Length; i++)
            {
                string field = fields[i];
                seconds = checked(seconds + int.Parse(field) * (int)Math.Pow(60.0, i));
            }
            return seconds;
        }


        private void btnSetStart_Click(object sender, RoutedEventArgs e)
        {
            // While the timeline is short of the range maximum, the start comes from it. At or
            // past the end, the player's position is used and the timeline is moved to match.
            if (sliderTimeLine.Value < rngSlider.Maximum)
            {
                rngSlider.LowerValue = sliderTimeLine.Value;
            }
            else
            {
                rngSlider.LowerValue = media.Player.Position ?? 0;
                sliderTimeLine.Value = media.Player.Position ?? 0;
            }
            // Setting a start always resets the end to the full duration, so any end chosen
            // earlier is discarded.
            rngSlider.HigherValue = media.Player.Duration ?? 0;
        }

        private void btnSetEnd_Click(object sender, RoutedEventArgs e)
        {
            // A null Position makes the lifted comparison false, so this branch also runs when the
            // position is unknown and moves both the lower thumb and the timeline to 0.
            if (!(media.Player.Position < rngSlider.Maximum))
            {
                rngSlider.LowerValue = media.Player.Position ?? 0;
                sliderTimeLine.Value = media.Player.Position ?? 0;
            }
            // The end is taken from the timeline slider, which Player_PositionChanged keeps at the
            // playback position.
            rngSlider.HigherValue = sliderTimeLine.Value;
        }

        private void btnSetCompleted_Click(object sender, RoutedEventArgs e)
        {
            // The order check runs only in debug builds; release builds pass an inverted range
            // through unchanged.
            Debug.Assert(rngSlider.LowerValue <= rngSlider.HigherValue);

            this.mRangeStart = rngSlider.LowerValue;
            this.mRangeEnd = rngSlider.HigherValue;
            // The range values are copied into the fields first because CutMedia reads mRangeStart
            // and mRangeEnd.
            CutMedia();
        }

        #endregion

        #region 事件处理
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // mOwnerWin is null until Loaded has run, and dragging is skipped then.
            if (e.ChangedButton == MouseButton.Left && this.mOwnerWin != null)
            {
                this.mOwnerWin.DragMove();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (media.Player.IsPlaying || media.IsMediaPaused)
                DisposeMedia();
            // The control must be the direct content of a Window: another parent type throws
            // InvalidCastException, and no parent gives null and then throws on Close.
            var window = (Window)this.Parent;
            window.Close();
        }

        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            // The slider thumb's tooltip is placed above it, so the time label does not sit under
            // the cursor.
            ToolTipService.SetPlacement((DependencyObject)sender, System.Windows.Controls.Primitives.PlacementMode.Top);
        }

        private void sliderTimeLine_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // The final seek uses the slider value at release, and mIsDrag is cleared only
            // afterwards, so position reports resume from the new point.
            TimeSpan tsPosition = TimeSpan.FromSeconds(sliderTimeLine.Value);
            this.media.Player.Time = tsPosition;
            tbPassedTime.Text = tsPosition.ShortForamt();
            this.mIsDrag = false;
        }

        private void sliderTimeLine_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Only suppresses Player_PositionChanged; ValueChanged still seeks on each step of the
            // drag.
            this.mIsDrag = true;
        }

        /// <summary>
        /// This fires for every value change, including changes from playback updates and each step
        /// of a drag. Every change except a playback update issues a seek.
        /// </summary>
        private void sliderTimeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // For example, dragging from 10 to 20 seconds seeks at each intermediate value, while
            // a playback report of 15 seconds is skipped here.
            if (this.mIsPositionUpdate)
                return;
            TimeSpan tsPosition = TimeSpan.FromSeconds(e.NewValue);
            this.media.Player.Time = tsPosition;
            this.tbPassedTime.Text = tsPosition.ShortForamt();
        }
        private void sliderVolumeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Moving the volume slider always unmutes, without touching the volume saved in
            // mMuteVol.
            if (this.media.Player.Mute == true)
            {
                this.media.Player.Mute = false;
            }
            // The slider value is truncated, not rounded: 63.7 becomes a volume of 63.
            media.Player.SetPropertyInt("volume", (int)e.NewValue);
        }
        #endregion

    }
}
