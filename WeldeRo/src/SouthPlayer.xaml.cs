/*
 * Hosts a libVLC player inside a WPF window and drives playback of one audio or video file at a
 * time. The parameterless constructor creates the player on a background task (InitTask). The
 * parameterized constructor creates it synchronously. Init then reconfigures the layout for audio
 * or video, and Play queues the media on the thread pool. VLC events come back on non-UI threads
 * and are marshalled through the Dispatcher to update the time labels, progress bar and play
 * button, and the window is first shown from the TimeChanged handler. HideAndStop and Stop pause
 * and hide the instance so it can be reused, while CloseWindow detaches handlers and disposes the
 * control.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Vlc.DotNet.Core.Interops.Signatures;
using Vlc.DotNet.Wpf;

namespace WeldeRo
{
    /// <summary>
    /// 播放器窗口
    /// </summary>
    public partial class SouthPlayer : Window
    {
        /// <summary>
        /// Handlers of BeginPlayEvent are invoked from MediaPlayer_Playing without going through
        /// the Dispatcher, so they run on the thread that raised the VLC event.
        /// </summary>
        public delegate void DlgBeginPlay();
        /// <summary>
        /// 资源名称
        /// </summary>
        private string resName;
        /// <summary>
        /// A single logger is shared by all instances; CurdID prefixes each message to tell
        /// instances apart.
        /// </summary>
        static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(SouthPlayer).FullName);
        /// <summary>
        /// 资源地址
        /// </summary>
        public string fileName = "";
        /// <summary>
        /// vlc库
        /// </summary>
        VlcControl VlcControl;
        private PlayerViewModel playerViewModel;
  
        /// <summary>
        /// The folder holding the libvlc binaries is ThirdLib\libvlc\win-x86 beside the entry
        /// assembly, and it is passed to CreatePlayer.
        /// </summary>
        private DirectoryInfo vlcLibDirectory;
        private bool isAudio;
        /// <summary>
        /// This is a one-shot timer that closes the volume popup 2000 ms after it starts. The mouse
        /// handlers replace it, and CloseWindow disposes it.
        /// </summary>
        private System.Threading.Timer delayActioonTimer;
        /// <summary>
        /// Only the parameterless constructor assigns this task. Otherwise it stays null and the
        /// InitTask?.Wait() calls fall through.
        /// </summary>
        private Task InitTask;
        /// <summary>
        /// Seek operations are chained onto this task so the pause and the later seek run on pool
        /// threads in the order the mouse events arrived. It starts completed, so the first
        /// continuation runs at once.
        /// </summary>
        private Task sliderTask = Task.FromResult(0);
        /// <summary>
        /// The current value selects which branch btnStar_Click takes and which icon the button
        /// shows.
        /// </summary>
        private PlayerStatus playerStatus = PlayerStatus.PLAYING;
        /// <summary>
        /// This stays true until the player exists. HideAndStop does nothing while it is true.
        /// </summary>
        private bool isFirstOpen = true;
        /// <summary>
        /// The value is the millisecond part of the construction time (0 to 999), so two instances
        /// can share it.
        /// </summary>
        private int CurdID = DateTime.Now.Millisecond;
        /// <summary>
        /// 开始播放事件
        /// </summary>
        public event DlgBeginPlay BeginPlayEvent;
        /// <summary>
        /// This constructor leaves fileName empty, so BookPlayer_Loaded hides the window until Init
        /// and ShowAndPLay are called.
        /// </summary>
        public SouthPlayer()
        {
            InitializeComponent();
            {
                try
                {

                    Assembly assemblyAny = Assembly.GetEntryAssembly();
                    var fileInfo = new FileInfo(assemblyAny.Location);
                    string rootPath = fileInfo.DirectoryName;
                    this.vlcLibDirectory = new DirectoryInfo(System.IO.Path.Combine(rootPath, "ThirdLib\\libvlc", "win-x86"));

                    this.Loaded += BookPlayer_Loaded;
                    // Whenever the window becomes hidden, its owner is activated so focus returns
                    // to it.
                    this.IsVisibleChanged += (s, e) => { if ((bool)e.NewValue == false) Owner?.Activate(); };

                    VlcControl = new VlcControl();
                    // The task is created first and started separately. Play and CloseWindow wait
                    // on it before touching MediaPlayer, so the player always exists by then.
                    InitTask = new Task(() =>
                    {
                        if (isFirstOpen)
                        {
                            logger.Debug($"{CurdID}--Creat Player...");
                            VlcControl.SourceProvider.CreatePlayer(this.vlcLibDirectory);
                            logger.Debug($"{CurdID}--Set Stop after Creat...");
                            // Any exception thrown in this task is not caught by the surrounding
                            // try. It surfaces later as the exception from InitTask.Wait in Play
                            // or CloseWindow.
                            VlcControl?.SourceProvider.MediaPlayer.Stop();
                            // Content must be set on the UI thread, so this blocks the task until
                            // the UI thread has placed the control.
                            this.Dispatcher.Invoke(new Action(() => { ControlContainer.Content = VlcControl; }));
                            isFirstOpen = false;
                        }
                    });
                    InitTask.Start();

                }
                catch (Exception ex)
                {
                    // Only failures on the calling thread land here, such as a bad entry-assembly
                    // path or control construction.
                    MessageBox.Show(ex.Message);
                }
            }

        }
        
        /// <summary>
        /// 含参构造函数
        /// </summary>
        public SouthPlayer(string fileName,string resName,bool IsAudio=false,int AudioPosition=0)
        {
            // This constructor creates the player synchronously on the calling thread, so InitTask
            // stays null.
            InitializeComponent();
            isAudio = IsAudio;
            this.fileName = fileName;
            this.resName = resName;
            this.Loaded += BookPlayer_Loaded;
            if (isAudio)
            {
                // In audio mode the window becomes a fixed 104-pixel strip, and the title and
                // video grids are hidden and made click-through.
                Height = 104; ResizeMode = ResizeMode.NoResize;
                GridTitle.Visibility = GridPlayer.Visibility = Visibility.Hidden;
                GridTitle.IsHitTestVisible = GridPlayer.IsHitTestVisible = false;
                // For AudioPosition 1, the window is centred horizontally with its bottom on the
                // bottom of the maximized work area. For example, with a work-area height of 1040
                // and Height 104, Top is 936. Position 2 sits 13 pixels higher, at Top 923.
                // Position 0 and any other value keep the XAML startup location.
                switch (AudioPosition)
                {
                    case 0:
                        break;
                    case 1:
                        WindowStartupLocation = WindowStartupLocation.Manual;
                        Left = SystemParameters.MaximizedPrimaryScreenWidth / 2 - Width / 2;
                        Top = SystemParameters.MaximizedPrimaryScreenHeight - Height;
                        break;
                    case 2:
                        WindowStartupLocation = WindowStartupLocation.Manual;
                        Left = SystemParameters.MaximizedPrimaryScreenWidth / 2 - Width / 2;
                        Top = SystemParameters.MaximizedPrimaryScreenHeight - Height - 13;
                        break;
                }
            }
            {
                try
                {
                    Assembly assemblyAny = Assembly.GetEntryAssembly();
                    var fileInfo = new FileInfo(assemblyAny.Location);
                    string rootPath = fileInfo.DirectoryName;
                    this.vlcLibDirectory = new DirectoryInfo(System.IO.Path.Combine(rootPath, "ThirdLib\\libvlc", "win-x86"));
                    logger.Debug($"{CurdID}--Creat Player...");
                    VlcControl = new VlcControl();
                    VlcControl.SourceProvider.CreatePlayer(this.vlcLibDirectory);
                    logger.Debug($"{CurdID}--Set Stop after Creat...");
                    VlcControl?.SourceProvider.MediaPlayer.Stop();
                    // This call is already on the UI thread, so Invoke runs the action inline.
                    this.Dispatcher.Invoke(new Action(() => { ControlContainer.Content = VlcControl; }));

                    // The volume is set before the handler is attached, so this initial value does
                    // not queue a volume change.
                    sliderVolume.Value = 80;
                    sliderVolume.ValueChanged += SliderVolume_ValueChanged;
                    this.DataContext = playerViewModel;
                    
                    // After this the player counts as created, which enables HideAndStop.
                    isFirstOpen = false;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
           
        }
        /// <summary>
        /// Init reconfigures a reused instance for a new file. It resets the play button, progress
        /// bar, total time and IsSetTotal so that the next TimeChanged reads the new length and
        /// shows the window again.
        /// </summary>
        public void Init(string fileName, string resName, bool IsAudio = false, int AudioPosition = 0)
        {

            logger.Debug($"{CurdID}--Init,IsAudio:{IsAudio}");
            isAudio = IsAudio;
            this.fileName = fileName;
            this.resName = resName;
            // Width is set to 1200 before the audio positioning below, so the Left computed there
            // uses 1200 as Width.
            Width = 1200;
            
            if (isAudio)
            {
                Height = 104; ResizeMode = ResizeMode.NoResize;
                GridTitle.Visibility = GridPlayer.Visibility = Visibility.Hidden;
                GridTitle.IsHitTestVisible = GridPlayer.IsHitTestVisible=false;
                gridBottom.Opacity = 0.65;
                gridBottom.IsHitTestVisible = true;
                imgMax.ToolTip = "关闭窗口";
                switch (AudioPosition)
                {
                    case 0:
                        break;
                    case 1:
                        WindowStartupLocation = WindowStartupLocation.Manual;
                        Left = SystemParameters.MaximizedPrimaryScreenWidth / 2 - Width / 2;
                        Top = SystemParameters.MaximizedPrimaryScreenHeight-Height;
                        break;
                    case 2:
                        WindowStartupLocation = WindowStartupLocation.Manual;
                        Left = SystemParameters.MaximizedPrimaryScreenWidth / 2 - Width / 2;
                        Top = SystemParameters.MaximizedPrimaryScreenHeight - Height-13;
                        break;
                }

                // The audio strip width is 0.625 of the primary screen width. For example, a
                // 1920-pixel screen gives 1200, and the computed height is 1200 / 24 = 50.
                double ratio = 0.625;
                double ratio_height = 1 / 24.0;
                double width = SystemParameters.PrimaryScreenWidth * ratio;
                double height = width * ratio_height;
                Size size = new Size
                {
                    Width = width,
                    Height = height
                };
                Width= size.Width;
            }
            else
            {
                // In video mode the window is 1200 by 670 and centred on the primary screen. On a
                // 1920 by 1080 screen that gives Left 360 and Top 205.
                Height = 670;
                ResizeMode = ResizeMode.CanResize;
                GridTitle.Visibility = GridPlayer.Visibility = Visibility.Visible;
                GridTitle.IsHitTestVisible = GridPlayer.IsHitTestVisible = true;
                imgMax.ToolTip = "最大化";
                MaxHeight = 12000;
                Left = (SystemParameters.PrimaryScreenWidth - Width) / 2;
                Top = (SystemParameters.PrimaryScreenHeight - Height) / 2;
            }


            // The state is set back to PLAYING with the pause icon, because playback starts as
            // soon as Play runs.
            playerStatus = PlayerStatus.PLAYING;
            ImageBrush imageBrush = new ImageBrush();
            imageBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/SouthPlayer/mu_pause.png", UriKind.RelativeOrAbsolute));
            imageBrush.Stretch = Stretch.Fill;
            btnStar.Background = imageBrush;
            btnStar.ToolTip = "暂停";
            mediaProgressBar.IsEnabled = true;
            // If the slider already holds a different value and the handler is attached, this
            // raises ValueChanged and queues a volume change.
            sliderVolume.Value = 80;
            lbTotalTime.Content = "00:00:00";
            IsSetTotal = false;
            logger.Debug($"{CurdID}--Init,Set View Model");
            this.DataContext = playerViewModel;
        }
        /// <summary>
        /// Despite the name, this method does not show the window. The window appears from
        /// MediaPlayer_TimeChanged once the media length is known.
        /// </summary>
        public void ShowAndPLay()
        {
            logger.Debug($"{CurdID}--开始播放{fileName}");
            Play(resName);
        }
        /// <summary>
        /// The media comes from the fileName field; the resName argument is only shown in the title
        /// label.
        /// </summary>
        public void Play(string resName)
        {
            logger.Debug($"{CurdID}--Enter Play Function...");


            // The handler is removed before it is added so that exactly one subscription exists
            // however many times Play is called. The VLC event handlers below follow the same
            // pattern.
            sliderVolume.ValueChanged -= SliderVolume_ValueChanged;
            sliderVolume.ValueChanged += SliderVolume_ValueChanged;

            // The work runs on a pool thread so that waiting for InitTask and starting VLC do not
            // block the UI thread.
            ThreadPool.QueueUserWorkItem((_) =>
            {
              try
              {
                logger.Debug($"{CurdID}--Task Wait...");
                InitTask?.Wait();
                logger.Debug($"{CurdID}--Set Events...");

                VlcControl.SourceProvider.MediaPlayer.TimeChanged -= MediaPlayer_TimeChanged;
                VlcControl.SourceProvider.MediaPlayer.TimeChanged += MediaPlayer_TimeChanged;
                VlcControl.SourceProvider.MediaPlayer.Playing -= MediaPlayer_Playing;
                VlcControl.SourceProvider.MediaPlayer.Playing += MediaPlayer_Playing;
                VlcControl.SourceProvider.MediaPlayer.EncounteredError -= MediaPlayer_EncounteredError;
                VlcControl.SourceProvider.MediaPlayer.EndReached -= MediaPlayer_EndReached;
                VlcControl.SourceProvider.MediaPlayer.EncounteredError += MediaPlayer_EncounteredError;
                VlcControl.SourceProvider.MediaPlayer.EndReached += MediaPlayer_EndReached;
                logger.Debug($"{CurdID}--Set Play...");
                // new Uri throws for an empty or relative path, and the catch below then reports
                // the error and closes the window.
                VlcControl.SourceProvider.MediaPlayer.Play(new Uri(fileName));
                logger.Debug($"{CurdID}--Set Time...");
                VlcControl.SourceProvider.MediaPlayer.Audio.Volume = 80;
              }
              catch (Exception ex)
              {
                // Startup failures on the pool thread are reported to the host and the window is closed.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ShowErrorEvent?.Invoke(ex.Message);
                    CloseWindow();
                }));
              }
            });

            // These lines run on the UI thread immediately, possibly before the queued work has
            // started.
            playerStatus = PlayerStatus.PLAYING;
            Label_ResName.Content = resName;
        }
        /// <summary>
        /// Playback is rewound to 0 and paused rather than disposed, so the same instance can play
        /// again after Init.
        /// </summary>
        public void HideAndStop()
        {
            logger.Debug($"{CurdID}--Enter Func HideAndStop...");
            popusBottom.IsOpen = false;
            ThreadPool.QueueUserWorkItem((_) =>
            {
                // This does nothing when the player has not been created yet or CloseWindow has
                // already set VlcControl to null.
                if (!isFirstOpen && VlcControl != null)
                {
                    logger.Debug($"{CurdID}--HideAndStop...");
                    // A player that is not playing is left as it is, but the window is still
                    // hidden below.
                    if (VlcControl.SourceProvider.MediaPlayer.IsPlaying())
                    {
                        logger.Debug($"{CurdID}--Pause...");
                        VlcControl.SourceProvider.MediaPlayer.Time = 0;
                        VlcControl?.SourceProvider.MediaPlayer.Pause();
                    }

                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // The state returns to Normal before hiding so that the next Show does not
                        // open maximized.
                        this.WindowState = WindowState.Normal;
                        this.Hide();
                    }));
                }
            });
        }
        /// <summary>
        /// The STOP state makes the next btnStar click replay fileName from the start. The progress
        /// bar stays disabled until then.
        /// </summary>
        private void MediaPlayer_EndReached(object sender, Vlc.DotNet.Core.VlcMediaPlayerEndReachedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                playerStatus = PlayerStatus.STOP;
                ImageBrush imageBrush = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/SouthPlayer/mu_play.png", UriKind.RelativeOrAbsolute)));
                btnStar.Background = imageBrush;
                btnStar.ToolTip = "播放";

                mediaProgressBar.Value = 0;
                lbCurTime.Content = "00:00:00";
                mediaProgressBar.IsEnabled = false;
            }));
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        public void CloseWindow()
        {
            
            logger.Debug($"{CurdID}--关闭窗口前，释放播放器资源");
            popusBottom.IsOpen = false;
            ThreadPool.QueueUserWorkItem((_) =>
             {
               try
               {
                 if (VlcControl != null)
                 {
                     // Waiting here makes sure a player still being created by InitTask is
                     // complete before it is disposed.
                     InitTask?.Wait();
                     VlcControl.SourceProvider.MediaPlayer.TimeChanged -= MediaPlayer_TimeChanged;
                     VlcControl.SourceProvider.MediaPlayer.Playing -= MediaPlayer_Playing;
                     VlcControl.SourceProvider.MediaPlayer.EncounteredError -= MediaPlayer_EncounteredError;
                     VlcControl.SourceProvider.MediaPlayer.EndReached -= MediaPlayer_EndReached;
                     VlcControl.SourceProvider.MediaPlayer.Pause();
                     VlcControl.Dispose();
                     // Setting VlcControl to null makes later HideAndStop and Stop calls skip the
                     // player.
                     VlcControl = null;
                     logger.Debug($"{CurdID}--Player Disposed...");
                 }
               }
               catch (Exception ex)
               {
                 // A player whose creation failed has nothing to release.
                 logger.Debug($"{CurdID}--Player Dispose Failed:{ex.Message}");
               }
             });

            delayActioonTimer?.Dispose();
            this.Close();
        }
        /// <summary>
        /// The override only calls the base implementation.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
        }
        /// <summary>
        /// Loading with an empty fileName marks a preloaded instance. It stays hidden until Init
        /// and ShowAndPLay give it a file.
        /// </summary>
        private void BookPlayer_Loaded(object sender, RoutedEventArgs e)
        {

            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    logger.Debug($"{CurdID}--初始化，隐藏SouthPlayer......");
                    this.Hide();
                    return;
                }
                else
                {
                    Play(resName);
                }

            }
            catch (Exception ex)
            {

                // Only the synchronous part of Play can throw here; failures on the pool thread
                // are reported inside Play.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ShowErrorEvent?.Invoke(ex.Message);
                    CloseWindow();
                }));
            }

        }
        /// <summary>
        /// Stop rewinds, pauses and hides only when the player is currently playing, and otherwise
        /// does nothing. Unlike HideAndStop, it leaves the window state and the volume popup as
        /// they are.
        /// </summary>
        public void Stop()
        {
            ThreadPool.QueueUserWorkItem((_) =>
            {
                if (VlcControl != null && VlcControl.SourceProvider.MediaPlayer.IsPlaying())
                {
                    VlcControl.SourceProvider.MediaPlayer.Time = 0;
                    VlcControl?.SourceProvider.MediaPlayer.Pause();
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        this.Hide();
                    }));
                }
            });
        }
        /// <summary>
        /// ShowErrorEvent is raised on the UI thread and carries the message to show.
        /// </summary>
        public delegate void ShowErrorDelegate(string errMsg);
        public event ShowErrorDelegate ShowErrorEvent;

        /// <summary>
        /// A VLC error reports a fixed message to the host and tears the window down through
        /// CloseWindow.
        /// </summary>
        private void MediaPlayer_EncounteredError(object sender, Vlc.DotNet.Core.VlcMediaPlayerEncounteredErrorEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                ShowErrorEvent?.Invoke("播放失败");
                logger.Debug($"{CurdID}--播放失败:{e.ToString()}");
                CloseWindow();
            }));
        }
        /// <summary>
        /// The slider value is read on the UI thread before queuing. Convert.ToInt32 rounds half to
        /// even, so 80.5 becomes 80 and 81.5 becomes 82.
        /// </summary>
        private void SliderVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        { var value = sliderVolume.Value;
            ThreadPool.QueueUserWorkItem((_) => VlcControl.SourceProvider.MediaPlayer.Audio.Volume = Convert.ToInt32(value));
        }
        private void MediaPlayer_Playing(object sender, Vlc.DotNet.Core.VlcMediaPlayerPlayingEventArgs e)
        {
            if(this.BeginPlayEvent!=null)
            {
                logger.Debug($"{CurdID}--Begin to Play...");
                this.BeginPlayEvent.Invoke();
            }
        }

        /// <summary>
        /// Invoke blocks the VLC thread until the UI thread has applied the new time, and the
        /// progress bar is left alone while the user drags it.
        /// </summary>
        private void MediaPlayer_TimeChanged(object sender, Vlc.DotNet.Core.VlcMediaPlayerTimeChangedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {
                lbCurTime.Content = GetTimeSpan(e.NewTime).ToString("hh\\:mm\\:ss");
                if (!IsSliding)
                    mediaProgressBar.Value = e.NewTime;
                // The total is set up once per playback, on the first tick with a nonzero Length.
                // That tick also fixes the progress maximum, resets the volume and first shows the
                // window.
                if (lbTotalTime != null && VlcControl != null && VlcControl.SourceProvider.MediaPlayer.Length != 0 && !IsSetTotal)
                {
                    IsSetTotal = true;
                    lbTotalTime.Content = GetTimeSpan(VlcControl.SourceProvider.MediaPlayer.Length).ToString("hh\\:mm\\:ss");
                    // A Length under one second formats as 00:00:00; for example, 750 ms is shown
                    // as 00:00:01 instead.
                    if (lbTotalTime.Content.ToString() == "00:00:00") lbTotalTime.Content = "00:00:01";
                    Console.WriteLine(fileName + "--" + VlcControl.SourceProvider.MediaPlayer.Length.ToString());
                    
                    mediaProgressBar.Maximum = VlcControl.SourceProvider.MediaPlayer.Length;
                    ThreadPool.QueueUserWorkItem((_) => VlcControl.SourceProvider.MediaPlayer.Audio.Volume = 80);
                    logger.Debug($"{CurdID}--Ready to Show...");
                    this.Show();
                }

            }));
        }

        /// <summary>
        /// GetTimeSpan splits milliseconds into days, hours, minutes, seconds and milliseconds. For
        /// example, 3723456 gives 0 days, 1 hour, 2 minutes, 3 seconds and 456 ms, which is shown
        /// as 01:02:03. The "hh" format shows only the hours part, so 25 hours displays as 01.
        /// </summary>
        public TimeSpan GetTimeSpan(long ms)
        {
            int mi = Convert.ToInt32(ms % 1000);
            int ss = Convert.ToInt32(ms / 1000 % 60);
            int mm = Convert.ToInt32((ms / 1000) / 60 % 60);
            int hh = Convert.ToInt32((ms / 1000) / 60 / 60 % 24);
            int dd = Convert.ToInt32((((ms / 1000) / 60) / 60) / 24);
            return new TimeSpan(dd, hh, mm, ss, mi);
        }

        /// <summary>
        /// The button toggles between three states. PLAYING pauses, PAUSE resumes, and STOP
        /// restarts fileName from the beginning. The VLC call is queued on the pool while the icon
        /// changes at once.
        /// </summary>
        private void btnStar_Click(object sender, RoutedEventArgs e)
        {
            if (playerStatus == PlayerStatus.PLAYING)//如果播放中
            {
                ThreadPool.QueueUserWorkItem((_) => { VlcControl?.SourceProvider.MediaPlayer.Pause(); });
                playerStatus = PlayerStatus.PAUSE;
                ImageBrush imageBrush = new ImageBrush(new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/SouthPlayer/mu_play.png", UriKind.RelativeOrAbsolute)));
                btnStar.Background = imageBrush;
                btnStar.ToolTip = "播放";
            }
            else if (playerStatus == PlayerStatus.PAUSE)//如果暂停中
            {
                ThreadPool.QueueUserWorkItem((_) => { VlcControl?.SourceProvider.MediaPlayer.Play(); });
                playerStatus = PlayerStatus.PLAYING;
                ImageBrush imageBrush = new ImageBrush();
                imageBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/SouthPlayer/mu_pause.png", UriKind.RelativeOrAbsolute));
                imageBrush.Stretch = Stretch.Fill;
                btnStar.Background = imageBrush;
                btnStar.ToolTip = "暂停";

                mediaProgressBar.IsEnabled = true;
            }
            else if (playerStatus == PlayerStatus.STOP)//如果停止中
            {

                // This reopens the media rather than resuming, because EndReached left the player
                // at the end of the file.
                ThreadPool.QueueUserWorkItem((_) => VlcControl.SourceProvider.MediaPlayer.Play(new Uri(fileName)));
                playerStatus = PlayerStatus.PLAYING;
                ImageBrush imageBrush = new ImageBrush();
                imageBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/SouthPlayer/mu_pause.png", UriKind.RelativeOrAbsolute));
                imageBrush.Stretch = Stretch.Fill;
                btnStar.Background = imageBrush;
                btnStar.ToolTip = "暂停";

                mediaProgressBar.IsEnabled = true;
            }
        }

        /// <summary>
        /// A double-click maximizes only video windows, but any maximized window is restored to
        /// Normal.
        /// </summary>
        private void grdMain_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                if (WindowState == WindowState.Normal)
                {
                    if(!isAudio)
                        WindowState = WindowState.Maximized;
                }
                else
                {

                    WindowState = WindowState.Normal;
                }
            }
        }

        /// <summary>
        /// Closing from the title bar only hides and pauses, so the instance stays reusable.
        /// </summary>
        private void btnClose_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            HideAndStop();
        }

        /// <summary>
        /// DragMove failures are ignored, so a drag that cannot start does nothing.
        /// </summary>
        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    this.DragMove();
                }
                catch (Exception ex)
                {

                }
            }
        }

        private void imgVolume_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// The pause is queued on sliderTask, so it runs before the seek queued on release, and
        /// only if the player is actually playing.
        /// </summary>
        private void mediaProgressBar_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            sliderTask = sliderTask.ContinueWith((_) => {if (VlcControl.SourceProvider.MediaPlayer.State == MediaStates.Playing)  VlcControl.SourceProvider.MediaPlayer.Pause(); }, TaskScheduler.Default);
        }

        /// <summary>
        /// The slider value is captured on the UI thread. The queued continuation then seeks there
        /// and resumes, and it sets PLAYING even if playback was paused before the drag.
        /// </summary>
        private void mediaProgressBar_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            long changeValue = (long)mediaProgressBar.Value;
            sliderTask = sliderTask.ContinueWith((_) => { VlcControl.SourceProvider.MediaPlayer.Time = changeValue;VlcControl.SourceProvider.MediaPlayer.Play(); }, TaskScheduler.Default);
            playerStatus = PlayerStatus.PLAYING;
            ImageBrush imageBrush = new ImageBrush();
            imageBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/SouthPlayer/mu_pause.png", UriKind.RelativeOrAbsolute));
            imageBrush.Stretch = Stretch.Fill;
            btnStar.Background = imageBrush;
            btnStar.ToolTip = "暂停";

            mediaProgressBar.IsEnabled = true;
            IsSliding = false;
        }

        /// <summary>
        /// While the left button is held, each move seeks directly from the UI thread and updates
        /// the current time label. IsSliding stops TimeChanged from moving the slider back.
        /// </summary>
        private void mediaProgressBar_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            long changeValue = (long)mediaProgressBar.Value;
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                VlcControl.SourceProvider.MediaPlayer.Time = changeValue;
                Debug.WriteLine($"{VlcControl.SourceProvider.MediaPlayer.Time}--{changeValue}");
                IsSliding = true;
                // This already runs on the UI thread, so Invoke executes inline.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    lbCurTime.Content = GetTimeSpan(changeValue).ToString("hh\\:mm\\:ss");
                }));
            }

        }
        /// <summary>
        /// IsSetTotal records whether the total length has been taken for this playback, and Init
        /// clears it.
        /// </summary>
        bool IsSetTotal;
        /// <summary>
        /// IsSliding is true while the progress bar is being dragged. It is cleared on release over
        /// the bar or anywhere in the window.
        /// </summary>
        bool IsSliding;

        /// <summary>
        /// This clears the drag flag when the button is released outside the progress bar, where
        /// mediaProgressBar_PreviewMouseLeftButtonUp does not fire.
        /// </summary>
        private void Window_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsSliding)
                IsSliding = false;
        }

        /// <summary>
        /// 点击图片：视频时切换窗体最大化，音频时关闭播放器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void imgMax_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            popusBottom.IsOpen = false;
            if (isAudio)
            {
                HideAndStop();
            }
            else
            {
                // Only the Normal and Maximized states toggle; a minimized window is left
                // unchanged.
                if (WindowState == WindowState.Normal)
                {
                    imgMax.ToolTip = "恢复";
                    WindowState = WindowState.Maximized;
                }
                else if (WindowState == WindowState.Maximized)
                {
                    imgMax.ToolTip = "最大化";
                    WindowState = WindowState.Normal;
                }
            }
        }


        #region 控制音频窗口
        private void ImgVolume_MouseEnter(object sender, MouseEventArgs e)
        {
            popusBottom.IsOpen = false;
            popusBottom.IsOpen = true;
        }
        private void imgVolume_MouseLeave(object sender, MouseEventArgs e)
        {
            // The period of -1 makes this a one-shot timer that closes the popup after 2000 ms,
            // with the close marshalled to the UI thread.
            delayActioonTimer = new System.Threading.Timer(o => this.Dispatcher.Invoke(new Action(() => { popusBottom.IsOpen = false; })), null, 2000, -1);
        }
        private void sliderVolume_MouseEnter(object sender, MouseEventArgs e)
        {
            // Entering the slider cancels the pending close so the popup stays open while the
            // volume is adjusted.
            delayActioonTimer.Dispose();
            popusBottom.IsOpen = true;
        }
        private void popusBottom_MouseMove(object sender, MouseEventArgs e)
        {
            delayActioonTimer.Dispose();
            // Each move over the popup restarts the 2-second countdown from zero.
            delayActioonTimer = new System.Threading.Timer(o => this.Dispatcher.Invoke(new Action(() => { popusBottom.IsOpen = false; })), null, 2000, -1);
        }
        #endregion



        private void gridBottom_MouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only when the press lands on a Grid itself, as shown by the type name
            // of the original source. Presses on controls inside the bar do not move the window.
            if (e.LeftButton == MouseButtonState.Pressed && e.OriginalSource.ToString() == "System.Windows.Controls.Grid")
            {
                popusBottom.IsOpen = false;
                this.DragMove();
            }
        }

        private void ControlContainer_MouseEnter(object sender, MouseEventArgs e)
        {
            // Video windows show the title and bottom overlays while the mouse is over the video
            // and hide them again when it leaves. Audio windows keep the bottom bar at the opacity
            // Init gave it.
            if (!isAudio)
            {

                GridTitle.Opacity = gridBottom.Opacity = 0.65;
                GridTitle.IsHitTestVisible = gridBottom.IsHitTestVisible = true;
            }
        }

        private void ControlContainer_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!isAudio)
            {
                GridTitle.Opacity = gridBottom.Opacity = 0;
                GridTitle.IsHitTestVisible = gridBottom.IsHitTestVisible = false;
            }
        }
    }
}
