/*
 * Hosts a VLC player in a window that plays one local file, either as resizable video or as a
 * short fixed audio bar, and drives its play/pause button, seek bar, volume slider and mute icon.
 * The constructor loads libvlc from a folder beside the entry assembly, hooks the player events
 * and positions audio windows; Loaded then starts playback and a one-shot volume timer. VLC events
 * arrive off the UI thread and are marshalled through the Dispatcher, while slow player calls run
 * on background tasks. playerStatus and IsSliding are the shared state that the button and seek
 * handlers read and update. StopEvent reports the track id when playback ends or the window
 * closes, and ShowErrorEvent carries failure text just before the window closes itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Diagnostics;
using Vlc.DotNet.Core;
using NLog;

namespace WeldeRo
{
    /// <summary>
    /// BookPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class BookPlayerOld : Window
    {
        //播放器状态
        enum PlayerStatus
        {
            PLAYING,
            PAUSE,
            STOP
        }
        /// <summary>
        /// Raised with the constructor's track id from MediaPlayer_EndReached and from OnClosing.
        /// </summary>
        public delegate void StopDelegate(string id);
        public event StopDelegate StopEvent;

        /// <summary>
        /// Carries the error text from an exception in Loaded or from a VLC playback error, raised
        /// just before the window closes.
        /// </summary>
        public delegate void ShowErrorDelegate(string errMsg);
        public event ShowErrorDelegate ShowErrorEvent;

        //播放器状态定时器
        public void timeCycle(object sender, EventArgs e)
        {
            // Stopping first makes the timer fire only once, 500 ms after Loaded starts it; the
            // volume is then set to 100 again on a background task, repeating what Play does
            // straight away.
            startTimer.Stop();
            Task.Factory.StartNew(() =>
            {
                VlcControl.SourceProvider.MediaPlayer.Audio.Volume = 100;
            });
        }
        private DispatcherTimer startTimer = new DispatcherTimer();//音频声音定时器

        /// <summary>
        /// Only used as the argument passed to StopEvent listeners.
        /// </summary>
        private string trackID = null;
        /// <summary>
        /// 播放视频文件名
        /// </summary>
        public string fileName = "";

        DirectoryInfo vlcLibDirectory = null;

        /// <summary>
        /// 播放器状态，定义控制逻辑
        /// </summary>
        PlayerStatus playerStatus = PlayerStatus.PLAYING;

        /// <summary>
        /// Play sets this to 100 and a press on the volume slider clears it to 0; after such a
        /// press, clicking the volume icon while the slider is at 0 leaves the slider at 0.
        /// </summary>
        private double tmpVolumeValue=0;  //tmpVolumeValue:暂存静音前的值0，用于静音后，点击音量按钮恢复
  

        private bool isAudio=false;                 //isAudio：是否播放音频
        /// <summary>
        /// One-shot flag, set the first time TimeChanged sees a non-zero Length; after that the
        /// total label and the bar's Maximum are not updated again, even after a replay from STOP.
        /// </summary>
        private bool IsSetTotal = false;    //用于判断是否设置滑动条最大值和播放的总时长
        /// <summary>
        /// True while the left button is held and moving over the seek bar; TimeChanged then leaves
        /// the bar's Value alone so the thumb follows the mouse, and either mouse-up handler clears
        /// it.
        /// </summary>
        private bool IsSliding = false;     //用于判断是否在滑动滑动条

        /// <summary>
        /// AudioPosition only matters when IsAudio is true; values other than 0, 1 and 2 leave the
        /// position unchanged by this code.
        /// </summary>
        public BookPlayerOld(string TrackID, string fileName, bool IsAudio=false, int AudioPosition=0)
        {
            InitializeComponent();

            //获取视频播放id
            this.trackID = TrackID;
            this.isAudio = IsAudio;
            this.fileName = fileName;

            //开始监听播放事件
            this.Loaded += new RoutedEventHandler(BookPlayer_Loaded);
            if (isAudio == true)
            {
                // Audio windows are an 88-pixel-high bar that can't be resized, and the Top
                // formulas below depend on this height.
                this.Height = 88;
                ResizeMode = ResizeMode.NoResize;
                WindowState = WindowState.Normal;
                //根据窗口是屏幕上
                switch (AudioPosition)
                {
                    case 0: //底部
                        // MaxWidth and MaxHeight become the primary screen's maximized window
                        // size; Left centres the bar, and with a maximized height of 1050, Top is
                        // 840 in case 0, 962 in case 1 (flush with the bottom) and 949 in case 2
                        // (13 pixels higher).
                        MaxWidth = SystemParameters.MaximizedPrimaryScreenWidth;
                        MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
                        WindowStartupLocation = WindowStartupLocation.Manual;
                        Left = MaxWidth / 2 - Width / 2;
                        Top = MaxHeight * 0.8;
                        break;
                    case 1:
                        MaxWidth = SystemParameters.MaximizedPrimaryScreenWidth;
                        MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
                        WindowStartupLocation = WindowStartupLocation.Manual;
                        Left = MaxWidth / 2 - Width / 2;
                        Top = MaxHeight - Height;
                        break;
                    case 2:
                        MaxWidth = SystemParameters.MaximizedPrimaryScreenWidth;
                        MaxHeight = SystemParameters.MaximizedPrimaryScreenHeight;
                        WindowStartupLocation = WindowStartupLocation.Manual;
                        Left = MaxWidth / 2 - Width / 2;
                        Top = MaxHeight - Height-13;
                        break;
                }
                
            }

            //注册LIBVLC
            Assembly entry = Assembly.GetEntryAssembly();
            // IntPtr.Size is 4 in a 32-bit process, which selects the win-x86 libvlc build below;
            // any other size selects win-x64.
            string directory = new FileInfo(entry.Location).DirectoryName;
            //你的文件ThirdLib\libvlc跟你的程序属于同一级目录
            vlcLibDirectory = new DirectoryInfo(System.IO.Path.Combine(directory, "ThirdLib\\libvlc", IntPtr.Size == 4 ? "win-x86" : "win-x64"));
            // The player has to exist before the event hookups below, since each of them goes
            // through SourceProvider.MediaPlayer.
            VlcControl.SourceProvider.CreatePlayer(vlcLibDirectory);

            // libVlc log lines go only to Debug output.
            VlcControl.SourceProvider.MediaPlayer.Log += (_, args) =>
            {
                var message = $"libVlc : {args.Level} {args.Message} @ {args.Module}";
                Debug.WriteLine(message);
            };
            //进度条
            VlcControl.SourceProvider.MediaPlayer.TimeChanged += MediaPlayer_TimeChanged;

            //播放
            playerStatus = PlayerStatus.PLAYING;
            VlcControl.SourceProvider.MediaPlayer.EncounteredError += MediaPlayer_EncounteredError;
            // Set before ValueChanged is hooked, so this initial value does not start a volume
            // task.
            sliderVolume.Value = 100;//初始化设置音量
            sliderVolume.ValueChanged += SliderVolume_ValueChanged;
            VlcControl.SourceProvider.MediaPlayer.EndReached += MediaPlayer_EndReached;

            //窗口关闭
            Closed += BookPlayer_Closed;

            startTimer.Tick += new EventHandler(timeCycle);//声音启动监测
            // The timer is started only in Loaded, right after Play.
            startTimer.Interval = new TimeSpan(0, 0, 0, 0, 500);//声音启动监测间隔
        }

        private void BookPlayer_Closed(object sender, EventArgs e)
        {
            // Pauses and releases the player off the UI thread after close, so the native calls do
            // not hold up window teardown.
            Task.Factory.StartNew(() =>
            {
                // media was playing
                //播放状态
                if (VlcControl.SourceProvider.MediaPlayer.State == Vlc.DotNet.Core.Interops.Signatures.MediaStates.Playing)
                    //暂停
                    VlcControl.SourceProvider.MediaPlayer.Pause();
                // Dispose runs whatever the state was, so a paused or ended player is released
                // too.
                VlcControl.Dispose();
            });
        }

        private void MediaPlayer_EndReached(object sender, VlcMediaPlayerEndReachedEventArgs e)
        {

            // EndReached comes from a VLC thread, so the reset runs on the Dispatcher: the button
            // shows the play icon, bar and time return to zero, and the bar stays disabled until
            // btnStar_Click enables it; audio windows close themselves here.
            this.Dispatcher.Invoke(new Action(() =>
            {
                playerStatus = PlayerStatus.STOP;
                ImageBrush brush1 = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/Button/mu_play.png", UriKind.RelativeOrAbsolute)));
                btnStar.Background = brush1;
                btnStar.ToolTip = "播放";
                mediaProgressBar.Value = 0;
                lbCurTime.Content = "00:00:00";
                mediaProgressBar.IsEnabled = false;
                if (StopEvent != null)
                    StopEvent(trackID);
                if (isAudio) Close();
            }));
        }

        /// <summary>
        /// Runs for every close, whether from the close button, the end of audio, an error or the
        /// system, so StopEvent goes out each time.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (StopEvent != null)
                StopEvent(trackID);
        }


        private void BookPlayer_Loaded(object sender, RoutedEventArgs e)
        {

            try
            {
                // With no file name there is nothing to play, so the window closes without
                // starting the timer.
                if (string.IsNullOrEmpty(fileName))
                {
                    Close();
                    return;
                }
                //播放窗口
                Play();

                startTimer.Start();
            }
            catch (Exception ex)
            {
                // Loaded runs on the UI thread, so this Invoke runs at once; listeners get the
                // exception message before the window closes.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (ShowErrorEvent != null)
                        ShowErrorEvent(ex.Message);
                    Close();
                }));
            }
        }


        /// <summary>
        /// 本地文件播放
        /// </summary>
        public void Play()
        {
            //先停止之前播放的内容
            VlcControl.SourceProvider.MediaPlayer.Stop();
            // new Uri(fileName) needs an absolute path; a relative name throws here, which Loaded
            // turns into ShowErrorEvent and Close.
            VlcControl.SourceProvider.MediaPlayer.Play(new Uri(fileName));

            playerStatus = PlayerStatus.PLAYING;
            // Resets the mute-restore value to full volume, matching the volume set next.
            tmpVolumeValue = 100;

            Task.Factory.StartNew(() =>
            {
                VlcControl.SourceProvider.MediaPlayer.Audio.Volume = 100;
            });

        }

        /// <summary>
        /// 播放异常处理
        /// </summary>
        private void MediaPlayer_EncounteredError(object sender, VlcMediaPlayerEncounteredErrorEventArgs e)
        {
            // Raised on a VLC thread; the fixed message goes to ShowErrorEvent and the window
            // closes, which also raises StopEvent through OnClosing.
            this.Dispatcher.Invoke(new Action(() =>
            {
                if (ShowErrorEvent != null)
                    ShowErrorEvent("播放失败");
                Close();
            }));
        }


        /// <summary>
        /// 调节音量
        /// </summary>
        private void SliderVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider value is copied on the UI thread because WPF controls can't be read from
            // the background task; Convert.ToInt32 rounds to even, so 49.5 becomes 50 and 50.5
            // also becomes 50.
            double sliderValue = sliderVolume.Value;

            Task.Factory.StartNew(() =>
            {
                VlcControl.SourceProvider.MediaPlayer.Audio.Volume = Convert.ToInt32(sliderValue);
            });
            //声音最小，静音
            if (VlcControl.SourceProvider.MediaPlayer.Audio.Volume == 0)
            {
                // This handler only ever turns the mute icon on; turning it back off is done by
                // imgVolume_MouseLeftButtonDown.
                imgVolumeMute.Visibility = Visibility.Visible;
                imgVolumeOpen.Visibility = Visibility.Collapsed;
            }
        }


        /// <summary>
        /// 播放停止
        /// </summary>
        private void MediaPlayer_Stopped(object sender, VlcMediaPlayerStoppedEventArgs e)
        {
        }

        /// <summary>
        /// 播放进度
        /// </summary>
        private void MediaPlayer_TimeChanged(object sender, VlcMediaPlayerTimeChangedEventArgs e)
        {
            // NewTime is in milliseconds; the time label always updates, but the bar's Value is
            // left alone while IsSliding is set.
            this.Dispatcher.Invoke(new Action(() =>
            {
                lbCurTime.Content = GetTimeSpan(e.NewTime).ToString(@"hh\:mm\:ss");
                    //当正滑动时不主动执行
                    if (!IsSliding)
                    { mediaProgressBar.Value = e.NewTime; }
                // Length is 0 until VLC knows the duration, so the total is filled on the first
                // tick where it is known; a Maximum in milliseconds matches the Value scale set
                // above.
                if (lbTotalTime != null && VlcControl.SourceProvider.MediaPlayer.Length != 0 && IsSetTotal == false)
                {
                    IsSetTotal = true;//声明防止下次来此时，mediaProgressBar值不为0,防止滑动条瞬间滑动到滑动块最大时间处
                        lbTotalTime.Content = GetTimeSpan(VlcControl.SourceProvider.MediaPlayer.Length).ToString(@"hh\:mm\:ss");
                        mediaProgressBar.Maximum = VlcControl.SourceProvider.MediaPlayer.Length;
                    
                }
            }));
        }

        /// <summary>
        /// 将时间int类型转换成TimeSpan类型
        /// </summary>
        public TimeSpan GetTimeSpan(long ms)
        {
            // Splits milliseconds into parts: 3,723,456 ms gives 456 ms, 3 s, 2 min, 1 h and 0
            // days, shown as 01:02:03; hours wrap at 24 into days, which the hh\:mm\:ss format
            // used by callers does not print.
            int millisecond = Convert.ToInt32(ms % 1000);
            int second = Convert.ToInt32(ms / 1000 % 60);
            int minute = Convert.ToInt32(ms / 1000 / 60 % 60);
            int hour = Convert.ToInt32(ms / 1000 / 60 / 60 % 24);
            int day = Convert.ToInt32(ms / 1000 / 60 / 60 / 24);

            return new TimeSpan(day, hour, minute, second, millisecond);
        }


        /// <summary>
        /// 暂停和播放
        /// </summary>
        private void btnStar_Click(object sender, RoutedEventArgs e)
        {
            // Three-state toggle: PLAYING pauses, PAUSE resumes from the current position with
            // Play(), and STOP reloads the file so playback starts from the beginning.
            if (playerStatus == PlayerStatus.PLAYING)
            {
                //暂停
                VlcControl.SourceProvider.MediaPlayer.Pause();
                playerStatus = PlayerStatus.PAUSE;
                ImageBrush brush1 = new ImageBrush(new BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/Button/mu_play.png", UriKind.RelativeOrAbsolute)));
                btnStar.Background = brush1;
                btnStar.ToolTip = "播放";
            }
            else if (playerStatus == PlayerStatus.PAUSE)
            {
                //播放
                VlcControl.SourceProvider.MediaPlayer.Play();
                playerStatus = PlayerStatus.PLAYING;
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/Button/mu_pause.png", UriKind.RelativeOrAbsolute));
                brush.Stretch = Stretch.Fill;
                btnStar.Background = brush;
                btnStar.ToolTip = "暂停";
                // Re-enables the seek bar that EndReached disabled.
                mediaProgressBar.IsEnabled = true;
            }
            else if (playerStatus == PlayerStatus.STOP)
            {
                VlcControl.SourceProvider.MediaPlayer.Play(new Uri(fileName));
                playerStatus = PlayerStatus.PLAYING;
                ImageBrush brush = new ImageBrush();
                brush.ImageSource = new BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/Button/mu_pause.png", UriKind.RelativeOrAbsolute));
                brush.Stretch = Stretch.Fill;
                btnStar.Background = brush;
                btnStar.ToolTip = "暂停";
                mediaProgressBar.IsEnabled = true;
            }
        }

        //播放窗口放大/销毁
        private void grdMain_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A double-click maximizes a video window and restores any maximized window to Normal;
            // audio windows are never maximized here.
            if (e.ClickCount == 2)//双击窗口最大化
            {
                if (this.WindowState == WindowState.Normal)
                {
                    if (isAudio==false)
                        this.WindowState = WindowState.Maximized;
                }
                else
                {
                    this.WindowState = WindowState.Normal;
                }
            }
        }

        private void grdMain_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            //窗口销毁前，先停止播放

            VlcControl.SourceProvider.MediaPlayer.Pause();
            Task.Factory.StartNew(() =>
            {
                VlcControl.SourceProvider.MediaPlayer.Stop();
            });
            Close();
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    // DragMove throws unless the primary mouse button is down, so any exception
                    // from it is ignored.
                    this.DragMove();
                }
                catch (Exception)
                {
                }
            }
        }

        private void sliderVolume_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //防止静音
            tmpVolumeValue = 0;
        }

        /// <summary>
        /// 点击音量按钮实现静音和恢复功能
        /// </summary>
        private void imgVolume_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // With the slider at 60, a click stores 60 and sets 0, and the next click restores 60;
            // if tmpVolumeValue is 0, the slider stays at 0 and the mute icon remains.
            if (sliderVolume.Value == 0)
            {
                if (tmpVolumeValue != 0)
                    sliderVolume.Value = tmpVolumeValue;
                // Set after the slider: its ValueChanged may still read the player's old volume of 0 and show the mute icon.
                imgVolumeMute.Visibility = sliderVolume.Value == 0 ? Visibility.Visible : Visibility.Collapsed;
                imgVolumeOpen.Visibility = sliderVolume.Value == 0 ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                tmpVolumeValue = sliderVolume.Value;
                sliderVolume.Value = 0;
                imgVolumeMute.Visibility = Visibility.Visible;
                imgVolumeOpen.Visibility = Visibility.Collapsed;
            }

        }

        //坑啊！！！DEBUG的时候，事件的顺序是mouse-preview-mouseleftbuttondown，但是实际发布后是事件preview-mouseleftbuttondown-mouse,导致后续判断错误
        private void mediaProgressBar_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
        private void mediaProgressBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void mediaProgressBar_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Read on mouse-up, when the thumb sits at its dropped position; the value is a
            // millisecond offset into the media.
            long time = (long)mediaProgressBar.Value;
            // In PLAYING the seek and Play run together on a background task; in STOP nothing is
            // sought and only IsSliding is cleared.
            if (playerStatus == PlayerStatus.PLAYING)
            {
                Task.Factory.StartNew(() =>
                {
                    VlcControl.SourceProvider.MediaPlayer.Time = time;
                    VlcControl.SourceProvider.MediaPlayer.Play();
                });
            }
            else if (playerStatus == PlayerStatus.PAUSE)
            {
                //暂停状态下无法拖到播放位置，无法触发MediaPlayer_TimeChanged，需手动计算改变时间
                Task.Factory.StartNew(() =>
                {
                    VlcControl.SourceProvider.MediaPlayer.Time = time;
                });
                // This handler runs on the UI thread, so Invoke runs at once.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    lbCurTime.Content = GetTimeSpan(time).ToString(@"hh\:mm\:ss");
                }));
            }
            IsSliding = false;
        }


        private void mediaProgressBar_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Only a move with the left button held counts as sliding; a plain click on the bar
            // still seeks on mouse-up without pausing TimeChanged updates.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                IsSliding = true;
            }
        }


        /// <summary>
        /// Clears IsSliding when the button is released anywhere in the window, so the bar follows
        /// playback again.
        /// </summary>
        private void Window_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsSliding == true)
                IsSliding = false;
        }
    }
}
