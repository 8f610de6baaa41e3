/*
 * Connects a WPF player view to a VLC media player by exposing bindable progress, time, volume and
 * play-button state, plus commands the view fires from buttons, the progress slider and the volume
 * popup. Initialize must run with a PlayerConfig before playback: it subscribes the VLC events,
 * resets progress state and stores the config. Release unsubscribes those events. VLC events
 * arrive off the UI thread and are marshalled through the Dispatcher, while commands usually queue
 * VLC calls on the thread pool. The first time tick that reports a nonzero length sets the total
 * duration and applies the configured start position and volume.
 */
using System;
using System.Text;
using System.Windows.Input;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows;
using Vlc.DotNet.Core;
using Vlc.DotNet.Wpf;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using NLog;

namespace WeldeRo
{
    /// <summary>
    /// 视图绑定对象-播放器
    /// </summary>
    public class PlayerViewModel : BaseViewModel
    {
        private static Logger logger = LogManager.GetCurrentClassLogger();
        private bool isFirstOpen = true;
        /// <summary>
        /// Holds only the millisecond part (0–999) of the construction time and is used just as a
        /// prefix on this instance's log lines.
        /// </summary>
        private int CurdID = DateTime.Now.Millisecond;
        #region 字段定义
        private VlcControl Control;
        private BasePlayer BasePlayerWin;
        private bool isSliding = false;
        /// <summary>
        /// Starts as a completed task so the first continuation runs at once. Each progress-slider
        /// mouse-down and mouse-up chains onto it, so the pause and the seek run on the thread pool
        /// one after another in click order.
        /// </summary>
        private Task sliderTask = Task.FromResult(0);

        /// <summary>
        /// Backing field of CurPlayerStatus. Commands set the status on the UI thread right away,
        /// before the queued VLC call has run.
        /// </summary>
        PlayerStatus playerStatus = PlayerStatus.STOP;
        /// <summary>
        /// Volume saved by the mute toggle in VolMouseDownCmd, so a second click can restore it.
        /// </summary>
        private int intTmpVol = 0;
        private PlayerConfig playerConfig = null;

        /// <summary>
        /// Last VLC time in ms accepted by MediaPlayer_TimeChanged, which drops any lower time. It
        /// is reset to 0 after a slider release, on end of media and in Initialize, so the next
        /// earlier time is accepted again.
        /// </summary>
        public long OldTime = 0;
        /// <summary>
        /// Guards the one-time setup in MediaPlayer_TimeChanged. It is cleared by Initialize, so
        /// each new config gets its own setup.
        /// </summary>
        private bool IsSetTotal = false;
        private bool IsSliding = false;

        private const int VK_LBUTTON = 0x1;
        private double m_ProgressBarValue = 0;
        private TimeSpan m_CurTime = new TimeSpan(0);
        private TimeSpan m_TotalTime = new TimeSpan(0);
        private bool m_IsProgressBarEnable = true;
        private long m_MaxPBarValue = 0;
        private bool m_IsVolPopup = false;
        private bool m_IsVolEnable = true;
        private int m_VolBarValue = 80;

        /// <summary>
        /// One-shot timer that hides the volume popup. The enter and leave commands dispose it
        /// before replacing it, so only the latest pending hide can fire.
        /// </summary>
        private Timer delayActioonTimer = null;

