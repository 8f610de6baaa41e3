/*
 * Hosts an mpv player inside the control, loading the file named by PlayerPara when the control is
 * loaded and disposing it when unloaded. mpv events are queued onto the UI Dispatcher, where they
 * drive the timeline slider, the elapsed and total time texts, the cache text and the error tip.
 * Each position update is truncated to whole seconds and looked up in the turn-page dictionary to
 * call TurnPageCallBack. A cut panel copies the current timeline value into the bindable
 * RangeStart and RangeEnd properties, and btnSetCompleted_Click removes those seconds from the
 * dictionary. The close button raises OnOkClick with the PlayerPara held as DataContext.
 */
using SELMELIO.Models;
using SELMELIO.Utilities;
using Mpv.NET.API;
using Mpv.NET.Player;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

namespace SELMELIO.Player.Players.UserControls
{
	public partial class EditableAudioPlayerControl : UserControl, INotifyPropertyChanged
	{
        private Window mOwnerWin;

        /// <summary>
        /// Keys are whole playback seconds and values are the page indexes passed to
        /// TurnPageCallBack. The caller's dictionary is kept, not copied, so removals in
        /// btnSetCompleted_Click change it.
        /// </summary>
        private SortedDictionary<int, int> mdicTurnPageIndex;

        public Action<int> TurnPageCallBack
        {
            get;
            set;
        }

        private MpvPlayer mPlayer;

        /// <summary>
        /// True while the user drags the timeline thumb, so position updates do not move the slider
        /// under the mouse.
        /// </summary>
        private bool mIsDrag;

        private double mMediaDuration;

        private int mMuteVol;

        /// <summary>
        /// Set once sliderTimeLine_ValueChanged has been attached, so the first position update
        /// attaches it only once.
        /// </summary>
        private bool mIsAddThumbEvent;

        private PlayerPara mPlayerPara;

        private static readonly int DEFAULT_VOL;

        private bool mSupressNotification;

        /// <summary>
        /// Raised by the close button with the current DataContext cast to PlayerPara.
        /// </summary>
        internal SELMELIO.Utilities.EventHandler<PlayerPara> OnOkClick;

        private double mRangeStart;

        private double mRangeEnd;

        private double mRangeMax;

        /// <summary>
        /// Setting this raises PropertyChanged so bindings on the range slider follow.
        /// </summary>
        public double RangeStart
        {
            get { return mRangeStart; }
            set
            {
                mRangeStart = value;
                OnPropertyChanged();
            }
        }

        public double RangeEnd
        {
            get { return mRangeEnd; }
            set
            {
                mRangeEnd = value;
                OnPropertyChanged();
            }
        }

        public double RangeMax
        {
            get { return mRangeMax; }
            set
            {
                mRangeMax = value;
                OnPropertyChanged();
            }
        }

        public EditableAudioPlayerControl(PlayerPara playerPara, SortedDictionary<int, int> dicTurnPageIndex)
        {
            base.Loaded += EditableAudioPlayerControl_Loaded;
            base.Unloaded += EditableAudioPlayerControl_Unloaded;
            InitializeComponent();
            mPlayerPara = playerPara;
            mdicTurnPageIndex = dicTurnPageIndex;
        }

        /// <summary>
        /// The order matters: InitController sets the DataContext and hides the range slider before
        /// InitPlayer starts loading media.
        /// </summary>
        private void EditableAudioPlayerControl_Loaded(object sender, RoutedEventArgs e)
        {
            InitController();
            InitStyle();
            InitPlayer();
        }

        private void EditableAudioPlayerControl_Unloaded(object sender, RoutedEventArgs e)
        {
            ClosingMethod();
        }

        private void InitController()
        {
            mOwnerWin = Window.GetWindow(this);
            base.DataContext = mPlayerPara;
            rngSlider.Visibility = Visibility.Hidden;
        }

