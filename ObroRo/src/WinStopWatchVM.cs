using System;
using System.ComponentModel;
using System.Media;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Windows.Threading;

namespace ObroRo
{
    /// <summary>
    /// State shared by the stopwatch window, its two controls and the two full-screen windows: the
    /// stopwatch (CountTimer), the countdown (CountDownTimer), the compact mode and the end sound.
    /// </summary>
    public class WinStopWatchVM : INotifyPropertyChanged
    {
        private static WinStopWatchVM current;
        public static WinStopWatchVM Current
        {
            get { return current ?? (current = new WinStopWatchVM()); }
        }

        /// <summary>
        /// The windows sit in a class of their own so that the view model's fields hold no WPF
        /// type. The full-screen windows are made at the first access, when App stores WinWatch,
        /// and stay hidden until full screen is switched on.
        /// </summary>
        private static class Windows
        {
            internal static WinStopWatch WinWatch;
            internal static readonly WinCountFull CountFull;
            internal static readonly WinCountDownFull CountDownFull;

            // An explicit static constructor: the windows are made at the first access, not earlier.
            static Windows()
            {
                CountFull = new WinCountFull();
                CountDownFull = new WinCountDownFull();
            }
        }

        public static WinStopWatch WinWatch
        {
            get { return Windows.WinWatch; }
            set { Windows.WinWatch = value; }
        }

        public static WinCountFull winCountFull
        {
            get { return Windows.CountFull; }
        }

        public static WinCountDownFull winCountDownFull
        {
            get { return Windows.CountDownFull; }
        }

        /// <summary>
        /// Seconds without a mouse operation after which a running count shrinks to simple mode.
        /// </summary>
        private const int SimpleModeDelay = 5;

        public DispatcherTimer CountTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        public DispatcherTimer CountDownTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        public DispatcherTimer mouseOrKeyboardOpTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        /// <summary>
        /// Seconds since the last mouse operation; the window sets it back to 0.
        /// </summary>
        public int checkCount;
        /// <summary>
        /// The countdown in seconds when it was started, restored by a reset; -1 before a start
        /// and after a time is set.
        /// </summary>
        private int countDownSetting = -1;
        private SoundPlayer endSound;

        public ICommand ResetCountCommand { get; }
        public ICommand ResetCountDownCommand { get; }

        public WinStopWatchVM()
        {
            CountTimer.Tick += CountTimer_Tick;
            CountDownTimer.Tick += CountDownTimer_Tick;
            mouseOrKeyboardOpTimer.Tick += mouseOrKeyboardOpTimer_Tick;
            ResetCountCommand = new RelayCommand(ResetCount);
            ResetCountDownCommand = new RelayCommand(ResetCountDown);
        }

        #region 计时
        private int countSeconds;
        /// <summary>
        /// The stopwatch in seconds; the displays show its hours, minutes and seconds.
        /// </summary>
        private int CountSeconds
        {
            get { return countSeconds; }
            set
            {
                countSeconds = value;
                OnPropertyChanged(nameof(HourCountDisplay));
                OnPropertyChanged(nameof(MinuteCountDisplay));
                OnPropertyChanged(nameof(SecondCountDisplay));
            }
        }
        public string HourCountDisplay { get { return (countSeconds / 3600).ToString("00"); } }
        public string MinuteCountDisplay { get { return (countSeconds / 60 % 60).ToString("00"); } }
        public string SecondCountDisplay { get { return (countSeconds % 60).ToString("00"); } }