        #region API
        [DllImport("user32.dll", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        static extern short GetKeyState(int vKey);
        #endregion
        #endregion

        #region 属性定义

        public double ProgressBarValue { get { return m_ProgressBarValue; } set { m_ProgressBarValue = value; OnPropertyChanged("ProgressBarValue"); } }
        public TimeSpan CurTime { get { return m_CurTime; } set { m_CurTime = value; OnPropertyChanged("CurTime"); } }
        public TimeSpan TotalTime { get { return m_TotalTime; } set { m_TotalTime = value; OnPropertyChanged("TotalTime"); } }
        public bool IsProgressBarEnable { get { return m_IsProgressBarEnable; } set { m_IsProgressBarEnable = value; OnPropertyChanged("IsProgressBarEnable"); } }
        public long MaxPBarValue { get { return m_MaxPBarValue; } set { m_MaxPBarValue = value; OnPropertyChanged("MaxPBarValue"); } }
        public bool IsVolPopup
        {
            get => m_IsVolPopup;
            set
            {
                m_IsVolPopup = value;
                OnPropertyChanged("IsVolPopup");
            }
        }
        public bool IsVolEnable
        {
            get => m_IsVolEnable;
            set
            {
                m_IsVolEnable = value;
                OnPropertyChanged("IsVolEnable");
            }
        }
        public int VolBarValue
        {
            get => m_VolBarValue;
            set
            {
                Debug.WriteLine($"VolBarValue设置：{value}");
                m_VolBarValue = value;
                OnPropertyChanged("VolBarValue");
            }
        }

        /// <summary>
        /// 加载播放器必需
        /// </summary>
        public VlcMediaPlayer MediaPlayer
        {
            get
            {
                // Throws if Control is null, so this property is usable only for a view model
                // built with a control.
                return Control.SourceProvider.MediaPlayer;
            }
        }
        #endregion


        #region 视图绑定属性

        /// <summary>
        /// Custom images take precedence over the packaged defaults. A new brush is built on every
        /// read, and the CurPlayerStatus setter raises the change notification that makes the view
        /// read it again.
        /// </summary>
        public ImageBrush BtnPlayNormalBG
        {
            get
            {
                if (CurPlayerStatus == PlayerStatus.PLAYING)
                    return new ImageBrush(ImagePauseButton_Normal ?? new BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/MiniPlayer/icon_stop_01@2x.png", UriKind.RelativeOrAbsolute)));
                else
                    return new ImageBrush(ImagePlayButton_Normal ?? new BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/MiniPlayer/icon_play_01@2x.png", UriKind.RelativeOrAbsolute)));
            }
        }
        public ImageBrush BtnPlayHoverBG
        {
            get
            {
                if (CurPlayerStatus == PlayerStatus.PLAYING)
                    return new ImageBrush(ImagePauseButton_Hover ?? new BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/MiniPlayer/icon_hover_stop_02@2x.png", UriKind.RelativeOrAbsolute)));
                else
                    return new ImageBrush(ImagePlayButton_Hover ?? new BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/MiniPlayer/icon_hover_start_01@2x.png", UriKind.RelativeOrAbsolute)));
            }
        }

        public string PlayButtonToolTips
        {
            get
            {
                if (CurPlayerStatus == PlayerStatus.PLAYING)
                    return "暂停";
                else
                    return "播放";
            }
        }
        #endregion

        #region 绑定属性
        /// <summary>
        /// 当前播放器状态
        /// </summary>
        public PlayerStatus CurPlayerStatus
        {
            set
            {
                // Raises notifications for the derived button image and tooltip properties as
                // well, since they have no setters of their own.
                playerStatus = value;
                OnPropertyChanged("BtnPlayNormalBG");
                OnPropertyChanged("BtnPlayHoverBG");
                OnPropertyChanged("PlayButtonToolTips");
            }
            get { return playerStatus; }
        }

        #endregion

        #region 绑定命令
        public ICommand PlayStopCmd
        {
            get
            {
                // Every read of the property builds a new command instance.
                return new RelayParameterizedCommand((par) =>
                {
                    if (CurPlayerStatus == PlayerStatus.PLAYING)
                    {
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            Control?.SourceProvider.MediaPlayer.Pause();
                        });
                        CurPlayerStatus = PlayerStatus.PAUSE;
                    }
                    else if (CurPlayerStatus == PlayerStatus.PAUSE)
                    {
                        ThreadPool.QueueUserWorkItem(_ =>
                        {
                            Control?.SourceProvider.MediaPlayer.Play();
                        });
                        CurPlayerStatus = PlayerStatus.PLAYING;
                        IsProgressBarEnable = true;
                    }
                    else if (CurPlayerStatus == PlayerStatus.STOP)
                    {
                        // The STOP state is reached after end of media, so this branch reopens
                        // PlayFile from the start instead of resuming.
                        ThreadPool.QueueUserWorkItem(_ =>
                        Control.SourceProvider.MediaPlayer.Play(new Uri(playerConfig.PlayFile)));
                        CurPlayerStatus = PlayerStatus.PLAYING;
                        IsProgressBarEnable = true;
                    }
                });
            }
        }


        public ICommand PBMouseDownCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    sliderTask = sliderTask.ContinueWith(_ =>
                    {
                        // Pauses only when media is playing, so a paused player is left as it is
                        // during the drag.
                        if (MediaPlayer.State == Vlc.DotNet.Core.Interops.Signatures.MediaStates.Playing)
                        {
                            MediaPlayer.Pause();
                        }
                    }, TaskScheduler.Default);
                });
            }
        }
        public ICommand PBMouseUpCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    Slider slider = par as Slider;
                    // The slider value is read here on the UI thread, before chaining, so the
                    // continuation only uses the captured number.
                    var posval = (long)slider.Value;

