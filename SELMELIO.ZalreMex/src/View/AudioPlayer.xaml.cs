/*
 * Plays one audio file in a window built around an IAudioPlayer. The constructor creates the
 * player and subscribes to its events; Window_Loaded then creates the media from mFilePath and
 * opens, parses and plays it on a background task, so InitVlcPlayer must run before Window_Loaded.
 * Player and media events can arrive off the UI thread, so each handler that touches controls
 * posts its work through Dispatcher.BeginInvoke. The time slider shows and seeks the position as a
 * fraction of mMediaDuration, the volume slider and mute button keep the mute state in step, and
 * the current whole second is looked up in a seconds-to-page table to call TurnPageCallBack.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;


using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.ZalreMex.Common;
using SELMELIO.Logs;
using Declarations.Players;
using Declarations.Events;
using Declarations.Media;
using System.IO;
using SELMELIO.Threading;

namespace SELMELIO.ZalreMex.View
{
    /// <summary>
    /// AudioPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class AudioPlayer : Window
    {
        // 播放器主界面 ViewModel
        MVPlayerViewModel mMVPalyerVM;

        // 磁盘数据仓储文件路径
        public string DataFolderPath { get; set; }


        // 窗口标题
        private string mTitle;

        // 播放文件路径
        public string mFilePath = string.Empty;

        // 是否正在播放标记
        private bool mPlayFlg = true;

        // 默认音量
        private static readonly int DEFAULT_VOL = 50;

        // 静音前音量
        private double mVolumeBeforeMute = DEFAULT_VOL;

        // 翻页索引 列表
        private SortedDictionary<int, int> mdicTurnPageIndex = new SortedDictionary<int, int>();

        // 翻页回调函数
        public TurnPage TurnPageCallBack { get; set; }


        #region 视频播放器

        // 播放器
        private IAudioPlayer mPlayer;

        // 拖拽标记
        private volatile bool mIsDrag;

        // 媒体
        private IMedia mMedia;

        // 视频总长度
        private long mMediaDuration;


        #endregion


        // 构造
        public AudioPlayer(string strFilePath, string strTitle, SortedDictionary<int,int> dicTurnPageIndex)
        {
            InitializeComponent();

            // The ViewModel is the DataContext, so setting its PalyNormalImage and PalyHoverImage
            // properties (as StopPlayMedia does) changes the play button images through bindings.
            mMVPalyerVM = new MVPlayerViewModel();
            this.DataContext = mMVPalyerVM;


            mFilePath = strFilePath;
            mTitle = strTitle;
            // A null table keeps the empty dictionary from the field initializer, so the page-turn
            // loop in Events_TimeChanged never has to check for null.
            if (dicTurnPageIndex != null)
            {
                mdicTurnPageIndex = dicTurnPageIndex;
            }

            // 设置默认音量
            this.sliderVolumeLine.Value = DEFAULT_VOL;

            // The volume slider is set above while mPlayer is still null, so the null guard in
            // sliderVolumeLine_ValueChanged skips the player at that point; InitVlcPlayer sets the
            // player's volume to DEFAULT_VOL itself.
            InitVlcPlayer();
        }


        #region 拖拽滑块事件

        // 鼠标滑块进入事件
        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            //第一个条件若不写，只要鼠标移动，有值就会移动，第二个条件巧用了mouseCapture来判断，不按下无效果
            if (e.LeftButton == MouseButtonState.Pressed && e.MouseDevice.Captured == null)
            {
                // The ValueChanged handler is detached during the seek and reattached afterwards,
                // so a value change inside this block cannot start a second seek. The slider value
                // is a fraction of the duration: with a duration of 200000 ms and a value of 0.25,
                // the label shows 00:00:50 and Position becomes 0.25.
                this.sliderTimeLine.ValueChanged -= sliderTimeLine_ValueChanged;
                //获取拖完停顿的位置进度
                double vv = this.sliderTimeLine.Value;
                //根据进度条设定时间 
                tbPassedTime.Text = TimeSpan.FromMilliseconds(this.mMediaDuration * (vv)).ToString(@"hh\:mm\:ss");

                // 跳转播放位置
                mPlayer.Position = (float)vv;
                this.sliderTimeLine.ValueChanged += sliderTimeLine_ValueChanged;
            }
        }

        #endregion

        #region  窗口加载事件


        /// <summary>
        /// Runs after the constructor, so mPlayer already exists when the background task uses it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            lblTitle.Text = this.mTitle;
            // 拖拽滑块事件  
            Track track = this.sliderTimeLine.Template.FindName("PART_Track", this.sliderTimeLine) as Track;
            // The thumb only exists once the slider template is applied, which is why this lookup
            // happens on Loaded rather than in the constructor.
            track.Thumb.MouseEnter += new MouseEventHandler(thumb_MouseEnter);

            // 创建媒体
            IMedia media = MediaPlayerHelper.CreateMedia(this.mFilePath);

            this.mMedia = media;
            // Removing the handlers before adding them keeps each one subscribed exactly once on
            // this media object.
            media.Events.DurationChanged -= Events_DurationChanged;
            media.Events.StateChanged -= Events_StateChanged;

            media.Events.DurationChanged += Events_DurationChanged;
            media.Events.StateChanged += Events_StateChanged;

            // Open, Parse and Play run in this order off the UI thread. Parsing the opened media
            // is what can raise DurationChanged, which fills mMediaDuration and the total-time
            // label.
            TaskEx.Run(() =>
            {
                // 播放器开始播放
                mPlayer.Open(media);
                media.Parse(true);
                mPlayer.Play();
            });
        }


        #endregion

        #region 播放器相关

        // 初始化播放器
        private void InitVlcPlayer()
        {
            // 创建播放器
            mPlayer = MediaPlayerHelper.PlayerFactory.CreatePlayer<IAudioPlayer>();
            // Sets the starting volume directly, because the slider change made in the constructor
            // did not reach the player.
            mPlayer.Volume = DEFAULT_VOL;
            // 事件
            mPlayer.Events.PlayerPositionChanged += Events_PlayerPositionChanged;
            mPlayer.Events.TimeChanged += Events_TimeChanged;
            mPlayer.Events.MediaEnded += Events_MediaEnded;
            mPlayer.Events.PlayerStopped += Events_PlayerStopped;
            mPlayer.Events.PlayerPlaying += Events_PlayerPlaying;
            mPlayer.Events.PlayerOpening += Events_PlayerOpening;
            mPlayer.Events.PlayerBuffering += Events_PlayerBuffering;
            mPlayer.Events.PlayerEncounteredError += Events_PlayerEncounteredError;
        }

        /// <summary>
        /// 释放播放器资源.
        /// </summary>
        private void DeInitPlayer()
        {
            // Any exception during teardown is logged and not rethrown, so a failing Dispose
            // cannot stop the window from closing.
            try
            {
                if (mPlayer != null)
                {
                    // 事件
                    mPlayer.Events.PlayerPositionChanged -= Events_PlayerPositionChanged;
                    mPlayer.Events.TimeChanged -= Events_TimeChanged;
                    mPlayer.Events.MediaEnded -= Events_MediaEnded;
                    mPlayer.Events.PlayerStopped -= Events_PlayerStopped;
                    mPlayer.Events.PlayerPlaying -= Events_PlayerPlaying;
                    mPlayer.Events.PlayerOpening -= Events_PlayerOpening;


                    mPlayer.Dispose();
                }
                // The fields are cleared even when mPlayer was already null. After this,
                // StopPlayMedia's null-conditional Stop call does nothing.
                this.mPlayer = null;
                this.mMedia = null;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }

        }


        #endregion

        #region 窗口关闭相关事件

        // 点击关闭按钮
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing raises Window_Closing, which stops playback and releases the player.
                this.Close();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        // 窗口关闭前事件
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Stops and resets the display first, then DeInitPlayer detaches handlers and
                // disposes the player.
                StopPlayMedia();

                // 释放播放器资源
                DeInitPlayer();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }
        #endregion

        #region 通用事件

        // 拖动窗口
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DragMove is only valid while the left button is held, hence the check.
                this.DragMove();
            }
        }


        // 窗口位置变化时
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // Keeps the window inside the virtual screen. Each edge is clamped on its own: for
            // example, a restored X of -20 with a screen X of 0 moves Left to 0.
            System.Drawing.Rectangle vScreenRegion =
                System.Windows.Forms.SystemInformation.VirtualScreen; //获取屏幕尺寸
            Rect rct = this.RestoreBounds; //只有Normal时候才是可移动的  

            #region MyRegion

            if (rct.X <= vScreenRegion.X)
            {
                this.Left = vScreenRegion.X;
            }

            if (rct.Y <= vScreenRegion.Y)
            {
                this.Top = vScreenRegion.Y;
            }

            // Here the right and bottom edges are tested against the screen's Width and Height;
            // when one is reached, the window is placed so that its far edge sits at that value.
            if (rct.Right >= vScreenRegion.Width)
            {
                this.Left = vScreenRegion.Width - rct.Width;
            }

            if (rct.Bottom >= vScreenRegion.Height)
            {
                this.Top = vScreenRegion.Height - rct.Height;
            }

            #endregion
        }

        // 停止播放
        public void StopPlayMedia()
        {
            // Also runs from Events_MediaEnded and Window_Closing. The slider goes to 0 both
            // before and after Stop, the elapsed time reads 00:00:00, and the ViewModel gets the
            // "play" images, so the window shows a stopped state.
            this.sliderTimeLine.Value = 0;
            mPlayer?.Stop();


            this.sliderTimeLine.Value = 0;
            this.tbPassedTime.Text = TimeSpan.Zero.ToString(@"hh\:mm\:ss");
           
            // With the flag false, the next btnPlay_Click takes the Play branch.
            mPlayFlg = false;
            mMVPalyerVM.PalyNormalImage = Paramter.CommonParamter.CONTROL_PALY_NORMAL;
            mMVPalyerVM.PalyHoverImage= Paramter.CommonParamter.CONTROL_PALY_HOVER;
        }

        // 播放/暂停按钮
        private void btnPlay_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // mPlayFlg starts true because Window_Loaded starts playback by itself, so the
                // first click pauses.
                if (mPlayFlg)
                {
                    this.mPlayer.Pause();
                    mPlayFlg = false;
                    playText.Text = "播放";
                }
                else
                {
                    mPlayFlg = true;
                    playText.Text = "暂停";
                    this.mPlayer.Play();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }

        }


        #endregion



        #region 按钮、滑动条事件
        //声音按钮
        private void btnSound_Click(object sender, RoutedEventArgs e)
        {
            // Muting stores the slider value and moves the slider to 0; unmuting puts the stored
            // value back. For example, slider at 70: mute saves 70 and shows 0, unmute returns the
            // slider to 70.
            if (mPlayer.Mute)
            {
                mPlayer.Mute = false;
                soundText.Text = "声音";
                this.sliderVolumeLine.Value = mVolumeBeforeMute;
            }
            else
            {
                mVolumeBeforeMute = this.sliderVolumeLine.Value;
                mPlayer.Mute = true;
                soundText.Text = "静音";
                this.sliderVolumeLine.Value = 0;
            }
        }




        private void Window_Closed(object sender, EventArgs e)
        {
        }


        // 拖拽完毕时
        private void sliderTimeLine_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            try
            {
            }
            finally
            {
                // The finally block always clears the flag, so position and time updates from the
                // player take over the slider and label again once a drag ends.
                this.mIsDrag = false;
            }
        }

        // 拖拽开始时
        private void sliderTimeLine_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            // While mIsDrag is set, Events_TimeChanged and Events_PlayerPositionChanged leave the
            // slider and elapsed-time label alone, so player updates do not fight the user's drag.
            // The field is volatile because it is also read inside handlers that player events
            // schedule.
            mIsDrag = true;
        }


        // 时间滑动条Value发生变化时
        private void sliderTimeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            { 
                // 拖拽情况下
                if (this.mIsDrag)
                {
                    // Seeks only during a drag; slider values set by Events_PlayerPositionChanged
                    // arrive with mIsDrag false and so do not seek back into the player.
                    this.tbPassedTime.Text = TimeSpan.FromMilliseconds(this.mMediaDuration * (e.NewValue)).ToString(@"hh\:mm\:ss");


                    // 跳转播放位置
                    mPlayer.Position = (float)e.NewValue;

                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }




        // 声音滑动条Value发生变化时
        private void sliderVolumeLine_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (mPlayer != null)
            {
                // The slider value is cut to an int. A result of 0 counts as mute and anything
                // else unmutes, which keeps btnSound_Click's text and the player's mute state in
                // step with the slider.
                mPlayer.Volume = (int)e.NewValue;
                if (mPlayer.Volume != 0)
                {
                    mPlayer.Mute = false;
                    this.soundText.Text = "声音";
                }
                else
                {
                    mPlayer.Mute = true;
                    this.soundText.Text = "静音";
                }
            }
        }
        #endregion




        #region

        private void Events_PlayerOpening(object sender, EventArgs e)
        {
        }


        private void Events_PlayerEncounteredError(object sender, EventArgs e)
        {
            // 打印日志
            LogHelper.Instance.Error(string.Format(@"PlayerEncounteredError: Play Media File:{0}", this.mFilePath));
        }

        /// <summary>
        /// Cache above 95 percent hides the buffering text and shows the total time. Any value from
        /// just above 0 up to 95 shows the percentage cut to an int in place of the total time. A
        /// value of 0 or less changes nothing.
        /// </summary>
        private void Events_PlayerBuffering(object sender, MediaPlayerBuffering e)
        {
            if (e.NewCache > 95)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (tbCache.Visibility == Visibility.Visible)
                        {
                            tbCache.Visibility = Visibility.Hidden;
                        }
                        if (tbSumTime.Visibility != Visibility.Visible)
                        {
                            tbSumTime.Visibility = Visibility.Visible;
                        }

                        this.tbCache.Text = "";
                    }));
            }
            else if (e.NewCache > 0)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (tbCache.Visibility != Visibility.Visible)
                        {
                            tbCache.Visibility = Visibility.Visible;
                        }
                        if (tbSumTime.Visibility == Visibility.Visible)
                        {
                            tbSumTime.Visibility = Visibility.Hidden;
                        }

                        this.tbCache.Text = string.Format(@"缓冲...{0}%", (int)e.NewCache);
                    }));
            }
        }


        private void Events_PlayerPlaying(object sender, EventArgs eventArgs)
        {
        }

        private void Events_PlayerStopped(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Occurs when the player has ended playing the media file.
        /// </summary>
        private void Events_MediaEnded(object sender, EventArgs e)
        {
            // The player raises this event off the UI thread, so the reset is posted to the
            // dispatcher before it touches controls.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                //播放器状态
                StopPlayMedia();
            }));
        }


        #region CurrentTime

        // 播放进度改变事件
        private void Events_TimeChanged(object sender, MediaPlayerTimeChanged e)
        {
            // The closure captures e, so the queued action reads the event's time even after the
            // handler has returned.
            this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            if (!mIsDrag)
                            {
                                TimeSpan ts = TimeSpan.FromMilliseconds(e.NewTime);

                                this.tbPassedTime.Text = TimeSpan.FromMilliseconds(e.NewTime).ToString(@"hh\:mm\:ss");

                                // 处理翻页

                                if (this.mdicTurnPageIndex.Count > 0 && this.TurnPageCallBack != null)
                                {
                                    // Keys are whole seconds and values page indexes. The current
                                    // time is cut to whole seconds: NewTime 12345 ms gives 12, so
                                    // a key of 12 calls TurnPageCallBack with its page. Only the
                                    // first match is used, and the callback runs on another thread
                                    // through ThreadEx.Run, so the dispatcher is not blocked.
                                    foreach ( var item in this.mdicTurnPageIndex)
                                    {
                                        int nSecond = item.Key;
                                        int nPageIndex = item.Value;

                                        if ((int)ts.TotalSeconds == nSecond)
                                        {
                                            ThreadEx.Run(() =>
                                            {
                                                this.TurnPageCallBack(nPageIndex);
                                            });
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Instance.Error(ex);
                        }
                    })
            );
        }

        //进度条前进事件
        private void Events_PlayerPositionChanged(object sender, MediaPlayerPositionChanged e)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    if (!mIsDrag)
                    {
                        // NewPosition is on the same fraction scale as the slider, so it is
                        // assigned directly.
                        this.sliderTimeLine.Value = e.NewPosition;
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                }
            }));
        }

        private void Events_StateChanged(object sender, MediaStateChange e)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
                    {

                    }));
        }

        private void Events_DurationChanged(object sender, MediaDurationChange e)
        {
            // Stored before dispatching, because the seek code multiplies the slider fraction by
            // this value in milliseconds. Until this event arrives it stays 0 and the seek labels
            // show 00:00:00.
            this.mMediaDuration = e.NewDuration;
            this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        this.tbSumTime.Text = TimeSpan.FromMilliseconds(e.NewDuration).ToString(@"hh\:mm\:ss");
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error(ex);
                    }
                }));
        }
        #endregion

        #endregion

        // 窗口按下快捷键事件
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape closes the window through the same Closing path as the close button, and
            // Handled stops the key from going further.
            if (e.Key == Key.Escape)
            {
                this.Close();
                e.Handled = true;
            }
        }
    }
}