        private bool isCountingStarted;
        /// <summary>
        /// Runs or pauses the stopwatch.
        /// </summary>
        public bool IsCountingStarted
        {
            get { return isCountingStarted; }
            set
            {
                isCountingStarted = value;
                if (value) CountTimer.Start(); else CountTimer.Stop();
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// One second of the stopwatch: seconds and minutes carry at 60, hours run to 99 and then
        /// start again at 0.
        /// </summary>
        public void CountTimer_Tick(object sender, EventArgs e)
        {
            CountSeconds = (CountSeconds + 1) % (100 * 3600);
        }

        public void ResetCount()
        {
            IsCountingStarted = false;
            CountSeconds = 0;
        }
        #endregion

        #region 倒计时
        private int hourCountDown, minuteCountDown, secondCountDown;
        /// <summary>
        /// Hours of the countdown, 0-99: two digits take any value.
        /// </summary>
        public int HourCountDown
        {
            get { return hourCountDown; }
            set { hourCountDown = value; Typed(); OnPropertyChanged(); OnPropertyChanged(nameof(HourCountDownDisplay)); }
        }
        /// <summary>
        /// Minutes of the countdown, 0-59. A typed digit is appended to the ones digit shown
        /// (setKey), so a value above 59 keeps only the digit just typed: 07 and then 8 gives 08.
        /// </summary>
        public int MinuteCountDown
        {
            get { return minuteCountDown; }
            set { minuteCountDown = value > 59 ? value % 10 : value; Typed(); OnPropertyChanged(); OnPropertyChanged(nameof(MinuteCountDownDisplay)); }
        }
        /// <summary>
        /// Seconds of the countdown, 0-59, with the same rule as the minutes.
        /// </summary>
        public int SecondCountDown
        {
            get { return secondCountDown; }
            set { secondCountDown = value > 59 ? value % 10 : value; Typed(); OnPropertyChanged(); OnPropertyChanged(nameof(SecondCountDownDisplay)); }
        }
        public string HourCountDownDisplay { get { return hourCountDown.ToString("00"); } }
        public string MinuteCountDownDisplay { get { return minuteCountDown.ToString("00"); } }
        public string SecondCountDownDisplay { get { return secondCountDown.ToString("00"); } }

        private bool hourCountDownChecked, minuteCountDownChecked, secondCountDownChecked;
        /// <summary>
        /// The field that digit keys type into.
        /// </summary>
        public bool HourCountDownChecked
        {
            get { return hourCountDownChecked; }
            set { hourCountDownChecked = value; OnPropertyChanged(); }
        }
        public bool MinuteCountDownChecked
        {
            get { return minuteCountDownChecked; }
            set { minuteCountDownChecked = value; OnPropertyChanged(); }
        }
        public bool SecondCountDownChecked
        {
            get { return secondCountDownChecked; }
            set { secondCountDownChecked = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// A time set while the countdown is stopped is remembered at the next start, for the next reset.
        /// </summary>
        private void Typed()
        {
            if (!isCountDowning) countDownSetting = -1;
        }

        private int CountDownSeconds
        {
            get { return HourCountDown * 3600 + MinuteCountDown * 60 + SecondCountDown; }
            set
            {
                HourCountDown = value / 3600;
                MinuteCountDown = value / 60 % 60;
                SecondCountDown = value % 60;
            }
        }

        private bool isCountDowning;
        /// <summary>
        /// Runs or pauses the countdown. A countdown at 00:00:00 does not start. The first start
        /// after a reset or after a time is set remembers that time, for the next reset.
        /// </summary>
        public bool IsCountDowning
        {
            get { return isCountDowning; }
            set
            {
                isCountDowning = value && CountDownSeconds > 0;
                if (isCountDowning)
                {
                    if (countDownSetting < 0) countDownSetting = CountDownSeconds;
                    IsPlayingSound = false;
                    CountDownTimer.Start();
                }
                else
                {
                    CountDownTimer.Stop();
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// One second of the countdown; at 00:00:00 it stops and, when IsPlayEndSound is on, the
        /// end sound plays until a reset.
        /// </summary>
        public void CountDownTimer_Tick(object sender, EventArgs e)
        {
            if (CountDownSeconds > 0) CountDownSeconds--;
            if (CountDownSeconds == 0)
            {
                IsCountDowning = false;
                if (IsPlayEndSound) IsPlayingSound = true;
            }
        }

        /// <summary>
        /// Stops the countdown and its sound and brings back the time it was started with.
        /// </summary>
        public void ResetCountDown()
        {
            IsCountDowning = false;
            IsPlayingSound = false;
            if (countDownSetting >= 0) CountDownSeconds = countDownSetting;
            countDownSetting = -1;
        }

        private bool isPlayEndSound = true;
        /// <summary>
        /// Whether the end of the countdown sounds.
        /// </summary>
        public bool IsPlayEndSound
        {
            get { return isPlayEndSound; }
            set { isPlayEndSound = value; OnPropertyChanged(); }
        }

        private bool isPlayingSound;
        /// <summary>
        /// Plays the end sound in a loop, or stops it.
        /// </summary>
        public bool IsPlayingSound
        {
            get { return isPlayingSound; }
            set
            {
                isPlayingSound = value;
                if (value)
                {
                    if (endSound == null) endSound = new SoundPlayer(typeof(WinStopWatchVM).Assembly.GetManifestResourceStream("ObroRo.Resources.end.wav"));
                    endSound.PlayLooping();
                }
                else
                {
                    endSound?.Stop();
                }
                OnPropertyChanged();
            }
        }
        #endregion

        #region 模式
        private bool isSimpleMode, isCountSimpleMode, isCountdownSimpleMode;
        /// <summary>
        /// The compact window that shows only the running time; the window resizes on change.
        /// </summary>
        public bool IsSimpleMode
        {
            get { return isSimpleMode; }
            set { isSimpleMode = value; OnPropertyChanged(); }
        }
        public bool IsCountSimpleMode
        {
            get { return isCountSimpleMode; }
            set { isCountSimpleMode = value; OnPropertyChanged(); }
        }
        public bool IsCountdownSimpleMode
        {
            get { return isCountdownSimpleMode; }
            set { isCountdownSimpleMode = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// One idle second: after SimpleModeDelay seconds without a mouse operation, a running
        /// count (the countdown first) shrinks to simple mode, unless it is shown full screen.
        /// </summary>
        public void mouseOrKeyboardOpTimer_Tick(object sender, EventArgs e)
        {
            checkCount++;
            if (checkCount >= SimpleModeDelay && !IsSimpleMode && !IsFullScreenCount && !IsFullScreenCountDown
                && (IsCountingStarted || IsCountDowning))
            {
                IsCountdownSimpleMode = IsCountDowning;
                IsCountSimpleMode = !IsCountDowning;
                IsSimpleMode = true;
            }
        }

        private bool isFullScreenCount, isFullScreenCountDown;
        /// <summary>
        /// Shows or hides the full-screen stopwatch.
        /// </summary>
        public bool IsFullScreenCount
        {
            get { return isFullScreenCount; }
            set
            {
                isFullScreenCount = value;
                if (value) winCountFull.Show(); else winCountFull.Hide();
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Shows or hides the full-screen countdown.
        /// </summary>
        public bool IsFullScreenCountDown
        {
            get { return isFullScreenCountDown; }
            set
            {
                isFullScreenCountDown = value;
                if (value) winCountDownFull.Show(); else winCountDownFull.Hide();
                OnPropertyChanged();
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
