/*
 * Hosts a VLC video control in a small borderless player window and drives playback of a single
 * configured file. The constructor builds the control and its view model and starts a background
 * task that creates the native player. Init must run before the window loads, because the Loaded
 * handler and Play read the stored PlayerConfig. Play and Release run on pool threads, wait on the
 * creation task and share a lock, so playing and disposing never interleave. HideAndStop only
 * hides the window and rewinds, while Release disposes the control; ShowAndPLay rebuilds the
 * control after a release.
 */
#region

using WeldeRo.Util;
using NLog;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace WeldeRo
{
    /// <summary>
    /// MiniPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class MiniPlayer : BasePlayer
    {
        public delegate void ShowErrorDelegate(string errMsg);

        /// <summary>
        /// Subscribers receive only the fixed user-facing text from PlayErrTriger; the detailed
        /// error goes to the log.
        /// </summary>
        public event ShowErrorDelegate ShowErrorEvent;

        public delegate void DlgBeginPlay();

        public event DlgBeginPlay BeginPlayEvent;

        public PlayerStatus playerStatus
        {
            get { return (DataContext as PlayerViewModel).CurPlayerStatus; }
            set { (DataContext as PlayerViewModel).CurPlayerStatus = value; }
        }

        /// <summary>
        /// Entries are filed under SouthPlayer's full type name, not MiniPlayer's.
        /// </summary>
        private static Logger logger = LogManager.GetLogger(typeof(SouthPlayer).FullName);
        private string resName;
        //VLC的源窗体
        private Vlc.DotNet.Wpf.VlcControl VlcControl;

        private PlayerViewModel playerViewModel;

        //VLC的库目录
        private DirectoryInfo vlcLibDirectory;

        //异步初始化VLC对象
        private Task InitTask = null;

        //是否是第一次打开，如果是，则执行播放器初始化工作
        private bool isFirstOpen = true;

        //当前播放器的ID
        private int CurdID = DateTime.Now.Millisecond;

        /// <summary>
        /// Only cleared when the left button is released.
        /// </summary>
        private bool IsSliding = false;

        /// <summary>
        /// Held by the Play and Release work items so a play request cannot run against a control
        /// being disposed.
        /// </summary>
        private readonly object playLock = new object();

        private PlayerConfig playerConfig = null;

        public MiniPlayer(DirectoryInfo dirLib)
        {
            InitializeComponent();
            try
            {
                //取得当前执行文件的路径
                var codeBase = Assembly.GetEntryAssembly();
                var path = new FileInfo(codeBase.Location).DirectoryName;

                //指定VLC库路径
                this.vlcLibDirectory = dirLib;

                Loaded += BookPlayer_Loaded;

                // When the window is hidden, focus goes back to the owner window if there is one.
                IsVisibleChanged += delegate (object s, DependencyPropertyChangedEventArgs e)
                {
                    if (!(bool)e.NewValue)
                        if (null != Owner)
                            Owner.Activate();
                };

                //插入vlcControl
                VlcControl = new Vlc.DotNet.Wpf.VlcControl();

                //初始化播放器VM
                playerViewModel = new PlayerViewModel(this, VlcControl)
                {
                    ImagePlayButton_Normal = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/MiniPlayer/icon_play_01@2x.png", UriKind.RelativeOrAbsolute)),
                    ImagePlayButton_Hover = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/MiniPlayer/icon_hover_start_01@2x.png", UriKind.RelativeOrAbsolute)),
                    ImagePauseButton_Normal = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/MiniPlayer/icon_stop_01@2x.png", UriKind.RelativeOrAbsolute)),
                    ImagePauseButton_Hover = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/WeldeRo;component/Images/MiniPlayer/icon_hover_stop_02@2x.png", UriKind.RelativeOrAbsolute))
                };
                // Replacing DataContext later also replaces where playerStatus is stored, since
                // that property reads through the view model.
                this.DataContext = playerViewModel;

                //创建播放器对象的任务
                InitTask = VlcPlayerCreateTask();
                // The task is created unstarted, so it has to be started explicitly here and in
                // ShowAndPLay.
                InitTask.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        #region Init

        public void Init(string resName, string TrackID, PlayerConfig playerConfig)
        {
            // playerConfig must not be null; the log line dereferences it before it is stored.
            logger.Debug($"{CurdID}--Init,IsAudio:{playerConfig.IsAudio}");

            this.playerConfig = playerConfig;

            this.resName = resName;
            Label_ResName.Content = resName;

            // The 386 by 90 design size and the 1920 reference width go to Helper, which returns
            // the size actually used.
            Size Resize = Helper.SetSizeByScreen(386, 90, 1920);
            Width = Resize.Width;
            Height = Resize.Height;
            ResizeMode = ResizeMode.NoResize;
            logger.Debug($"{CurdID}--Init,Set View Model");
        }

        #endregion Init

        #region Event

        /// <summary>
        /// 播放器界面初始化完成时
        /// 同时播放视频
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BookPlayer_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty play file keeps the window hidden; a NullReferenceException here when
                // Init was skipped is caught below and turns into an error and a release.
                if (string.IsNullOrEmpty(playerConfig.PlayFile))
                {
                    logger.Debug($"{CurdID}--初始化，隐藏Player......");
                    Hide();
                }
                else
                {
                    // The window sits near the bottom-right corner, e.g. screen width 1920 and
                    // ActualWidth 386 give Left 1920 - 501.8 = 1418.2, and work-area height 1040
                    // with ActualHeight 90 gives Top 860.
                    Left = SystemParameters.PrimaryScreenWidth - (ActualWidth * 1.3);
                    Top = SystemParameters.WorkArea.Height - (ActualHeight * 2);

                    // A status of STOP, set by HideAndStop, stops the load from starting playback.
                    if (playerStatus != PlayerStatus.STOP)
                        Play(resName);
                }
            }
            catch (Exception ex)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    ShowErrorEvent?.Invoke(ex.Message);
                    Release();
                }));
            }
        }

        #endregion Event

        #region Control

        /// <summary>
        /// 显示并播放
        /// </summary>
        public void ShowAndPLay()
        {
            // Release sets VlcControl to null after disposing it. A later ShowAndPLay then builds
            // a new control, a view model around it (its button images fall back to the same
            // icons) and a creation task, and resets isFirstOpen so the task actually creates
            // the player.
            if (VlcControl == null)
            {
                isFirstOpen = true;
                VlcControl = new Vlc.DotNet.Wpf.VlcControl();
                DataContext = playerViewModel = new PlayerViewModel(this, VlcControl);
                InitTask = VlcPlayerCreateTask();
                InitTask.Start();
            }

            Show();
            logger.Debug($"{CurdID}--开始播放{playerConfig.PlayFile}");
            Play(resName);
        }

        /// <summary>
        /// 隐藏并终止
        /// </summary>
        public void HideAndStop()
        {
            logger.Debug($"{CurdID}--Enter Func HideAndStop...");

            // Status is set to STOP on the calling thread at once, before the player itself is
            // paused.
            playerStatus = PlayerStatus.STOP;
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                // isFirstOpen is still true until the creation task finishes, so the player is not
                // queried before it exists.
                if (!isFirstOpen && VlcControl != null)
                {
                    logger.Debug($"{CurdID}--HideAndStop...");
                    if (VlcControl.SourceProvider.MediaPlayer.IsPlaying())
                    {
                        logger.Debug($"{CurdID}--Pause...");
                        // Rewinding to zero before pausing makes the next Play start from the
                        // beginning.
                        VlcControl.SourceProvider.MediaPlayer.Time = 0;
                        VlcControl.SourceProvider.MediaPlayer.Pause();
                    }
                }
                Dispatcher.Invoke(new Action(() =>
                {
                    WindowState = WindowState.Normal;
                    playerViewModel.IsVolPopup = false;
                    Hide();
                }));
            });
        }

        private void gridBottom_MouseMove(object sender, MouseEventArgs e)
        {
            // Dragging starts only when the press lands on the Grid itself, not on a button or
            // other child inside it.
            if (e.LeftButton == MouseButtonState.Pressed && e.OriginalSource.ToString() == "System.Windows.Controls.Grid")
            {
                playerViewModel.IsVolPopup = false;
                DragMove();
            }
        }

        private void Move_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                try
                {
                    // DragMove throws if the left button is no longer down by the time it runs;
                    // the exception is ignored.
                    DragMove();
                }
                catch (Exception)
                { }
            }
        }

        private void Window_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsSliding)
                IsSliding = false;
        }

        private void ControlContainer_MouseEnter(object sender, MouseEventArgs e)
        {
            // Audio mode leaves the title and bottom bars as they are; for video they show at 0.65
            // opacity on hover.
            if (!playerConfig.IsAudio)
            {
                GridTitle.Opacity = gridBottom.Opacity = 0.65;
                GridTitle.IsHitTestVisible = gridBottom.IsHitTestVisible = true;
            }
        }

        private void ControlContainer_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!playerConfig.IsAudio)
            {
                // Hit testing is turned off along with opacity so the invisible bars do not catch
                // clicks.
                GridTitle.Opacity = gridBottom.Opacity = 0;
                GridTitle.IsHitTestVisible = gridBottom.IsHitTestVisible = false;
            }
        }

        #endregion Control

        #region Play

        public void Play(string resName)
        {
            logger.Debug($"{CurdID}--Enter Play Function...");
            // The wait for creation runs on a pool thread; waiting on the UI thread would deadlock
            // with the creation task's Dispatcher.Invoke.
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                logger.Debug($"{CurdID}--Task Wait...");
                try
                {
                    // Wait wraps a creation failure in an AggregateException, which is why the
                    // catch prefers the inner message.
                    InitTask?.Wait();
                    lock (playLock)
                    {
                        // A null control means Release ran first, so the request is dropped.
                        if (VlcControl == null)
                            return;
                        logger.Debug($"{CurdID}--Set Events...");
                        playerViewModel.Initialize(playerConfig);
                        logger.Debug($"{CurdID}--Set Play...");
                        // PlayFile must parse as an absolute URI, otherwise the Uri constructor
                        // throws into the catch.
                        VlcControl.SourceProvider.MediaPlayer.Play(new Uri(playerConfig.PlayFile));
                        logger.Debug($"{CurdID}--Set Time...");
                    }
                }
                catch (Exception ex)
                {
                    // A failed creation or a play address that is not an absolute URI is reported,
                    // not left to end the process on the pool thread.
                    string message = ex.InnerException?.Message ?? ex.Message;
                    logger.Debug($"{CurdID}--Play Failed:{message}");
                    PlayErrTriger(message);
                }
            });
            // PLAYING is set as soon as the work item is queued, before playback actually begins
            // or can fail.
            playerStatus = PlayerStatus.PLAYING;
        }

        #endregion Play

        #region Release

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Release()
        {
            logger.Debug($"{CurdID}--关闭窗口前，释放播放器资源");
            // The bottom popup is closed first so it does not stay on screen after the window
            // hides.
            popusBottom.IsOpen = false;
            // Disposal runs off the UI thread after waiting for creation, so a player still being
            // created is not disposed half-built. Hide() below does not wait for it; the window is
            // hidden, not closed, so the shared player can be shown again by ShowAndPLay.
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                lock (playLock)
                {
                    if (VlcControl != null)
                    {
                        try
                        {
                            InitTask.Wait();
                        }
                        catch (AggregateException)
                        {
                            // The player was never created, so there is nothing to release.
                            return;
                        }
                        // The view model is released first, then playback paused and the control
                        // disposed; nulling the field afterwards is what ShowAndPLay and Play
                        // check.
                        playerViewModel.Release();
                        VlcControl.SourceProvider.MediaPlayer.Pause();
                        VlcControl.Dispose();
                        VlcControl = null;
                        logger.Debug($"{CurdID}--Player Disposed...");
                    }
                }
            });
            Hide();
        }

        #endregion Release

        #region Event

        /// <summary>
        /// 开始播放事件
        /// </summary>
        public override void PlayingTriger()
        {
            // Nothing happens when no handler is attached.
            if (BeginPlayEvent != null)
            {
                logger.Debug($"{CurdID}--Begin to Play...");
                BeginPlayEvent();
            }
        }

        /// <summary>
        /// 播放失败
        /// </summary>
        /// <param name="errMsg">错误信息</param>
        public override void PlayErrTriger(string errMsg)
        {
            // Marshalled to the UI thread because it is reached from the pool thread in Play, and
            // the error handlers and HideAndStop touch the window.
            Dispatcher.Invoke(new Action(() =>
            {
                ShowErrorEvent?.Invoke("播放失败");
                logger.Debug($"{CurdID}--播放失败:{errMsg}");
                HideAndStop();
            }));
        }

        #endregion Event

        #region 构造播放器

        /// <summary>
        /// Runs only while isFirstOpen is true, so a task built after the player exists does
        /// nothing.
        /// </summary>
        private Task VlcPlayerCreateTask()
        {
            return new Task(() =>
            {
                if (isFirstOpen)
                {
                    logger.Debug($"{CurdID}--Creat Player...");
                    // Creates the native player from the library directory given to the
                    // constructor.
                    VlcControl?.SourceProvider.CreatePlayer(vlcLibDirectory);

                    logger.Debug($"{CurdID}--Set Stop after Creat...");
                    VlcControl?.SourceProvider.MediaPlayer.Stop();
                    // Volume starts at 80 for every newly created player.
                    VlcControl.SourceProvider.MediaPlayer.Audio.Volume = 80;
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // The control can only be placed into the container on the UI thread, so
                        // this blocks the task until the dispatcher runs it.
                        ControlContainer.Content = VlcControl;
                    }));
                    // Cleared last, so HideAndStop treats the player as ready only after it is
                    // created and placed.
                    isFirstOpen = false;
                }
            });
        }

        #endregion 构造播放器

        private void btnClose_Click(object sender, MouseButtonEventArgs e)
        {
            // Closing hides and rewinds but keeps the player for a later ShowAndPLay.
            HideAndStop();
        }

        private void StackPanel_MouseEnter(object sender, MouseEventArgs e)
        {
            // Hovering lights the current time, slash and total time labels blue.
            lbCurTime.Foreground = lbSlash.Foreground = lbTotalTime.Foreground =
                    new System.Windows.Media.SolidColorBrush(
                        (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#A8D0FF"));
        }

        private void StackPanel_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving puts the three time labels back to grey.
            lbCurTime.Foreground = lbSlash.Foreground = lbTotalTime.Foreground =
                    new System.Windows.Media.SolidColorBrush(
                        (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#C0C0C0"));
        }
    }
}
