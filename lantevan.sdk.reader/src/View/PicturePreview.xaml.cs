/*
 * Hosts the image control `ucImage` in a window that sizes itself to the image size `ucImage`
 * reports. Every navigation, zoom and rotate request is forwarded to that control. `InitData` must
 * be called first. It chooses network or local loading, sizes the window and wires the optional
 * double-click handler. It then enters full or normal screen and adds Next, Prev and Close to the
 * player manager's feature mask, and closing the window removes Next and Prev again. The toolbar
 * button tracks full-screen state in `mIsFullScreen`, while the double-click handler reads
 * `WindowState` directly.
 */
using SELMELIO.Controls;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.OsInfo;
using SELMELIO.Windows;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using lantevan.sdk.utility.View;
using SELMELIO.Models.Interface;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// 图片预览
    /// </summary>
    public partial class PicturePreview : SDKBaseWindow, ICardPlayer
    {
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public PicturePreview()
        {
            InitializeComponent();
            Loaded += PicturePreview_Loaded;
            // Because this runs on `Closing`, the feature update is sent before the window goes
            // away, and it is sent even if the close is later cancelled.
            this.Closing += PicturePreview_Closing;
        }

        //最大化状态标识
        private bool mMaxState;
        //是否双击放大窗口
        public bool DoubleClickFlg
        {
            // Read only inside `InitData` after a successful load, so it must be set before
            // `InitData` is called.
            get;
            set;
        }
        /// <summary>
        /// 获取资源ID
        /// </summary>
        public string ResId { get; set; }

        /// <summary>
        /// Primary-screen size in physical pixels, captured when the window is constructed;
        /// `InitData` takes its limits from `SystemParameters` instead.
        /// </summary>
        private double mScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
        private double mScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

        /// <summary>
        /// 窗体关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PicturePreview_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clears only the Next and Prev bits and keeps every other bit of the current mask;
            // for example, Next|Prev|Close becomes Close.
            PlayerWinManager.Instance.SendMsg(new PlayerFeatureMsg()
            {
                Uid = "PicturePreview",
                Features = PlayerWinManager.Instance.CurFeatures & ~(PlayerFeatures.Next | PlayerFeatures.Prv),
            });
        }
        void PicturePreview_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        ///  鼠标双击，放大/缩小图片
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PicturePreview_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A maximized window is restored and the image is set back to its original ratio.
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.WindowState = System.Windows.WindowState.Normal;
                btnRatio_Click(null, null);
            }
            else
            {
                this.WindowState = System.Windows.WindowState.Maximized;
                // After maximizing, zooms one step at a time until `ucImage` reports that the
                // rendered image exceeds the screen.
                while (!ucImage.CheckRenderIsOverScreen())
                {
                    ZoomIn();
                }
            }
            // Marks the double-click handled so it goes no further up the tree.
            e.Handled = true;
        }
        /// <summary>
        /// 初始化数据(静态数据 路径->根目录 绝对数据 url或者UrlInfo对象集合(带加密情况) -> 本地字符串 网络Url)
        /// </summary>
        /// <param name="lstPicPath">图片路径集合</param>
        /// <param name="isShowToolFlg">是否显示工具栏</param>
        /// <param name="isMaxState">是否图片充满屏幕</param>
        /// <returns></returns>
        public bool InitData(List<string> lstPicPath, bool isShowToolFlg = true, bool isMaxState = true)
        {
            try
            {
                if (!isShowToolFlg)
                {
                    // The zero height matters because later lines subtract `gridTool.Height` from
                    // the available height and add it to the window height.
                    gridTool.Height = 0;
                    gridTool.Visibility = System.Windows.Visibility.Collapsed;
                }
                mMaxState = isMaxState;
                bool isRet = false;
                // If any path contains "http" anywhere, ignoring case, the whole list loads in
                // network mode, including lists that mix local and remote paths.
                if (lstPicPath.Any(item => item.IndexOf("http", StringComparison.OrdinalIgnoreCase) >= 0))
                {
                    // Limits the image to the primary screen minus 100 in width and minus the
                    // toolbar height and 40 in height; a 1920x1080 screen with a 50-high toolbar
                    // gives 1820 x 990.
                    isRet = ucImage.InitData(lstPicPath, true, SystemParameters.PrimaryScreenWidth - 100, SystemParameters.PrimaryScreenHeight - gridTool.Height - 40);
                }
                else
                {
                    isRet = ucImage.InitData(lstPicPath, false, SystemParameters.PrimaryScreenWidth - 100, SystemParameters.PrimaryScreenHeight - gridTool.Height - 40);
                }
                if (isRet)
                {
                    // Window height is the image height plus the toolbar's height and vertical
                    // margins plus the top and bottom border.
                    Height = ucImage.ImageHeight + gridTool.Height + gridTool.Margin.Top + gridTool.Margin.Bottom + BorderThickness.Top + BorderThickness.Bottom;
                    // The toolbar width plus its side margins is the narrowest the window may be;
                    // a 300-wide image with a 400-wide toolbar and 10 on each side gives 420
                    // before borders are added.
                    double minWidth = gridTool.Width + gridTool.Margin.Left + gridTool.Margin.Right;
                    if (ucImage.ImageWidth >= minWidth)
                        Width = ucImage.ImageWidth;
                    else
                        Width = minWidth;
                    Width = Width + (BorderThickness.Left + BorderThickness.Right);
                    // The handler is attached here, and only after a successful load.
                    if (DoubleClickFlg)
                        this.PreviewMouseDoubleClick += PicturePreview_PreviewMouseDoubleClick;
                    // Keeps `mIsFullScreen` matched to the starting state so the first full-screen
                    // button click switches the other way.
                    if (mMaxState)
                    {
                        ChangeToFullScreen();
                        mIsFullScreen = true;
                    }
                    else
                    {
                        ChangeToNormalScreen();
                        mIsFullScreen = false;
                    }
                    // Sent only on success: adds Next, Prev and Close to whatever bits the manager
                    // already holds.
                    PlayerWinManager.Instance.SendMsg(new PlayerFeatureMsg()
                    {
                        Uid = "PicturePreview",
                        Features = PlayerWinManager.Instance.CurFeatures | PlayerFeatures.Next | PlayerFeatures.Prv | PlayerFeatures.Close,
                    });
                }
                return isRet;
            }
            catch (Exception e)
            {
                // Any failure while loading or sizing is logged and reported as false rather than
                // thrown.
                LogHelper.Instance.Error("初始化图片数据失败！" + e);
                return false;
            }
        }

        /// <summary>
        /// 非工具栏拖动电子板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Titlebar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // `DragMove` requires the left button to be down, so other buttons are ignored.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
        /// <summary>
        /// 按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                // Closing raises `PicturePreview_Closing`, which withdraws the Next and Prev
                // features.
                this.Close();
            }
        }
        /// <summary>
        /// 下一张
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            PlayNext();
        }
        /// <summary>
        /// 前一张
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            PlayPrevious();
        }
        /// <summary>
        /// 原始比例
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void btnRatio_Click(object sender, RoutedEventArgs e)
        {
            // Also called with null arguments from the double-click handler; neither argument is
            // used.
            ucImage.ChangeRatio();
        }
        /// <summary>
        /// 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void btnEnlarge_Click(object sender, RoutedEventArgs e)
        {
            ZoomIn();
        }
        /// <summary>
        /// 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void btnLessen_Click(object sender, RoutedEventArgs e)
        {
            ZoomOut();
        }
        /// <summary>
        /// 向左旋转90度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void btnLeftRotation_Click(object sender, RoutedEventArgs e)
        {
            RotationLeft();
        }
        /// <summary>
        /// 向右旋转90度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void btnRightRotation_Click(object sender, RoutedEventArgs e)
        {
            RotationRight();
        }

        /// <summary>
        /// Starts true but `InitData` overwrites it to match `isMaxState`.
        /// </summary>
        bool mIsFullScreen = true;
        /// <summary>
        /// 全/恢复屏幕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            //先恢复图片比例（否则全屏后恢复的图片会很大或很小）
            btnRatio_Click(sender, e);
            // The branch follows the tracked flag, not `WindowState`, so it depends on `InitData`
            // having set the flag.
            if (mIsFullScreen)
            {
                ChangeToNormalScreen();
            }
            else
            {
                ChangeToFullScreen();
            }
            // Flipped after the switch so the flag records the state just entered.
            mIsFullScreen = !mIsFullScreen;
        }
        /// <summary>
        ///恢复成全屏
        /// </summary>
        private void ChangeToFullScreen()
        {
            // `TryFindResource` returns null when the storyboard is absent, in which case only the
            // window state changes.
            WindowState = System.Windows.WindowState.Maximized;
            Storyboard tempStoryboard = null;
            if ((tempStoryboard = TryFindResource("FullScreenState") as Storyboard) != null)
            {
                tempStoryboard.Begin();
            }
        }
        private void ChangeToNormalScreen()
        {
            // Same pattern as full screen, using the "NormalScreenState" storyboard.
            WindowState = System.Windows.WindowState.Normal;
            Storyboard tempStoryboard = null;
            if ((tempStoryboard = TryFindResource("NormalScreenState") as Storyboard) != null)
            {
                tempStoryboard.Begin();
            }
        }

        /// <summary>
        ///关闭图片预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// 判断是否有下一个对象
        /// </summary>
        /// <returns></returns>
        public bool HasNext()
        {
            // These `ICardPlayer` members delegate straight to `ucImage`; the window keeps no
            // picture index of its own.
            return ucImage.HasNext();
        }
        /// <summary>
        /// 播放下一个
        /// </summary>
        public void PlayNext()
        {
            ucImage.PlayNext();
        }

        /// <summary>
        /// 判断是否有上一个对象
        /// </summary>
        /// <returns></returns>
        public bool HasPrevious()
        {
            return ucImage.HasPrevious();
        }
        /// <summary>
        /// 播放上一个
        /// </summary>
        public void PlayPrevious()
        {
            ucImage.PlayPrev();
        }
        /// <summary>
        /// 关闭窗体
        /// </summary>
        public void CloseWin()
        {
            // Takes the same close path as the close button and Escape, so the Closing feature
            // update still runs.
            Close();
        }
        /// <summary>
        /// 放大
        /// </summary>
        public void ZoomIn()
        {
            ucImage.ZoomIn();
        }
        /// <summary>
        /// 缩小
        /// </summary>
        public void ZoomOut()
        {
            ucImage.ZoomOut();
        }
        /// <summary>
        /// 向左旋转90
        /// </summary>
        public void RotationLeft()
        {
            ucImage.RotationLeft();
        }
        /// <summary>
        /// 向右旋转90
        /// </summary>
        public void RotationRight()
        {
            ucImage.RotationRight();
        }
    }
}
