/*
 * Hosts an overlay window for an H5 resource player. On load it logs the open, sizes and centres
 * itself against the base window's Root, and hooks window-state changes. Page buttons hand
 * navigation to page script through EventCallService as goPre();/goNext(); calls. Close paths
 * check ResourceStatistics for unsaved data and ask before closing. On the ZXX platform the two
 * close controls are registered with the reader root and placed on the canvas by the book's page
 * count, while mouse handlers adjust and replay storyboards from the window resources.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SELMELIO.Controls;
using lantevan.sdk.utility;
using lantevan.sdk.utility.View;
using System.Windows.Input;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// H5ViewOverlay.xaml 的交互逻辑
    /// </summary>
    public partial class H5ViewOverlay : SDKBaseWindow
    {
        private bool isInitialized;
        private bool isShowImage;
        private bool isImageMode;
        private bool isMediaMode;

        /// <summary>
        /// Reads always return true, and the setter body is empty, so assigning false in
        /// IniControlsPosition does not change what later reads return.
        /// </summary>
        public bool IsH5Resource { get { return true; } set { } }
        private bool IsImages { get { return true; } set { } }
        private bool IsMediaPlayer { get { return true; } set { } }
        public H5ViewOverlay(int imageCount = 0, bool ismediaPlayer = false)
        {
            InitializeComponent();
        }

        #region 窗口事件
        /// <summary>
        /// 初始化按钮位置（国家中小学智慧教育平台左边缘比右边缘靠后一点）
        /// </summary>
        void IniControlsPosition()
        {
            if (SDKHelper.AppPlatform == Platform.ZXX)
            {
                // The reader root gets references to both close controls before they are placed,
                // so it can reach the same elements this window positions.
                SELMELIO.OnlineReader.Resource.Root.Instance().CloseLeftCtrl = leftClose;
                SELMELIO.OnlineReader.Resource.Root.Instance().CloseRightCtrl = rightClose;
                // The page count alone picks the layout branch: 1, then 2 or 3, then every other
                // value, including 0.
                int imageCount = SELMELIO.OnlineReader.Resource.BookJsonObject2.Instance().GetPageCount();
                if (imageCount == 1)
                {
                    // With one page the right close control gets Left = 1120 and Right = 10.
                    Canvas.SetLeft(rightClose, 1200 - 80); //根据有无教辅资源，奇数偶数，调整
                    Canvas.SetRight(rightClose, 10);//根据有无教辅资源，奇数偶数，调整
                }
                else if (imageCount == 2 || imageCount == 3)
                {
                    //单页-图书
                    Canvas.SetLeft(rightClose, 1220 - 72);
                    Canvas.SetRight(rightClose, 20);//根据有无教辅资源，奇数偶数，调整
                    Canvas.SetBottom(rightClose, 0);
                    Canvas.SetTop(rightClose, 0);
                }
                else
                {
                    // (1100 - 60) * 2 - 1 = 2079, and both close controls get this same Left with
                    // Right = 1.
                    Canvas.SetLeft(leftClose, (1100 - 60) * 2 - 1);
                    Canvas.SetRight(leftClose, 1);
                    Canvas.SetLeft(rightClose, (1100 - 60) * 2 - 1);
                    Canvas.SetRight(rightClose, 1);
                }
            }
            // This check runs after the ZXX block and is separate from it, so it applies whatever
            // the page count was.
            if (SDKHelper.AppPlatform == Platform.KETANG)
            {
                IsH5Resource = false;
            }
        }

        /// <summary>
        /// 窗口加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void H5ViewOverlay_Loaded(object sender, RoutedEventArgs e)
        {
            DeviceController.LogInsertOperationPath("/学生/学习资源/教材资源播放", "播放打开", "");

            // Sizing runs before the StateChanged hook is attached, so the initial layout does not
            // trigger the state handler.
            InitSize();
            this.StateChanged += new EventHandler(Window_StateChanged);
            //（WPS部分模板顶部报名条遮挡）“正版教材全媒体资源服务平台”：右上角看不到“关闭按钮”按钮及左右切换翻灰色箭头
            SDKHelper.SpecialPeopleHandle("");
        }

        /// <summary>
        /// 初始化大小
        /// </summary>
        private void InitSize()
        {
            // When Result() is true, the sizing work is passed to H5ExternOperation.Start as a
            // callback instead of running inline, and the method returns without reaching the
            // direct path below.
            if (H5ExternOperation.Result())
            {
                if (this.FullScreen)
                {
                    H5ExternOperation.Start(() =>
                    {
                        // Full screen first stretches to the work area, and this holds if Root is
                        // null; when Root exists, the lines below replace it with Root's size.
                        this.Width = SystemParameters.WorkArea.Width;
                        this.Height = SystemParameters.WorkArea.Height;
                        Canvas.SetLeft(this, SystemParameters.WorkArea.Left);
                        Canvas.SetTop(this, SystemParameters.WorkArea.Top);

                        if (this != null && base.Root != null)
                        {
                            this.Width = base.Root.RenderSize.Width;
                            this.Height = base.Root.RenderSize.Height;
                            // Centring example: a 1920x1040 work area and a 1600x900 Root give
                            // Left = 160 and Top = 70; a Root larger than the work area gives
                            // negative offsets.
                            Canvas.SetLeft(this, (SystemParameters.WorkArea.Width - base.Root.RenderSize.Width) / 2);
                            Canvas.SetTop(this, (SystemParameters.WorkArea.Height - base.Root.RenderSize.Height) / 2);
                        }
                    });
                }
                else
                {
                    // Outside full screen, nothing is resized unless Root is present.
                    if (this != null && base.Root != null)
                    {
                        this.Width = base.Root.RenderSize.Width;
                        this.Height = base.Root.RenderSize.Height;
                        Canvas.SetLeft(this, (SystemParameters.WorkArea.Width - base.Root.RenderSize.Width) / 2);
                        Canvas.SetTop(this, (SystemParameters.WorkArea.Height - base.Root.RenderSize.Height) / 2);
                    }
                }
                return;
            }

            // This repeats the same two sizing rules as the branch above, but runs synchronously.
            if (this.FullScreen)
            {
                this.Width = SystemParameters.WorkArea.Width;
                this.Height = SystemParameters.WorkArea.Height;
                Canvas.SetLeft(this, SystemParameters.WorkArea.Left);
                Canvas.SetTop(this, SystemParameters.WorkArea.Top);

                if (this != null && base.Root != null)
                {
                    this.Width = base.Root.RenderSize.Width;
                    this.Height = base.Root.RenderSize.Height;
                    Canvas.SetLeft(this, (SystemParameters.WorkArea.Width - base.Root.RenderSize.Width) / 2);
                    Canvas.SetTop(this, (SystemParameters.WorkArea.Height - base.Root.RenderSize.Height) / 2);
                }
            }
            else
            {
                if (this != null && base.Root != null)
                {
                    this.Width = base.Root.RenderSize.Width;
                    this.Height = base.Root.RenderSize.Height;
                    Canvas.SetLeft(this, (SystemParameters.WorkArea.Width - base.Root.RenderSize.Width) / 2);
                    Canvas.SetTop(this, (SystemParameters.WorkArea.Height - base.Root.RenderSize.Height) / 2);
                }
            }
        }

        /// <summary>
        /// 窗口状态改变事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            // A forced collection runs only on a return to Normal state, not on minimize or
            // maximize.
            if (this.WindowState == WindowState.Normal)
                GC.Collect();
        }

        /// <summary>
        /// 关闭资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing goes straight through when no resource data changed; otherwise it closes
            // only when the user picks Yes, and any other answer keeps the window open.
            if (ResourceStatistics.Shared.IsResourceDataChanged())
            {
                SELMELIO.PlayerMessageBoxResult res = Message.ShowGlobalConfirmWindow("数据没有保存,是否退出?", "数据提醒");
                if (res == SELMELIO.PlayerMessageBoxResult.Yes)
                {
                    this.Close();
                }
            }
            else
            {
                this.Close();
            }
        }


        /// <summary>
        /// Collapsed removes the waiting control from layout as well as hiding it.
        /// </summary>
        public void HideWaitControl()
        {
            waitingControl.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 按钮事件
        private void BtnClose_Click_1(object sender, RoutedEventArgs e)
        {
            // Null arguments are fine here because btnClose_Click reads neither sender nor e.
            btnClose_Click(null, null);
        }

        private void BtnPrePage_Click(object sender, RoutedEventArgs e)
        {
            // Navigation is done by the page script, so this window keeps no page index of its
            // own.
            EventCallService.Instance.CallJS("goPre();");
        }

        private void BtnNextPage_Click(object sender, RoutedEventArgs e)
        {
            EventCallService.Instance.CallJS("goNext();");
        }

        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The mask test is true whenever Control is held, even with other modifiers. F and F5
            // are swallowed with no modifier check.
            if (e.Key == Key.F
                            || e.Key == Key.F5
                            || (e.Key == Key.D && ((Keyboard.Modifiers & ModifierKeys.Control) > 0))
                            || (e.Key == Key.P && ((Keyboard.Modifiers & ModifierKeys.Control) > 0)))
                e.Handled = true;
        }
        #endregion

        #region  触屏按钮事件 
        /// <summary>
        /// Setting To changes the shared storyboard resource, so the value 94 stays for every later
        /// run of BtnRightEnterAnimation.
        /// </summary>
        private void BtnRightOSK_MouseEnter(object sender, MouseEventArgs e)
        {
            ((this.Resources["BtnRightEnterAnimation"] as Storyboard).Children[0] as DoubleAnimation).To = 94;
            (this.Resources["BtnRightEnterAnimation"] as Storyboard).Begin(BtnNextPage);
        }

        /// <summary>
        /// From = 94 makes the leave animation start from the value the enter animation targets.
        /// </summary>
        private void BtnLeftOSK_MouseLeave(object sender, MouseEventArgs e)
        {
            ((this.Resources["BtnLeftLeaveAnimation"] as Storyboard).Children[0] as DoubleAnimation).From = 94;
            (this.Resources["BtnLeftLeaveAnimation"] as Storyboard).Begin(BtnPrePage);
        }
        private void BtnLeftOSK_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the To assignment depends on the left button; Begin and the capture release
            // below run for any button.
            if(e.ChangedButton== MouseButton.Left)
                ((this.Resources["BtnLeftDownAnimation"] as Storyboard).Children[0] as DoubleAnimation).To = 1;
            (this.Resources["BtnLeftDownAnimation"] as Storyboard).Begin(BtnPrePage);
            // Releasing capture lets the button stop receiving mouse input once the press
            // animation has started.
            BtnPrePage.ReleaseMouseCapture();
        }
        #endregion




    }
}