                    sliderTask = sliderTask.ContinueWith(_ =>
                    {
                        MediaPlayer.Time = posval;
                        OldTime = 0;
                        isSliding = false;
                        // Resumes only when the view status is PLAYING. A player the user paused
                        // before dragging stays paused at the new position.
                        if (CurPlayerStatus == PlayerStatus.PLAYING)
                        {
                            MediaPlayer.Play();
                            CurPlayerStatus = PlayerStatus.PLAYING;
                        }
                    }, TaskScheduler.Default);
                    slider.IsEnabled = true;
                });
            }
        }
        public ICommand PBMouseMoveCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    Slider slider = par as Slider;
                    var posval = (long)slider.Value;

                    // GetKeyState sets the high-order bit while the button is down. On
                    // little-endian machines byte index 1 is the high byte, so a move without the
                    // left button held does nothing.
                    short x = GetKeyState(VK_LBUTTON);
                    byte[] high = BitConverter.GetBytes(x);
                    if (high[1] > 0)
                    {
                        MediaPlayer.Time = posval;
                        Debug.WriteLine($"拖动进度：{MediaPlayer.Time}--{posval}");
                        isSliding = true;
                        // Updates the time label at once so it follows the drag before VLC reports
                        // the new time.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            CurTime = GetTimeSpan(posval);
                        }));
                    }
                });
            }
        }

        public ICommand VolMouseDownCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    // Works as a mute toggle: the first click saves the level and zeroes it, and
                    // the next click restores it. The volume reaches VLC only through
                    // VolSliderValueChangeCmd.
                    if (IsVolEnable == true)
                    {
                        intTmpVol = VolBarValue;
                        VolBarValue = 0;
                    }
                    else
                    {
                        VolBarValue = intTmpVol;
                    }
                });
            }
        }
        public ICommand VolMouseEnterCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    // Setting false then true raises two notifications, so a bound popup sees a
                    // change even when the value was already true.
                    IsVolPopup = false;
                    IsVolPopup = true;
                });
            }
        }
        public ICommand VolMouseLeaveCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    delayActioonTimer?.Dispose();
                    // A period of -1 makes the timer fire once, 2000 ms after the pointer leaves.
                    // The hide is marshalled to the Dispatcher because the timer callback runs on
                    // a pool thread.
                    delayActioonTimer = new Timer(o => Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        IsVolPopup = false;
                    })), null, 2000, -1);
                });
            }
        }
        public ICommand VolSliderValueChangeCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    // Scales the bar value by 1.25, so 80 becomes 100. Convert.ToInt32 rounds
                    // halves to even, so a bar value of 2 gives 2.5, which becomes 2. IsVolEnable
                    // then follows whether the bar is at zero.
                    ThreadPool.QueueUserWorkItem(_ => MediaPlayer.Audio.Volume = Convert.ToInt32(VolBarValue * 1.25));
                    if (VolBarValue == 0)
                        IsVolEnable = false;
                    else
                        IsVolEnable = true;
                });
            }
        }
        public ICommand VolSliderEnterCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    // Cancels the pending hide without starting a new timer, so the popup stays
                    // open until the pointer leaves the slider.
                    delayActioonTimer?.Dispose();
                    IsVolPopup = true;
                });
            }
        }
        public ICommand VolSliderLeaveCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    delayActioonTimer?.Dispose();
                    delayActioonTimer = new Timer(o => Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        IsVolPopup = false;
                    })), null, 2000, -1);
                });
            }
        }
        public ICommand CloseCmd
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    logger.Debug($"{CurdID}--Enter Func HideAndStop...");
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        if (isFirstOpen == false && Control != null)
                        {
                            logger.Debug($"{CurdID}--HideAndStop...");
                            if (Control.SourceProvider.MediaPlayer.IsPlaying())
                            {
                                logger.Debug($"{CurdID}--Pause...");
                                // The time is reset before the pause, so a later resume starts
                                // from the beginning.
                                Control.SourceProvider.MediaPlayer.Time = 0;
                                Control?.SourceProvider.MediaPlayer.Pause();
                            }
                        }
                    });
                });
            }
        }
        #endregion
        public PlayerViewModel(BasePlayer playerWin, VlcControl ctl)
        {
            Control = ctl;
            BasePlayerWin = playerWin;
        }

        private void MediaPlayer_EndReached(object sender, VlcMediaPlayerEndReachedEventArgs e)
        {
            // VLC raises this off the UI thread. Setting STOP makes PlayStopCmd reopen the file on
            // the next click, and the progress bar is disabled until then.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                CurPlayerStatus = PlayerStatus.STOP;
                ProgressBarValue = 0;
                CurTime = new TimeSpan(0);
                IsProgressBarEnable = false;
                OldTime = 0;
            }));
        }
        private void MediaPlayer_TimeChanged(object sender, VlcMediaPlayerTimeChangedEventArgs e)
        {
            Application.Current?.Dispatcher.Invoke(new Action(() =>
            {
                Debug.WriteLine($"播放进度：{MediaPlayer.Time}");
                //根据时间轴同步
                if (e.NewTime < OldTime)
                {
                    Debug.WriteLine($"时间轴异常：NewTime（{e.NewTime}）小于OldTime（{OldTime}）");
                    return;
                }
                OldTime = e.NewTime;
                //时间显示刷新
                CurTime = GetTimeSpan(e.NewTime);
                if (!IsSliding)
                    ProgressBarValue = e.NewTime;
                //获取播放长度
                if (Control != null && Control.SourceProvider.MediaPlayer.Length != 0 && !IsSetTotal)
                {
                    logger.Debug($"{CurdID}--Firt time play setting...");
                    IsSetTotal = true;
                    MaxPBarValue = Control.SourceProvider.MediaPlayer.Length;
                    // Rounds the total to whole seconds. For example, 125600 ms gives 126000 ms,
                    // shown as 0:02:06. Math.Round rounds halves to even, so 124500 ms gives
                    // 124000 ms.
                    TotalTime = GetTimeSpan((long)Math.Round(MaxPBarValue / 1000.0) * 1000);
                    ThreadPool.QueueUserWorkItem(_ =>
                    {
                        // 设置播放起始位置
                        if (playerConfig.StartPosMs != 0)
                        {
                            // Pauses before seeking to the configured start. The Play call at the
                            // end of this block resumes from there.
                            MediaPlayer.Pause();
                            MediaPlayer.Time = playerConfig.StartPosMs;
                        }

                        // 设置播放起始音量
                        if (playerConfig.StartVol == 0)
                        {
                            // With a zero start volume, the bar is set to 60 and then muted. The
                            // saved level is therefore 60, and unmuting gives audible sound
                            // instead of restoring zero.
                            VolBarValue = 60;
                            //解决动态数据绑定导致的音量与滑轨不匹配问题
                            VolMouseDownCmd.Execute(null);
                        }
                        else
                        {
                            VolBarValue = playerConfig.StartVol;
                        }
                        // 设置播放起始音量
                        VolSliderValueChangeCmd.Execute(null);
                        MediaPlayer.Play();

                    });
                    logger.Debug($"{CurdID}--Ready to Show...");

                }
            }));
        }

        #region VLCControl 绑定事件
        private void MediaPlayer_Playing(object sender, VlcMediaPlayerPlayingEventArgs e)
        {
            BasePlayerWin.PlayingTriger();
        }
        private void MediaPlayer_EncounteredError(object sender, VlcMediaPlayerEncounteredErrorEventArgs e)
        {
            BasePlayerWin.PlayErrTriger(e.ToString());
        }
        #endregion


        #region 回发功能
        public void Initialize(PlayerConfig playerConfig)
        {

            // Each handler is removed before it is added, so calling Initialize repeatedly leaves
            // exactly one subscription per event.
            Control.SourceProvider.MediaPlayer.TimeChanged -= MediaPlayer_TimeChanged;
            Control.SourceProvider.MediaPlayer.TimeChanged += MediaPlayer_TimeChanged;
            Control.SourceProvider.MediaPlayer.Playing -= MediaPlayer_Playing;
            Control.SourceProvider.MediaPlayer.Playing += MediaPlayer_Playing;
            Control.SourceProvider.MediaPlayer.EncounteredError -= MediaPlayer_EncounteredError;
            Control.SourceProvider.MediaPlayer.EndReached -= MediaPlayer_EndReached;

            Control.SourceProvider.MediaPlayer.EncounteredError += MediaPlayer_EncounteredError;
            Control.SourceProvider.MediaPlayer.EndReached += MediaPlayer_EndReached;
            IsSetTotal = false;
            ProgressBarValue = 0;
            OldTime = 0;
            IsProgressBarEnable = IsVolEnable = true;
            this.playerConfig = playerConfig;
            // An empty property name tells WPF bindings that all properties changed, so views such
            // as FuncButtonImg are read again with the new config.
            OnPropertyChanged(string.Empty);
        }
        /// <summary>
        /// 释放事件
        /// </summary>
        public void Release()
        {
            Control.SourceProvider.MediaPlayer.TimeChanged -= MediaPlayer_TimeChanged;
            Control.SourceProvider.MediaPlayer.Playing -= MediaPlayer_Playing;
            Control.SourceProvider.MediaPlayer.EncounteredError -= MediaPlayer_EncounteredError;
            Control.SourceProvider.MediaPlayer.EndReached -= MediaPlayer_EndReached;
        }
        #endregion

        #region 重载部分
        /// <summary>
        /// 音视频切换按钮图标
        /// </summary>
        public BitmapImage FuncButtonImg
        {
            get
            {
                // playerConfig is null until Initialize has run, so this property must not be read
                // before then.
                if (playerConfig.IsAudio)
                    return new BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/SouthPlayer/x1.png", UriKind.RelativeOrAbsolute));
                else
                    return new BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/SouthPlayer/Maximum.png", UriKind.RelativeOrAbsolute));
            }
        }
        /// <summary>
        /// Optional images that override the packaged icons in BtnPlayNormalBG and BtnPlayHoverBG
        /// when set.
        /// </summary>
        public BitmapImage ImagePlayButton_Normal = null;
        public BitmapImage ImagePlayButton_Hover = null;
        public BitmapImage ImagePauseButton_Normal = null;
        public BitmapImage ImagePauseButton_Hover = null;

        /// <summary>
        /// ms转时分秒
        /// </summary>
        public TimeSpan GetTimeSpan(long ms)
        {
            // Splits milliseconds into parts. For example, 3723456 gives 1 h 2 min 3 s 456 ms.
            // Hours wrap at 24 into days, so 90000000 gives 1 day 1 h.
            int ms1 = Convert.ToInt32(ms % 1000);
            int s = Convert.ToInt32((ms / 1000) % 60);
            int m = Convert.ToInt32((ms / 1000 / 60) % 60);
            int h = Convert.ToInt32((ms / 1000 / 60 / 60) % 24);
            int d = Convert.ToInt32((ms / 1000 / 60 / 60 / 24));
            return new TimeSpan(d, h, m, s, ms1);
        }
        #endregion
    }
}