        private void InitPlayer()
        {
            // Releases any earlier player first, so reloading does not leave a second mpv instance
            // or its event handlers behind.
            DisposeMedia();
            if (mPlayerPara == null || string.IsNullOrEmpty(mPlayerPara.FilePath))
            {
                return;
            }
            // mpv draws into the native window of PlayerHost.
            mPlayer = new MpvPlayer(PlayerHost.Handle);
            mPlayer.PositionChanged += Player_PositionChanged;
            mPlayer.LogMessage += Player_LogMessage;
            mPlayer.MediaEndedBuffering += Player_MediaEndedBuffering;
            mPlayer.MediaStartedBuffering += Player_MediaStartedBuffering;
            mPlayer.MediaError += Player_MediaError;
            mPlayer.MediaFinished += Player_MediaFinished;
            mPlayer.MediaLoaded += Player_MediaLoaded;
            mPlayer.VolumeMax = 100;
            // mPlayer is already assigned here, so the player volume can follow the slider, which
            // sliderVolumeLine_ValueChanged does whenever it runs.
            sliderVolumeLine.Value = 100.0;
            mMuteVol = (int)sliderVolumeLine.Value;
            sliderTimeLine.Value = 0.0;
            mPlayer.Load(mPlayerPara.FilePath);
            StartPlay();
        }

        private void InitStyle()
        {
            txtErrTip.Visibility = Visibility.Hidden;
            pnlMediaCut.Visibility = Visibility.Collapsed;
            btnShowCut.IsChecked = false;
        }

        private void DisposeMedia()
        {
            // Pauses and detaches every handler before disposing, so no queued event reaches a
            // disposed player through these subscriptions.
            if (mPlayer != null)
            {
                StopPlay();
                mPlayer.PositionChanged -= Player_PositionChanged;
                mPlayer.LogMessage -= Player_LogMessage;
                mPlayer.MediaEndedBuffering -= Player_MediaEndedBuffering;
                mPlayer.MediaStartedBuffering -= Player_MediaStartedBuffering;
                mPlayer.MediaError -= Player_MediaError;
                mPlayer.MediaFinished -= Player_MediaFinished;
                mPlayer.MediaLoaded -= Player_MediaLoaded;
                mPlayer.Dispose();
                mPlayer = null;
            }
        }

        private void ClosingMethod()
        {
            DisposeMedia();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            PlayerPara playerPara = (PlayerPara)this.DataContext;
            SELMELIO.Utilities.EventHandler<PlayerPara> onOkClick = this.OnOkClick;
            if (onOkClick != null)
            {
                onOkClick(this, playerPara);
            }
        }

        public void StartPlay()
        {
            mPlayer?.Resume();
            btnPlay.Content = "11";
        }

        public void StopPlay()
        {
            mPlayer?.Pause();
            btnPlay.Content = "22";
        }

        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            if (mPlayer == null)
            {
                return;
            }
            if (mPlayer.IsPlaying)
            {
                StopPlay();
            }
            else
            {
                StartPlay();
            }
        }

