/*
 * A popup window that shows images through ucImage and sits next to a given screen point. Set
 * StartPoint before calling InitData. InitData sizes the image control, copies that size onto the
 * window and then calls SetWinPos. SetWinPos puts the window above, below or beside StartPoint and
 * shows one of four pointer images aimed at it. When the window closes, only the FULL_IMAGE bit is
 * cleared from the player's current features.
 */
using SELMELIO.Logs;
using SELMELIO.Models.Interface;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.utility.View;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// 图片查看弹窗
    /// </summary>
    public partial class PopupImageViewer : SDKBaseWindow
    {
        /// <summary>
        /// 当前页面ID
        /// </summary>
        public string ResId { get; set; }
        /// <summary>
        /// 开始点位
        /// </summary>
        public System.Drawing.Point StartPoint { get; set; } = new System.Drawing.Point(-1, -1);
        /// <summary>
        /// 屏幕宽度
        /// </summary>
        private double mScreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
        /// <summary>
        /// 屏幕高度
        /// </summary>
        private double mScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PopupImageViewer()
        {
            InitializeComponent();
            this.Loaded += PopupImageViewer_Loaded;
            // The Closing handler runs on every close, whether from ESC or from the close button.
            this.Closing += PopupImageViewer_Closing;
        }
        #region 弹窗是否为大图状态功能位 
        private void PopupImageViewer_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //取消图片查看状态功能位
            PlayerWinManager.Instance.SendMsg(new PlayerFeatureMsg() { Features = PlayerWinManager.Instance.CurFeatures & (~PlayerFeatures.FULL_IMAGE), Uid = nameof(PopupImageViewer) });
        }
        #endregion

        #region 初始化

        /// <summary>
        /// 加载后调用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PopupImageViewer_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 初始化图片展示数据
        /// </summary>
        /// <param name="lstPicPath">图片路径地址</param>
        public bool InitData(List<string> lstPicPath)
        {
            try
            {
                // The list counts as network if any path contains "http" anywhere, ignoring case.
                // One such path makes the whole list use the fixed 600x400 bound.
                bool isNetwork = lstPicPath.Any(item => item.IndexOf("http", StringComparison.OrdinalIgnoreCase) >= 0);
                bool initFlag = false;
                if (isNetwork)
                {
                    initFlag = this.ucImage.InitData(lstPicPath, isNetwork, 600, 400);
                }
                else
                {
                    // Local images are bounded by the primary screen size less 30 on each axis.
                    initFlag = this.ucImage.InitData(lstPicPath, isNetwork, SystemParameters.PrimaryScreenWidth - 30, SystemParameters.PrimaryScreenHeight - 30);
                }
                if (initFlag)
                {
                    // The window takes the size the image control settled on. SetWinPos reads
                    // Height and Width, so these assignments must come first.
                    this.Height = ucImage.ImageHeight;
                    this.Width = ucImage.ImageWidth;
                    //设置弹窗的位置默认
                    this.SetWinPos();
                }
                return initFlag;
            }
            catch (Exception ex)
            {
                // On any exception the failure is logged and false is returned, and the window is
                // not positioned.
                LogHelper.Instance.Error("初始化图片数据失败！" + ex);
                return false;
            }
        }

        #endregion

        #region 事件
        /// <summary>
        /// ESC关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.Close();
            }
        }
        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        /// <summary>
        /// 根据开始点位设置弹窗坐标
        /// </summary>
        private void SetWinPos()
        {
            // (-1, -1) is the default, meaning no point was given, so the window keeps its default
            // position.
            if (this.StartPoint.X == -1 || this.StartPoint.Y == -1)
            {
                return;
            }
            var matrix = VisualHelper.GetTransformFromDevice(this);
            var pointTemp = matrix.Transform(new Point(this.StartPoint.X, this.StartPoint.Y));
            // StartPoint is converted from device pixels with the window's device transform,
            // truncated to whole units and stored back.
            this.StartPoint = new System.Drawing.Point((int)pointTemp.X, (int)pointTemp.Y);
            // The screen size is scaled with the same matrix, so it is in the same units as
            // StartPoint.
            Vector dpiSuitableScreenVector = new Vector(mScreenWidth, mScreenHeight) * matrix;
            mScreenWidth = dpiSuitableScreenVector.X;
            mScreenHeight = dpiSuitableScreenVector.Y;
            // The 15 units of extra room leave space for the pointer image.
            double checkHeight = this.Height + 15;
            double checkWidth = this.Width + 15;

            double win_left = 0;
            double win_top = 0;
            double img_left = 0;
            double img_top = 0;

            // The window goes above the point when its height plus 15 fits there, and the pointer
            // is shown at the bottom.
            if (checkHeight < this.StartPoint.Y)
            {
                //从下方小三角
                win_top = this.StartPoint.Y - checkHeight;
                double imgLeftAd = 0;
                // Horizontally, the window first tries to extend right from the point. If that
                // fails it tries to end at the point. Otherwise it is pinned to the right screen
                // edge.
                if (this.StartPoint.X + this.Width < mScreenWidth)
                {
                    win_left = this.StartPoint.X;
                    imgLeftAd = -5;
                }
                else if (this.StartPoint.X > this.Width)
                {
                    win_left = this.StartPoint.X - this.Width;
                    imgLeftAd = 4;
                }
                else
                {
                    win_left = mScreenWidth - this.Width;
                    imgLeftAd = 5;
                }
                // The pointer offset is the point's distance from the window's left edge, less 30
                // once above 30. For example, X 500 and win_left 300 give 200, then 170, and the
                // margin becomes 170 + 4.
                img_left = Math.Abs(this.StartPoint.X - win_left);
                img_left = img_left > 30 ? (img_left - 30) : img_left;

                // The window grows by 15 for the pointer row, and the image spans rows 0–1 across
                // all three columns.
                this.Height += 15;
                this.bottomImage.Visibility = Visibility.Visible;
                Grid.SetRow(ucImage, 0);
                Grid.SetRowSpan(ucImage, 2);
                Grid.SetColumn(ucImage, 0);
                //往左移动15像素 加边框
                this.bottomImage.Margin = new Thickness(img_left + imgLeftAd, -5, -2, 0);
                Grid.SetColumnSpan(ucImage, 3);
            }
            else
            {
                // The window goes below the point when it fits there, and the pointer is shown at
                // the top.
                if (this.StartPoint.Y + checkHeight < mScreenHeight)
                {
                    //从上方小三角
                    win_top = this.StartPoint.Y;
                    double imgLeftAd = 0;
                    if (this.StartPoint.X + this.Width < mScreenWidth)
                    {
                        win_left = this.StartPoint.X;
                        imgLeftAd = -5;
                    }
                    else if (this.StartPoint.X > this.Width)
                    {
                        win_left = this.StartPoint.X - this.Width;
                        imgLeftAd = 4;
                    }
                    else
                    {
                        win_left = mScreenWidth - this.Width;
                        imgLeftAd = 5;
                    }
                    img_left = Math.Abs(this.StartPoint.X - win_left);
                    img_left = img_left > 30 ? (img_left - 30) : img_left;

                    this.Height += 15;
                    this.topImage.Visibility = Visibility.Visible;
                    // With the pointer row on top, the image moves down to rows 1–2.
                    Grid.SetRow(ucImage, 1);
                    Grid.SetRowSpan(ucImage, 2);
                    Grid.SetColumn(ucImage, 0);
                    Grid.SetColumnSpan(ucImage, 3);
                    //往左移动15像素 加边框
                    this.topImage.Margin = new Thickness(img_left + imgLeftAd, 0, 0, -5);
                }
                else
                {
                    // When the window fits neither above nor below, it is bottom-aligned to the
                    // screen and the pointer goes on a side.
                    win_top = mScreenHeight - this.Height;
                    //左右方小三角
                    if (this.StartPoint.X + checkWidth < mScreenWidth)
                    {
                        win_left = this.StartPoint.X;
                        this.Width += 15;

                        // The vertical pointer offset is the point's distance from the window top,
                        // less 20 once above 20. For example, win_top 400 and Y 600 give 200, then
                        // 180.
                        img_top = Math.Abs(win_top - this.StartPoint.Y);
                        img_top = img_top > 20 ? (img_top - 20) : img_top;

                        this.leftImage.Visibility = Visibility.Visible;
                        Grid.SetRow(ucImage, 0);
                        Grid.SetRowSpan(ucImage, 3);
                        Grid.SetColumn(ucImage, 1);
                        Grid.SetColumnSpan(ucImage, 2);
                        //往左移动15像素 加边框
                        this.leftImage.Margin = new Thickness(-2, img_top, -10, 0);
                    }
                    else if (this.StartPoint.X > checkWidth)
                    {
                        // The window is placed to the left of the point with the pointer on its
                        // right, ending 15 before the point.
                        win_left = this.StartPoint.X - checkWidth;
                        this.Width += 15;

                        img_top = Math.Abs(win_top - this.StartPoint.Y);
                        img_top = img_top > 20 ? (img_top - 20) : img_top;

                        this.rightImage.Visibility = Visibility.Visible;
                        Grid.SetRow(ucImage, 0);
                        Grid.SetRowSpan(ucImage, 3);
                        Grid.SetColumn(ucImage, 0);
                        Grid.SetColumnSpan(ucImage, 2);
                        //往左移动15像素 加边框
                        this.rightImage.Margin = new Thickness(-10, img_top, -2, 0);
                    }
                    else
                    {
                        // If no side fits, the window is pinned to the right edge with no pointer,
                        // and the method returns early.
                        win_left = mScreenWidth - this.Width;
                        this.Left = win_left;
                        this.Top = win_top;
                        return;
                    }
                }
            }


            this.Left = win_left;
            this.Top = win_top;
        }
        #endregion

    }
}
