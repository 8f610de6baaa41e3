/*
 * Runs a narrow, always-on-top vertical toolbar window at the left screen edge. On Loaded it sizes
 * itself from the work area, registers its handlers on MessageHub, hooks WndProc and joins the
 * clipboard viewer chain. WndProc turns custom string messages into hub calls or tracking records,
 * pushes the window back to topmost when the application is deactivated, and passes clipboard
 * changes to SharePlanCode. When copied text starts with a share-link prefix, the static
 * ShowSharePlanWin flow runs. It checks the code on a background task, shows a modal pick-up
 * dialog, extracts the plan or folder, and uses the static window fields to allow one flow at a
 * time. The mouse handlers let the user drag the window vertically, kept within the work area.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using DesktopTool;
using Rostrum.Util;
using System.Text;
using MyMessageHub;
using Rostrum.Controls;
using System.Timers;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using Rostrum.Entity;

using Rostrum.BusinessContext;
using System.Windows.Controls;
using Rostrum.Util.HttpEngine;
using NLog;
using System.Threading.Tasks;
using DigiBook.DataTrack;

namespace DesktopTool
{
    /// <summary>
    /// VerticalToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class VerticalToolBar : Window
    {
        #region Field&Property
        /// <summary>
        /// Bound as DataContext in the constructor; its ContentHeight holds the summed list height
        /// and is used both for sizing and for placing the submenu.
        /// </summary>
        VerticalToolBarViewModel CurViewModel = new VerticalToolBarViewModel();
        /// <summary>
        /// Top offset of the window: a quarter of the work-area height, so the bar's default height
        /// of three quarters fills the rest of the screen.
        /// </summary>
        double leftTopBlank = SystemParameters.WorkArea.Height / 4;
        /// <summary>
        /// Height the window would need to show every item: the designed height plus the list
        /// content height, taken before the window is forced to three quarters of the work area.
        /// </summary>
        double expectedHeight;
        #region 异步计时
        private System.Windows.Forms.Timer DragMoveTimer = new System.Windows.Forms.Timer();
        #endregion
        #region 监视进程句柄
        /// <summary>
        /// 获取消息相关
        /// </summary>
        /// <param name="lpClassName"></param>
        /// <param name="lpWindowName"></param>
        /// <returns></returns>
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);
        /// <summary>
        /// Used by NotifyEx to send a CustomMsg structure to another window found by its title.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(int hWnd, int Msg, int wParam, ref CustomMsg lParam);
        /// <summary>
        /// Used to forward WM_DRAWCLIPBOARD to the next window in the clipboard viewer chain.
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        #endregion
        const int WM_LBUTTONDOWN = 0x0201;
        /// <summary>
        /// Handle of this window, set on Loaded and passed to SetWindowPos when topmost is
        /// restored.
        /// </summary>
        IntPtr hwd_toolBarV;
        /// <summary>
        /// Cursor position in screen pixels when the last move step was applied; Y of 0 means no
        /// drag is in progress, because mouse-up resets it.
        /// </summary>
        POINT initialPointY;//点击鼠标时响应时坐标
        POINT currentPointY;//拖动过程中获取的坐标
        bool inMoveState = false;//是否为拖拽状态
        /// <summary>
        /// Time of the last topmost reassertion; WndProc uses it to run SetWindowPos at most once
        /// every two seconds.
        /// </summary>
        DateTime lastCheckTime_Custom = DateTime.MinValue;
        /// <summary>
        /// Stays false until the first clipboard notification that carries text; that notification
        /// only sets the flag and its text is never parsed.
        /// </summary>
        private bool IgnoreFirstClipBoard = false;
        /// <summary>
        /// 提取计划代码窗口
        /// </summary>
        public static PickUpPlanWin PickUpPlanWin;
        /// <summary>
        /// 提取成功窗口
        /// </summary>
        static PickUpPlanSucWin PickUpPlanSucWin;
        /// <summary>
        /// 剪切板对象
        /// </summary>
        IntPtr mNextClipBoardViewerHWnd;
        /// <summary>
        /// 剪切板对象
        /// </summary>
        string ClipboardMsg;
        /// <summary>
        /// 最后记录的Y坐标
        /// </summary>
        double lastPositionY;
        /// <summary>
        /// Function item under the cursor at mouse-down; if a drag follows, mouse-up disables its
        /// execution and clears it.
        /// </summary>
        FunctionModel PressingMenuModel;

        //计时器窗口
        int iParentWnd;


        /// <summary>
        /// 锁、
        /// </summary>
        private static object _Lock = new object();

        /// <summary>
        /// Serialises SubMenu_Opened so two openings cannot reposition the popup and change item
        /// flags at the same time.
        /// </summary>
        private object locker = new object();


        #endregion
        #region 构造
        public VerticalToolBar()
        {
            InitializeComponent();
            // Bindings in the XAML, including ToolBar's items and the submenu content, resolve
            // against this view model.
            this.DataContext = CurViewModel;
            GlobalData.IsLoginWindow = false;
        }
        #endregion
        #region Event
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Must run first, because ContentHeight feeds the height calculation below and
            // SubMenu_Opened.
            SetListBoxHeight();
            this.Height += CurViewModel.ContentHeight;
            expectedHeight = this.Height;
            // Example: a work area 1040 high gives Top 260 (leftTopBlank), Height 780 and Width
            // 780 × 0.1265 ≈ 98.7; the ratio stored below is expectedHeight / 780.
            this.Height = SystemParameters.WorkArea.Height / 4 * 3;
            GraphicContext.ToolBarResizeRatio = expectedHeight / this.Height;
            this.Width = this.Height * 0.1265;
            this.Top = leftTopBlank;
            // Each handler is registered under a string key. Other windows reach this one through
            // MessageHub.Execute with that key, as WndProc does for the "…V" opacity keys.
            MessageHub.Register("HideToolBarOpisityV", HideToolBarOpisity);
            MessageHub.Register("ShowToolBarOpisityV", ShowToolBarOpisity);
            MessageHub.Register("HideToolBar", HideToolbar);
            MessageHub.Register("ShowToolBarV", ShowToolbarV);
            MessageHub.Register("HideSubMenuV", (i) => { SubMenu.IsOpen = false; return true; });
            MessageHub.Register("FocusV", (i) => { this.Focus(); return true; });
            MessageHub.Register("OpenBackGroundCanvas", OpenBackGroundCanvas);
            MessageHub.Register("SetTopmostV", SetTopmostV);
            VirtualWhiteboard.WBDataContext.helperMethod.HideAltTab(this);
            HwndSource source = HwndSource.FromVisual(this) as HwndSource;
            if (source != null)
            {
                // Hooks WndProc into this window's message loop, so the custom, activation and
                // clipboard messages reach it.
                source.AddHook(WndProc);
            }
            hwd_toolBarV = (IntPtr)CommonHelper.GetCurrenthWnd(this);
            IntPtr _windowHandle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            // Joins the clipboard viewer chain, so WndProc receives WM_DRAWCLIPBOARD on every
            // clipboard change.
            mNextClipBoardViewerHWnd = Rostrum.Util.Win32Helper.SetClipboardViewer(_windowHandle);
            //加载报纸和书架所有教材

            MessageHub.Execute("InitialBookShelf");
        }
        private void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the content grid. When hidden, the window slides left by three quarters of
            // its width; a width of 100 gives Left = -75, so 25 stays visible to click again.
            GridToolBar.Visibility = GridToolBar.Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
            this.Left = GridToolBar.Visibility == Visibility.Visible ? 0 : 0 - this.Width * 3 / 4;
        }
        /// <summary>
        /// Never sets handled and returns zero, so WPF still handles every message after this hook
        /// has seen it.
        /// </summary>
        protected virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == Constant.WM_JSTOCSHARP)
            {
                // The lParam of the custom message is read as a CustomMsg, and its lpData string
                // selects the action. Opacity actions are sent to both the …H and …V hub keys, so
                // both toolbars follow.
                CustomMsg msgData = (CustomMsg)Marshal.PtrToStructure(lParam, typeof(CustomMsg));
                if (msgData.lpData == "ShowToolBarOpisity")
                {
                    MessageHub.Execute("ShowToolBarOpisityH");
                    MessageHub.Execute("ShowToolBarOpisityV");
                }
                else if (msgData.lpData == "HideToolBarOpisity")
                {
                    MessageHub.Execute("HideToolBarOpisityH");
                    MessageHub.Execute("HideToolBarOpisityV");
                }
                else if (msgData.lpData == "CountStart")
                {
                    // Records a tracking entry keyed by the current time to the hundredth of a
                    // second.
                    TrackService.SingleTon.TrackDataOnce(new Rostrum.Entity.DataTrack.TimerCount(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
                }
                else if (msgData.lpData == "CountDownStart")
                {
                    TrackService.SingleTon.TrackDataOnce(new Rostrum.Entity.DataTrack.TimerCountDown(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
                }

            }
            if (msg == Constant.WM_ACTIVATEAPP)
            {
                // A zero wParam with WM_ACTIVATEAPP means the application is losing activation.
                // The window is then set back to topmost, at most once every two seconds.
                if (wParam == IntPtr.Zero)
                {
                    if (DateTime.Now.Subtract(lastCheckTime_Custom) > new TimeSpan(0, 0, 2))
                    {
                        lastCheckTime_Custom = DateTime.Now;
                        // In SetWindowPos, -1 is HWND_TOPMOST and the flags are SWP_NOSIZE |
                        // SWP_NOMOVE | SWP_ASYNCWINDOWPOS. Only the z-order changes, and the call
                        // does not block.
                        Win32Helper.SetWindowPos(hwd_toolBarV, -1, 0, 0, 0, 0, 0x0001 | 0x0002 | 0x4000);
                    }
                }
            }
            else if (msg == Constant.WM_DRAWCLIPBOARD)
            {
                SharePlanCode();
                if (mNextClipBoardViewerHWnd != IntPtr.Zero)
                {
                    // Forwards the notification so later viewers in the chain still receive
                    // clipboard changes.
                    SendMessage(mNextClipBoardViewerHWnd, msg, wParam, lParam);
                }
            }
            return IntPtr.Zero;
        }
        /// <summary>
        /// 提取计划代码使用剪切板粘贴
        /// </summary>
        private void SharePlanCode()
        {
            try
            {
                // Any exception from clipboard access or parsing is caught and dropped, so a busy
                // clipboard does not break the message hook.
                if (System.Windows.Forms.Clipboard.ContainsText())
                {
                    if (IgnoreFirstClipBoard)
                    {
                        ClipboardMsg = System.Windows.Forms.Clipboard.GetText();

                        // Line breaks are removed before matching, so a link copied across lines
                        // still matches the prefixes.
                        ClipboardMsg = ClipboardMsg.Trim().Replace("\r\n", "");
                        // Only three fixed prefixes start the extraction flow; the middle case
                        // also needs a different leading phrase plus a marker inside the text.
                        if (ClipboardMsg.StartsWith("#复制本链接到“粤教翔云数字教材应用平台”获取分享内容#") || (ClipboardMsg.StartsWith("您的朋友") && ClipboardMsg.Contains("#复制本链接到“粤教翔云数字教材应用平台”获取推荐的内容#")) || ClipboardMsg.StartsWith("#复制本文件夹链接“粤教翔云数字教材应用平台”获取分享内容#"))
                        {
                            if (ClipboardMsg.StartsWith("#复制本文件夹链接“粤教翔云数字教材应用平台”获取分享内容#"))
                            {
                                // Only the folder-link prefix sets isFolder; the other two
                                // prefixes go through the plan path. All three pass "3" as the
                                // source.
                                ShowSharePlanWin(ClipboardMsg, "3", true);
                            }
                            else
                            {
                                ShowSharePlanWin(ClipboardMsg, "3");
                            }


                        }

                    }
                    else
                    {
                        IgnoreFirstClipBoard = true;
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        private static NLog.Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 显示提取入口
        /// </summary>
        public static async void ShowSharePlanWin(string ShareCode, string source, bool isFolder = false)
        {
            try
            {
                lock (_Lock)
                {
                    if (PickUpPlanWin != null)
                    {
                        return;
                    }
                }
                string CheckCodeMsg = "";
                string ID = "";
                string name = "";
                string InputCode = "";
                // Creating the window here marks the flow as busy. Any call that reaches the check
                // above before this field is cleared returns at once.
                PickUpPlanWin = new PickUpPlanWin(ShareCode);

                ShareCode = ShareCode.Trim().Replace("\r\n", "");
                // The code check runs off the UI thread. Its text, the ID and the name are
                // captured locals that the API calls fill by ref.
                Task<bool> task = Task.Run(() =>
                {
                    if (!string.IsNullOrEmpty(ShareCode))
                    {
                        // The code is the text after the last '#'. For "#prefix#AB12", InputCode
                        // is "AB12". With no '#', i is -1 and the whole string is used.
                        int i = ShareCode.LastIndexOf('#');
                        InputCode = ShareCode.Substring(i + 1, ShareCode.Length - i - 1);
                        if (string.IsNullOrEmpty(InputCode))
                        {
                            // A trailing '#' gives an empty code. CheckCodeMsg is then null, so
                            // the failure branch below shows no message box.
                            CheckCodeMsg = null;
                            return false;
                        }
                        if (!isFolder)
                        {
                            // Plan codes are percent-encoded before checking; folder codes are
                            // sent as they are. The same split applies to ExtractPlan and
                            // ExtractFolder below.
                            InputCode = UrlEncode(InputCode);
                            return SharePlanApi.CheckCode(InputCode, ref CheckCodeMsg);
                        }
                        return SharePlanApi.CheckFloderCode(InputCode, ref CheckCodeMsg);
                    }
                    // An empty share code skips the check. The dialog then opens for manual entry,
                    // and the code is checked after it closes.
                    return true;
                });
                bool result = await task;
                if (result)
                {
                    if (!string.IsNullOrEmpty(ShareCode))
                    {
                        if (isFolder)
                        {
                            // Switches to the resource centre for folders, or the lesson centre
                            // for plans, before the modal dialog blocks.
                            MessageHub.Execute("ResCenterNav", "");
                        }
                        else
                        {
                            MessageHub.Execute("LessonCenterNav", "");
                        }
                    }
                    // Blocks until the user closes the dialog; IsTransfer tells whether they chose
                    // to extract.
                    PickUpPlanWin.ShowDialog();
                    if (PickUpPlanWin.IsTransfer)
                    {
                        if (string.IsNullOrEmpty(ShareCode))
                        {
                            if (!PickUpPlanWin.IsFolder && !isFolder)
                            {
                                // This check runs on the UI thread; a manually typed code is
                                // checked here, after the dialog closes.
                                result = SharePlanApi.CheckCode(UrlEncode(PickUpPlanWin.ShareCode), ref CheckCodeMsg);
                            }
                            else
                            {
                                result = SharePlanApi.CheckFloderCode(PickUpPlanWin.ShareCode, ref CheckCodeMsg);
                            }
                            if (!result)
                            {
                                // The text "412" is removed from the message before it is shown to
                                // the user.
                                if (CheckCodeMsg.Contains("412"))
                                {
                                    CheckCodeMsg = CheckCodeMsg.Replace("412", "");
                                }

                                Rostrum.Controls.MessageBoxWindow.DgShow(CheckCodeMsg, null);
                                // Each exit after PickUpPlanWin was created sets both static
                                // windows back to null, so the next call can open a new flow.
                                PickUpPlanWin = null;
                                PickUpPlanSucWin = null;
                                return;
                            }
                        }
                        task = Task.Run(() =>
                        {
                            if (PickUpPlanWin.IsFolder || isFolder)
                            {
                                // Folder extraction is used when either the caller or the dialog
                                // marked the code as a folder; the result fills ID and name.
                                return SharePlanApi.ExtractFolder(PickUpPlanWin.ShareCode, source, ref ID, ref name, ref CheckCodeMsg);
                            }
                            return SharePlanApi.ExtractPlan(UrlEncode(PickUpPlanWin.ShareCode), source, ref ID, ref name, ref CheckCodeMsg);
                        });
                        result = await task;
                        if (result)
                        {
                            if (PickUpPlanWin.IsFolder || isFolder)
                            {
                                // Unifies the folder flag so the success dialog and the navigation
                                // below see the same value.
                                PickUpPlanWin.IsFolder = isFolder = true;
                            }
                            MessageHub.Execute("RemoveLessonSession", "");
                            PickUpPlanSucWin = new PickUpPlanSucWin(name, isFolder);
                            PickUpPlanSucWin.ShowDialog();
                            //判断跳转
                            if (!PickUpPlanSucWin.ToClose)
                            {
                                // Each success choice sends a different navigation. Lesson targets
                                // use the lesson ID in the LessonExtract query string, and
                                // resource targets append the ID to FolderExtract. Closing, or
                                // choosing nothing, refreshes both centres.
                                if (PickUpPlanSucWin.ToPrepareClass)
                                {
                                    MessageHub.Execute("ResCenterNav", "", "ToPrepareClass");
                                    MessageHub.Execute("LessonCenterNav", "", "ToPrepareClass", "lesson");
                                }
                                else if (PickUpPlanSucWin.ToClassPlan)
                                {
                                    string url = BusinessUrl.LessonExtract + "?source=lessonExtract&lessonId=" + ID;
                                    MessageHub.Execute("LessonCenterNav", url);
                                }
                                else if (PickUpPlanSucWin.ToResourceCenter)
                                {
                                    string url = BusinessUrl.FolderExtract + ID;
                                    MessageHub.Execute("ResCenterNav", url);
                                }
                                else
                                {
                                    MessageHub.Execute("LessonCenterNav", "", "Refresh", "close");
                                    MessageHub.Execute("ResCenterNav", "", "Refresh");
                                }
                            }
                            else
                            {
                                MessageHub.Execute("LessonCenterNav", "", "Refresh", "close");
                                MessageHub.Execute("ResCenterNav", "", "Refresh");
                            }


                        }
                        else
                        {
                            Rostrum.Controls.MessageBoxWindow.DgShow(CheckCodeMsg, null);
                        }
                    }
                    PickUpPlanWin = null;
                    PickUpPlanSucWin = null;
                }
                else
                {
                    // A failed check shows its message unless the message is null (empty code) or
                    // contains "412".
                    if (CheckCodeMsg != null && !CheckCodeMsg.Contains("412"))
                    {

                        Rostrum.Controls.MessageBoxWindow.DgShow(CheckCodeMsg, null);
                    }
                    PickUpPlanWin = null;
                    PickUpPlanSucWin = null;
                }
            }
            catch (Exception ex)
            {
                // The exception is only logged. Both window fields are cleared so later share
                // links are not blocked.
                logger.Error("提取发生错误：" + ex.Message);
                PickUpPlanWin = null;
                PickUpPlanSucWin = null;
            }
        }

        /// <summary>
        /// Removes whitespace, then writes every UTF-8 byte as '%' plus its hexadecimal value; "A1"
        /// becomes "%41%31".
        /// </summary>
        public static string UrlEncode(string str)
        {
            str = str.Replace("\n", "").Replace(" ", "").Replace("\t", "").Replace("\r", "");
            var sb = new StringBuilder();
            var byStr = System.Text.Encoding.UTF8.GetBytes(str);
            for (int i = 0; i < byStr.Length; i++)
            {
                sb.Append(@"%" + Convert.ToString(byStr[i], 16));
            }
            return (sb.ToString());
        }

        private void SubMenu_Opened(object sender, EventArgs e)
        {
            lock (locker)
            {
                // The popup content comes from the view model. The one item that is both checked
                // and has a submenu sets the popup's position.
                SubMenu.Child = (this.DataContext as VerticalToolBarViewModel).SubMenuElement;
                foreach (var item in ToolBar.Items)
                {
                    if ((item as FunctionModel).ItemChecked == true && (item as FunctionModel).HasSubMenu == true)
                    {
                        // With ContentHeight 505 and 5 items, each row is 101; for index 2, offset
                        // is 202. A 300-high child gives subtract 199, so VerticalOffset is 3 and
                        // the popup's bottom lines up with that row's bottom.
                        double offset = CurViewModel.ContentHeight / ToolBar.Items.Count * ToolBar.Items.IndexOf(item);
                        double subtract = (SubMenu.Child as FrameworkElement).Height - CurViewModel.ContentHeight / ToolBar.Items.Count;
                        // The item is then disabled, unchecked and marked current, so
                        // SubMenu_Closed can find and restore it.
                        SubMenu.VerticalOffset = offset - subtract;
                        (item as FunctionModel).ItemEnabled = false;
                        (item as FunctionModel).IsCurrentItem = true;
                        (item as FunctionModel).ItemChecked = false;
                    }
                }
            }
        }

        private void SubMenu_Closed(object sender, EventArgs e)
        {
            // Restores only the item marked current by SubMenu_Opened. Other checked or disabled
            // items are left unchanged.
            foreach (var item in ToolBar.Items)
            {
                if ((item as FunctionModel).ItemChecked == true || (item as FunctionModel).ItemEnabled == false)
                {
                    if ((item as FunctionModel).IsCurrentItem == true)
                    {
                        (item as FunctionModel).ItemChecked = false;
                        (item as FunctionModel).ItemEnabled = true;
                        (item as FunctionModel).IsCurrentItem = false;
                    }
                }
            }
        }
        #endregion
        #region Method
        private void SetListBoxHeight()
        {
            // Adds up the rendered height of every item container, plus 5, into ContentHeight. It
            // is called from ToolBar_Loaded before the window is resized.
            double height = 0;
            foreach (var item in ToolBar.Items)
            {
                ListBoxItem listBoxItem = (ListBoxItem)ToolBar.ItemContainerGenerator.ContainerFromItem(item);
                height += listBoxItem.ActualHeight;
            }
            CurViewModel.ContentHeight = height + 5;
        }
        /// <summary>
        /// 隐藏工具栏半透明
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool HideToolBarOpisity(params object[] i)
        {
            this.Visibility = Visibility.Hidden;
            return true;
        }
        /// <summary>
        /// 显示半透明工具栏
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool ShowToolBarOpisity(params object[] i)
        {
            this.Visibility = Visibility.Visible;
            return true;
        }
        /// <summary>
        /// 隐藏工具栏
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool HideToolbar(params object[] i)
        {
            GridToolBar.Visibility = Visibility.Hidden;
            // Same collapsed position as ImageButton_Click. Checking ToggleV and closing the
            // submenu keeps the toggle and popup in step with the hidden grid.
            this.Left = 0 - this.Width * 3 / 4;
            this.ToggleV.IsChecked = true;
            SubMenu.IsOpen = false;
            return true;
        }
        /// <summary>
        /// 显示工具栏
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool ShowToolbarV(params object[] i)
        {
            GridToolBar.Visibility = Visibility.Visible;
            this.Left = 0;
            this.ToggleV.IsChecked = false;
            SubMenu.IsOpen = false;
            return true;
        }
        /// <summary>
        /// 进入白板
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private bool OpenBackGroundCanvas(params object[] i)
        {
            // Returns to the desktop, then asks other windows through the hub to update the
            // horizontal bar's state and hide the whiteboard.
            VirtualWhiteboard.WBDataContext.helperMethod.GoBackDesktop();
            MessageHub.Execute("SetHToolBarChecked");
            MessageHub.Execute("HideWB");
            return true;
        }
        private bool SetTopmostV(params object[] i)
        {
            // i[0] must be a bool. false collapses the bar and disables its toggle; true tells the
            // timer window to go topmost and then makes this window topmost again.
            if ((bool)i[0] == false)
            {
                HideToolbar();
                ToggleV.IsEnabled = false;
            }
            else
            {
                // FindWindow returns 0 when no window has this title, and NotifyEx then sends
                // nothing.
                iParentWnd = FindWindow(null, "计时器");
                VerticalToolBar.NotifyEx(iParentWnd, "TopMost", "");
                ToggleV.IsEnabled = true;
                // Setting Topmost to false and then true makes WPF apply the topmost order again,
                // even though the property was already true.
                this.Topmost = false;
                this.Topmost = true;
            }
            return true;
        }
        #endregion
        #region Mouse Event
        private void Window_MouseLeftButtonMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                if (SubMenu.IsOpen)
                {
                    SubMenu.IsOpen = false;
                }
                //Use Win32 calling to read the Current Value out.
                try
                {
                    // Y > 0 means mouse-down recorded a start point and mouse-up has not cleared
                    // it.
                    if (initialPointY.Y > 0)
                    {
                        if (Win32Helper.GetCursorPos(ref currentPointY))
                        {
                            // Moves only after more than 5 screen pixels of vertical travel. The
                            // start point is then reset to the cursor, so each step moves by the
                            // latest delta.
                            if (Math.Abs(currentPointY.Y - initialPointY.Y) > 5)
                            {
                                Console.WriteLine(string.Format("move initial--{0}", initialPointY.Y));
                                Console.WriteLine(string.Format("move current--{0}", currentPointY.Y));
                                // The pixel delta is converted to device-independent units; 30
                                // pixels at DPIRatio 1.5 moves Top by 20. LocationChanged then
                                // checks the new position.
                                Top += (currentPointY.Y - initialPointY.Y) / GraphicContext.DPIRatio;
                                Win32Helper.GetCursorPos(ref initialPointY);
                                inMoveState = true;
                            }
                        }
                    }

                    return;
                }
                catch (System.InvalidOperationException)
                {
                }
            }
        }

        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // PointToScreen throws when the element is not attached to a presentation source, so
            // the check only runs while ToggleV is shown.
            if (PresentationSource.FromVisual(ToggleV) != null)
            {
                // If the toggle's top edge, in device-independent units, goes above 0 or below the
                // work-area height minus its own height, the move is undone. Otherwise the new Top
                // is saved as the last good value.
                if (ToggleV.PointToScreen(new Point(0, 0)).Y / GraphicContext.DPIRatio < 0 || ToggleV.PointToScreen(new Point(0, 0)).Y / GraphicContext.DPIRatio > (SystemParameters.WorkArea.Height - ToggleV.Height / GraphicContext.DPIRatio))
                {
                    this.Top = lastPositionY;
                }
                else
                {
                    lastPositionY = this.Top;
                }
            }

        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            (sender as Window).Topmost = true;
        }

        private void Window_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Resetting Y to 0 ends any drag that Window_MouseLeftButtonMove is tracking.
            initialPointY = new POINT() { X = 0, Y = 0 };
            Console.WriteLine(string.Format("release--{0}", initialPointY.Y));
            // After a real drag, the item pressed at drag start is marked not executable and the
            // hub is told "FocusH". Mouse-up is then always reported to the whiteboard helper.
            if (inMoveState && PressingMenuModel != null)
            {
                MessageHub.Execute("FocusH");
                PressingMenuModel.CanExecute = false;
                PressingMenuModel = null;
                inMoveState = false;
            }
            VirtualWhiteboard.WBDataContext.helperMethod.MouseUPForDesktopTool();
        }

        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Records the drag start point in screen pixels. This also closes any open submenu.
            Win32Helper.GetCursorPos(ref initialPointY);
            Console.WriteLine(string.Format("initial--{0}", initialPointY.Y));
            SubMenu.IsOpen = false;
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            // A press on a text Run or a TextBlock is treated as a press on the first function
            // item. Any other element gives its DataContext as a FunctionModel, or null.
            if (element == null)
            {
                if (e.OriginalSource is System.Windows.Documents.Run)
                {
                    PressingMenuModel = CurViewModel.ListFunctionModel[0];
                    return;
                }
            }
            else if (element is TextBlock)
            {
                PressingMenuModel = CurViewModel.ListFunctionModel[0];
                return;
            }
            PressingMenuModel = element.DataContext as FunctionModel;
        }
        #endregion
        #region dll计时器

        /// <summary>
        /// Sends a tag string to another window as a custom message. A zero handle returns at once,
        /// and any exception is ignored.
        /// </summary>
        public static void NotifyEx(int hWnd, string tag, string content)
        {
            if ((int)hWnd == 0)
                return;
            try
            {
                int iType = 1;
                string lpData = tag;
                int dataLength = Encoding.Default.GetBytes(lpData).Length;
                CustomMsg msgData = new CustomMsg();
                msgData.dwData = (IntPtr)Convert.ToInt16(iType);
                // cbData is the tag's byte length in the system default encoding plus one, leaving
                // room for a terminating null character. dwData is fixed at 1.
                msgData.cbData = dataLength + 1;
                msgData.lpData = lpData;
                SendMessage((int)hWnd, Constant.WM_JSTOCSHARP, 0, ref msgData);
                return;
            }
            catch (Exception e)
            {
                return;
            }
        }

        #endregion
    }
}