        private void btnSound_Click(object sender, RoutedEventArgs e)
        {
            // Zeroes the slider rather than the player; the player volume changes only in
            // sliderVolumeLine_ValueChanged, which copies the slider value.
            if (mPlayer != null)
            {
                sliderVolumeLine.Value = 0.0;
            }
        }

        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            ToolTipService.SetPlacement((DependencyObject)sender, System.Windows.Controls.Primitives.PlacementMode.Top);
        }

        private void sliderTimeLine_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            mIsDrag = false;
            // Seeks by setting mpv's time-pos property. Invariant culture keeps a period as the
            // decimal separator, e.g. 75.5 stays "75.5" on any locale.
            mPlayer?.API.SetPropertyString("time-pos", sliderTimeLine.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        private void sliderTimeLine_DragStarted(object sender, DragStartedEventArgs e)
        {
            mIsDrag = true;
        }

        private void sliderTimeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Only during a drag does this update the elapsed text; otherwise
            // Player_PositionChanged writes it from the real position.
            if (mIsDrag)
            {
                tbPassedTime.Text = TimeSpan.FromSeconds(e.NewValue).ToString(@"hh\:mm\:ss");
            }
        }

        private void sliderVolumeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mPlayer != null)
            {
                // The slider value is truncated to an int, e.g. 42.9 becomes 42.
                mPlayer.Volume = (int)e.NewValue;
            }
        }

        private void Player_MediaEndedBuffering(object sender, EventArgs e)
        {
            // Mpv raises this on its own thread.
            base.Dispatcher.BeginInvoke(new Action(() => tbCache.Text = string.Empty));
        }

        private void Player_MediaStartedBuffering(object sender, EventArgs e)
        {
            base.Dispatcher.BeginInvoke(new Action(() => tbCache.Text = "缓冲中..."));
        }

        private void Player_LogMessage(object sender, MpvLogMessageEventArgs e)
        {
            base.Dispatcher.BeginInvoke(new Action(delegate
            {
                txtErrTip.Visibility = Visibility.Visible;
            }));
        }

        private void Player_MediaError(object sender, EventArgs e)
        {
            base.Dispatcher.BeginInvoke(new Action(delegate
            {
                txtErrTip.Visibility = Visibility.Visible;
            }));
        }

        private void Player_MediaFinished(object sender, EventArgs e)
        {
            base.Dispatcher.BeginInvoke(new Action(delegate
            {
                // Pauses, rewinds mpv to 0 and resets the slider, so the next play starts from the
                // beginning.
                StopPlay();
                mPlayer?.API.SetPropertyString("time-pos", "0");
                sliderTimeLine.Value = 0.0;
            }));
        }

        private void Player_PositionChanged(object sender, MpvPlayerPositionChangedEventArgs e)
        {
            // The delegate runs later on the UI thread, so it checks mPlayer again: DisposeMedia
            // may have set it to null in between.
            base.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(delegate
            {
                if (mPlayer == null)
                {
                    return;
                }
                if (!mIsDrag)
                {
                    sliderTimeLine.Value = e.NewPosition.TotalSeconds;
                }
                if (!mIsAddThumbEvent && sliderTimeLine != null)
                {
                    sliderTimeLine.ValueChanged += sliderTimeLine_ValueChanged;
                    mIsAddThumbEvent = true;
                }
                tbPassedTime.Text = e.NewPosition.ToString(@"hh\:mm\:ss");
                int nPageIndex;
                // The cast truncates, so 12.7 s looks up key 12. Every update that falls in a
                // listed second calls the callback with that page.
                if (mdicTurnPageIndex != null && mdicTurnPageIndex.TryGetValue((int)e.NewPosition.TotalSeconds, out nPageIndex))
                {
                    TurnPageCallBack?.Invoke(nPageIndex);
                }
                tbSumTime.Text = mPlayer.Duration.ToString(@"hh\:mm\:ss");
            }));
        }

        private void Player_MediaLoaded(object sender, EventArgs e)
        {
            base.Dispatcher.BeginInvoke(new Action(delegate
            {
                // Convert.ToInt64 rounds, so both bounds read 0 only while the slider still has
                // its initial range. That happens on the first load, so later MediaLoaded events
                // do not reset it.
                long minimum = GetLongValue(sliderTimeLine.Minimum);
                long maximum = GetLongValue(sliderTimeLine.Maximum);
                if (minimum == 0L && maximum == 0L && mPlayer != null)
                {
                    // The duration in seconds becomes both the timeline maximum and RangeMax, so
                    // the range slider and the timeline share one scale.
                    mMediaDuration = mPlayer.Duration.TotalSeconds;
                    sliderTimeLine.Minimum = 0.0;
                    sliderTimeLine.Maximum = mMediaDuration;
                    RangeMax = mMediaDuration;
                    tbSumTime.Text = mPlayer.Duration.ToString(@"hh\:mm\:ss");
                    StartPlay();
                }
            }));
        }

        private void btnSetStart_Click(object sender, RoutedEventArgs e)
        {
            // The range slider stays hidden from InitController until a start point is set.
            rngSlider.Visibility = Visibility.Visible;
            RangeStart = sliderTimeLine.Value;
        }

        private void btnSetEnd_Click(object sender, RoutedEventArgs e)
        {
            double value = sliderTimeLine.Value;
            RangeEnd = value;
        }

        private void btnSetCompleted_Click(object sender, RoutedEventArgs e)
        {
            // Both range ends are truncated to whole seconds to match the dictionary keys, e.g.
            // 12.9 removes key 12. If both ends give the same second, the second Remove finds
            // nothing and changes nothing.
            foreach (int item in new int[2]
			{
				(int)this.RangeStart,
				(int)this.RangeEnd
			}.OrderByDescending((int it) => it))
            {
                mdicTurnPageIndex.Remove(item);
            }
        }

        private long GetLongValue(double time)
        {
            // Convert.ToInt64 rounds half to even, e.g. 2.5 gives 2 and 3.5 gives 4.
            return Convert.ToInt64(time);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // CallerMemberName fills in the calling property's name, e.g. "RangeEnd" from the
            // RangeEnd setter.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            mSupressNotification = false;
        }

        static EditableAudioPlayerControl()
        {
            // Sets the shared value once, before any instance is created.
            DEFAULT_VOL = 100;
        }
    }
}
