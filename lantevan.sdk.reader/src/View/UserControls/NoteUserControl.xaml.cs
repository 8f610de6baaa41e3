/*
 * Hosts a CEF browser page as a recolourable note editor and connects it to a NoteViewModel.
 * ShowNote builds a fresh model, picks the note colour, marks the matching swatch and navigates to
 * the note page with that colour in the query string. When the page finishes loading,
 * CefBrowser_LoadEnd pushes the stored content in through showHandle. Closing hides the control
 * and runs the page's saveHandle. Text arriving as WM_COPYDATA is split by SwitchMessages; a
 * SaveText2 command saves or updates the note and fires the list-refresh callbacks. The delete,
 * colour and edge-drag handlers all act on the shared _noteViewModel field.
 */
using SELMELIO.Logs;
using SELMELIO.Threading;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using lantevan.sdk.utility.Common;
using lantevan.sdk.reader.ViewModel;
using lantevan.sdk.utility;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using SELMELIO.WinAPI;
using System.Runtime.InteropServices;
using SELMELIO.LantevanUtility;
using Xilium.CefGlue;
using System.Windows.Forms;
using Control = System.Windows.Controls.Control;
using Button = System.Windows.Controls.Button;
using System.IO;
using SELMELIO.SelvaRa.Common;
using Xilium.CefGlue.WindowsForms;
using lantevan.sdk.dao;

namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>
    /// NoteUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class NoteUserControl : System.Windows.Controls.UserControl
    {
        #region 属性
        /// <summary>
        /// 回调函数：是否需要刷新笔记侧边栏
        /// </summary>
        public static System.Action<bool, string> UpdateListAction;
        /// <summary>
        /// 更新笔记列表界面
        /// </summary>
        public System.Action<bool> UpdateListViewHandler;
        /// <summary>
        /// ESC关闭弹出窗口事件
        /// </summary>
        public System.EventHandler ESCCloseHandler;
        /// <summary>
        /// 当点击删除笔记
        /// </summary>
        public System.Action<string> OnClickDeleteNote;
        /// <summary>
        /// 回调消息前的分隔符
        /// </summary>
        private const string mSepFunc = "??<*>()??";
        /// <summary>
        /// 回调消息后的分隔符
        /// </summary>
        private const string mSepParam = "&&<*>&&";
        /// <summary>
        /// 页面加载完毕之后启动
        /// </summary>
        public EventHandler WhenContentLoadedHandler;

        /// <summary>
        /// Backing field for the note being edited. ShowNote replaces it on every call and
        /// btnDelete_Click sets it to null. The SaveText2 branch, CefBrowser_LoadEnd and the colour
        /// buttons all read it, so the property setter swaps the instance they all use.
        /// </summary>
        private NoteViewModel _noteViewModel = new NoteViewModel();
        public NoteViewModel NoteViewModel
        {
            get
            {
                return _noteViewModel;
            }
            set
            {
                _noteViewModel = value;
            }
        }
        #endregion

        private string mStarturl;
        private Win7Helper win7Helper;
        private string mTitle;

        /// <summary>
        /// Screen position of the last mouse sample. Each resize move subtracts it from the new
        /// position and then overwrites it, so the resize is applied as a series of small deltas
        /// rather than from the drag's origin.
        /// </summary>
        private Vector vectorStart;//拖动列宽起始坐标
        /// <summary>
        /// Set when the mouse goes down on an edge rectangle and cleared on left-button-up; mouse
        /// moves change the size only while it is true.
        /// </summary>
        private bool isResize = false;//是否调整大小
        /// <summary>
        /// Chosen from the Name of the rectangle that was pressed; it keeps its previous value if
        /// the name matches no case.
        /// </summary>
        private ResizeDirection resizeDirection;//方向

        /// <summary>
        /// 初始化
        /// </summary>
        public NoteUserControl()
        {
            InitializeComponent();

            try
            {
                // Both hosts stay in their init state while the handlers are wired, and EndInit is
                // called in the reverse order of BeginInit.
                hostAir.BeginInit();
                host1.BeginInit();

                // Each handler is removed before it is added, so repeating this wiring still
                // leaves exactly one subscription per event.
                WndProcHelper.Instance.OnMessageReceived -= Instance_OnMessageReceived;
                WndProcHelper.Instance.OnMessageReceived += Instance_OnMessageReceived;
                
                this.cefBrowser.LoadEnd -= CefBrowser_LoadEnd;
                this.cefBrowser.LoadEnd += CefBrowser_LoadEnd;

                this.cefBrowser.LoadError -= CefBrowser_LoadError;
                this.cefBrowser.LoadError += CefBrowser_LoadError;

                this.cefBrowser.CefKeyboardHandler -= cefBrowserKeyboardHandler;
                this.cefBrowser.CefKeyboardHandler += cefBrowserKeyboardHandler;

                // Queued at Loaded priority so it runs after layout work already queued. It
                // activates the owning window and gives the native browser keyboard focus. Any
                // exception, such as GetWindow returning null, is swallowed.
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
                {
                    try
                    {
                        Window.GetWindow(this).Activate();
                        cefBrowser?.Browser?.GetHost()?.SetFocus(true);
                    }
                    catch { }
                }));

                host1.EndInit();
                hostAir.EndInit();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Called for every key event the browser reports, but only Escape is acted on. The handler
        /// is raised through a synchronous Dispatcher.Invoke, so listeners run on the control's
        /// thread and receive a null sender and null args.
        /// </summary>
        private void cefBrowserKeyboardHandler(object sender,CefKeyboradEvent e)
        {
            if (e.CefKeyEvent.WindowsKeyCode == (int)System.Windows.Forms.Keys.Escape)
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    ESCCloseHandler?.Invoke(null,null);
                }));
            }
        }

        /// <summary>
        /// Receives every message WndProcHelper forwards and handles only WM_COPYDATA. LParam
        /// points to a CopyDataStruct, and its lpData string is passed on as the command text.
        /// </summary>
        private void Instance_OnMessageReceived(object sender, WinMessageArgs e)
        {
            //WM_COPYDATA
            if (e.Message.Msg == 0x4A)
            {
                var cps = (WinApi.CopyDataStruct)Marshal.PtrToStructure(e.Message.LParam, typeof(WinApi.CopyDataStruct));
                var receiveMsg = cps.lpData;
                SwitchMessages(receiveMsg);
            }
        }

        /// <summary>
        /// Expected format: command, then mSepFunc, then parameters joined by mSepParam. For
        /// example, "SaveText2" + mSepFunc + "body" + mSepParam + "title" gives ptype "SaveText2"
        /// and funcParams ["body", "title"]. Text without mSepFunc leaves funcParams null. Commands
        /// other than the two cases below are ignored.
        /// </summary>
        private void SwitchMessages(string msg)
        {
            string[] separatorOuter = new string[] { mSepFunc };
            string[] separatorInner = new string[] { mSepParam };
            var arrs = msg.Split(separatorOuter, System.StringSplitOptions.None);
            var ptype = arrs[0];
            string[] funcParams = null;
            if (arrs.Length > 1)
                funcParams = arrs[1].Split(separatorInner, StringSplitOptions.None);

            switch (ptype)
            {
                case "ReActiveWindow":
                    // Queued on the dispatcher so that control and browser access happen on the UI
                    // thread. Focus is applied only when the browser is created, enabled and has a
                    // Browser object.
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        if (cefBrowser != null && cefBrowser.Created && cefBrowser.Enabled && cefBrowser.Browser != null)
                        {
                            this.Focus();
                            // Focus is set at three levels: the WPF control, the native browser
                            // host, and the page's own window through script.
                            cefBrowser.Browser.GetHost()?.SetFocus(true);
                            cefBrowser.ExecuteJavaScript("javascript:window.focus();", "", 0);
                            Console.WriteLine($"ReActiveWindow setfoucs");
                        }
                    }));
                    break;
                case "SaveText2":
                    Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, (Action)(() =>
                   {
                       // Needs at least two parameters, with content at index 0 and title at index
                       // 1. Shorter messages are dropped without saving or changing visibility.
                       if (funcParams != null && funcParams.Length >= 2)
                       {
                                try
                                {
                                    _noteViewModel.Title = funcParams[1];
                                    _noteViewModel.Content = funcParams[0];
                                    // Empty content skips saving and both callbacks, but the
                                    // control is still collapsed below.
                                    if (!string.IsNullOrEmpty(_noteViewModel.Content))
                                    {
                                        bool ishowUpdateTag = false;
                                        //没有数据则进行保存操作、存在进行更新操作
                                        if (_noteViewModel.IsNewNote)
                                        {
                                            // IsNewNote was set by ShowNote: true when it was
                                            // called without a resourceId, so the first save
                                            // inserts and later saves update.
                                            _noteViewModel.Save();
                                        }
                                        else
                                        {
                                            _noteViewModel.UpdateNote();
                                        }
                                        // Reached only if Save or UpdateNote returned without
                                        // throwing, so both callbacks receive true here.
                                        ishowUpdateTag = true;

                                        UpdateListViewHandler?.Invoke(ishowUpdateTag);
                                        // UpdateListAction is static, so it is shared by every
                                        // instance. A save passes an empty string, while
                                        // btnDelete_Click passes the deleted ResourceID.
                                        UpdateListAction?.Invoke(ishowUpdateTag, "");
                                    }
                                    this.Visibility = Visibility.Collapsed;
                                }
                                catch (Exception ex)
                                {
                                    // On failure both callbacks receive false, and a warning toast
                                    // is shown on toastTarget. The visibility set before this
                                    // message arrived is left unchanged.
                                    LogHelper.Instance.Error($"保存笔记失败：{ex}");
                                    UpdateListViewHandler?.Invoke(false);
                                    UpdateListAction?.Invoke(false, "");
                                    //显示保存失败提示
                                    ToastWin.GetToaster(this.toastTarget, true)
                                        .ShowInfo(new ToastInfo()
                                        {
                                            Content = "保存失败",
                                            IconType = ToastMessageIconType.Warning
                                        });
                                }
                       }
                   }));
                    break;
            }
        }

        internal void  SaveNote()
        {
            // Goes through the close handler, so saving also hides the control and records its
            // size. The note is written only in the SaveText2 branch of SwitchMessages.
            btnClose_Click(null, null);
        }
        /// <summary>
        /// 编码2base64
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static string EncodeBase64UTF8(string data)
        {
            // Returns the Base64 form of the UTF-8 bytes, e.g. "ab" becomes bytes 61 62 and then
            // "YWI=". If the conversion throws, the input text is returned unchanged. GetBytes
            // sits outside the try, so null input throws to the caller.
            string sbase64 = "";
            byte[] barray = System.Text.Encoding.UTF8.GetBytes(data);
            try
            {
                sbase64 = Convert.ToBase64String(barray);
            }
            catch
            {
                sbase64 = data;
            }
            return sbase64;
        }

        /// <summary>
        /// 转义为js单引号字符串内容
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        private static string EscapeJsString(string data)
        {
            // Prepares text for use inside a single-quoted JavaScript literal; null or empty input
            // gives "". Backslashes are doubled first so the backslashes added later are not
            // doubled again. For example, it's followed by a newline becomes it\'s\n. U+2028 and
            // U+2029 are escaped because JavaScript source can treat them as line terminators.
            if (string.IsNullOrEmpty(data))
            {
                return "";
            }
            return data.Replace("\\", "\\\\")
                .Replace("'", "\\'")
                .Replace("\r", "\\r")
                .Replace("\n", "\\n")
                .Replace("\u2028", "\\u2028")
                .Replace("\u2029", "\\u2029");
        }

        private void CefBrowser_LoadError(object sender, LoadErrorEventArgs e)
        {
            try
            {
                // Raised on a load error as well as on success, so listeners are notified either
                // way. Exceptions from listeners are logged.
                WhenContentLoadedHandler?.Invoke(this, null);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }

        /// <summary>
        /// 页面加载完毕事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CefBrowser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            try {
                // Runs synchronously on the UI thread. It first makes hostAir visible, then
                // installs a page click hook that calls Cef.ReActiveWindow() when a Cef object
                // exists, then notifies listeners, and finally hands the note content to the page.
                Dispatcher.Invoke(new Action(() => {
                    hostAir.Visibility = Visibility.Visible;
                    //执行初始化函数，以便于读取本地数据（使用完成会删除该函数）
                    if (cefBrowser != null && cefBrowser.Created && cefBrowser.Enabled && cefBrowser.Browser != null)
                    {
                        cefBrowser.ExecuteJavaScript("javascript:window.onclick=function(){if (typeof (Cef) != 'undefined') {Cef.ReActiveWindow();}};", "", 0);
                        // Tells the native browser that a move or resize began, so it recomputes
                        // its placement inside the host.
                        cefBrowser.Browser.GetHost().NotifyMoveOrResizeStarted();
                    }
                    WhenContentLoadedHandler?.Invoke(this, null);

                    //显示页面
                    string js = "javascript:showHandle('"+EscapeJsString(_noteViewModel.Content)+"');";
                    // The content passes through EscapeJsString so quotes and newlines cannot end
                    // the literal; for example, content a'b produces showHandle('a\'b').
                    cefBrowser.ExecuteJavaScript(js, "", 0);
                }));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }
        #region 控件事件
        /// <summary>
        /// 关闭笔记弹窗事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            //直接隐藏，防止关闭太慢，下一次打开创建太慢
            this.Visibility = Visibility.Hidden;
            // Stores the current rendered size in the shared parameter object before the page is
            // asked to save.
            CommonParamter.Instance.NoteHeight = this.ActualHeight;
            CommonParamter.Instance.NoteWidth = this.ActualWidth;
            //cef保存数据
            string js = "javascript:saveHandle();";
            cefBrowser.ExecuteJavaScript(js, "", 0);
        }

        /// <summary>
        /// 笔记颜色设置按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnNoteSet_Click(object sender, RoutedEventArgs e)
        {
            // Opens the popup holding the colour swatches in colorsSp.
            moreSetPop.IsOpen = true;
        }

        /// <summary>
        /// 设置颜色事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Clears the marks on all swatches, then marks the clicked one with the same glyph and
            // border that ShowNote uses. Its background becomes SelectColor and the colour of both
            // note brushes. The popup is then closed and the page is told the colour.
            ResetButtonChecked();
            var btnClick = sender as Button;
            if (btnClick == null)
            {
                return;
            }
            else
            {
                btnClick.Content = "\uE61F";
                this._noteViewModel.SelectColor = btnClick.Background as System.Windows.Media.SolidColorBrush;
                var noteDarkBgBrush = this.Resources["noteDarkBG"] as SolidColorBrush;
                var noteLightBGBrush = this.Resources["noteLightBG"] as SolidColorBrush;
                // Changing Color on the shared resource brushes recolours everything that uses
                // noteDarkBG or noteLightBG, including host1, whose Background ShowNote set to the
                // dark brush.
                noteDarkBgBrush.Color = this._noteViewModel.SelectColor.Color;
                noteLightBGBrush.Color = this._noteViewModel.SelectColor.Color;
                this.moreSetPop.IsOpen = false;
                btnClick.BorderThickness = new Thickness(1);
                // Color.ToString() gives #AARRGGBB, so the alpha byte is included: the default
                // (255,230,110) sends resetBg('FFFFE66E').
                string js = "javascript:resetBg('" + this._noteViewModel.SelectColor.Color.ToString().Replace("#", "")+ "');";
                cefBrowser.ExecuteJavaScript(js, "", 0);
            }
        }

        private void ResetButtonChecked()
        {
            // Every child of colorsSp is cast to Button, so a child of another type would throw
            // InvalidCastException here.
            foreach (Button item in colorsSp.Children)
            {
                item.BorderThickness = new Thickness(0);
                item.Content = "";
            }
        }
        #endregion

        #region 数据操作
        /// <summary>
        /// 展示笔记
        /// </summary>
        /// <param name="pageIndex"></param>
        /// <param name="resourceId"></param>
        public void ShowNote(int pageIndex,string resourceId ="")
        {
            // Each call starts a new NoteViewModel. An empty resourceId means a new note;
            // otherwise the resource is loaded and its NoteColor is parsed into SelectColor, with
            // 255,230,110 as the default when the colour is empty. bgColor starts as "#FFFFE66E"
            // and is replaced by any non-blank stored colour.
            var noteDarkBgBrush = this.Resources["noteDarkBG"] as SolidColorBrush;
            var noteLightBGBrush = this.Resources["noteLightBG"] as SolidColorBrush;
            this._noteViewModel = new NoteViewModel();
            string bgColor = System.Windows.Media.Color.FromRgb(255, 230, 110).ToString();
            if (string.IsNullOrEmpty(resourceId))//新增
            {
                this._noteViewModel.IsNewNote = true;
            }
            else
            {
                this._noteViewModel.ResourceID = resourceId;
                this._noteViewModel.GetResource();
                // Stored colours may lack the leading '#'; for example, "FF8800" becomes "#FF8800"
                // so ColorConverter can parse it.
                if (!string.IsNullOrEmpty(this._noteViewModel.UserResourceModel.NoteColor) && !this._noteViewModel.UserResourceModel.NoteColor.StartsWith("#"))
                {
                    this._noteViewModel.UserResourceModel.NoteColor = "#" + this._noteViewModel.UserResourceModel.NoteColor;
                }
                // ColorConverter.ConvertFromString throws on text it cannot parse, so a malformed
                // stored colour stops ShowNote here.
                this._noteViewModel.SelectColor = new System.Windows.Media.SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString(string.IsNullOrEmpty(this._noteViewModel.UserResourceModel.NoteColor) ? bgColor : this._noteViewModel.UserResourceModel.NoteColor));
                this._noteViewModel.IsNewNote = false;
                if (!string.IsNullOrWhiteSpace(this._noteViewModel.UserResourceModel.NoteColor))
                {
                    bgColor = this._noteViewModel.UserResourceModel.NoteColor;
                }
            }
            // Marks only a swatch whose colour equals SelectColor exactly. If none match, every
            // swatch is left unmarked.
            foreach (Button item in colorsSp.Children)
            {
                System.Windows.Media.SolidColorBrush temp = item.Background as System.Windows.Media.SolidColorBrush;
                if (temp.Color == this._noteViewModel.SelectColor.Color)
                {
                    item.BorderThickness = new Thickness(1);
                    item.Content = "\uE61F";
                }
                else
                {
                    item.BorderThickness = new Thickness(0);
                    item.Content = "";
                }
            }

           
            

                this._noteViewModel.PageIndex = pageIndex;
                noteDarkBgBrush.Color = this._noteViewModel.SelectColor.Color;
                noteLightBGBrush.Color = this._noteViewModel.SelectColor.Color;
                this.host1.Background = noteDarkBgBrush;
                // The colour goes to the page without '#': the stored "#FF8800" gives
                // ?bgcolor=FF8800, and the default gives ?bgcolor=FFFFE66E.
                string url = LantevanPathHelper.GetNoteIndexFile() + "?bgcolor=" + bgColor.Replace("#", "");
                this.cefBrowser.NavigateTo(url);    

        }

        /// <summary>
        /// 删除笔记
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Acts only after the user confirms. The database record is deleted on a
                // background task only for notes that were already saved. Then the footnote
                // callback and the static list callback run with the ResourceID, and the note's
                // file is removed if it exists. Any exception in this sequence is swallowed.
                if (CustomMessageBox.Question("是否要删除笔记？", "是", "否", Window.GetWindow(this), System.Windows.WindowStartupLocation.CenterScreen))
                {
                    if (_noteViewModel != null)
                    {
                        if (!_noteViewModel.IsNewNote)
                        {
                            //删除数据库记录
                            await TaskEx.Run(_noteViewModel.DeleteNote); ;
                        }
                        //删除脚注
                        OnClickDeleteNote?.Invoke(_noteViewModel.ResourceID);
                        //更新笔记侧边栏
                        UpdateListAction?.Invoke(true, _noteViewModel.ResourceID);
                        //删除文件保存目录下的内容
                        if (File.Exists(_noteViewModel.UserResourceModel.FullPath))
                        {
                            // FullPath comes from UserResourceModel, which GetResource filled when
                            // ShowNote opened an existing note.
                            File.Delete(_noteViewModel.UserResourceModel.FullPath);
                        }
                    }

                    // Content is cleared on the model object itself before the field is dropped,
                    // so any other holder of the same instance sees empty content.
                    _noteViewModel.Content = "";
                    _noteViewModel = null;
                    this.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                
            }
       }
        #endregion
        /// <summary>
        /// Tells the native browser that a move or resize began, then restores its keyboard focus;
        /// both steps run only when the browser is ready, and failures are logged.
        /// </summary>
        private void RePositionCefBrowser()
        {
            try
            {
                if (cefBrowser != null && cefBrowser.Created && cefBrowser.Enabled && cefBrowser.Browser != null)
                {
                    //刷新布局，消除cef右边残存的白条（normal），或者exe的黑边（Maximize）
                    cefBrowser.Browser.GetHost().NotifyMoveOrResizeStarted();
                    cefBrowser.Browser.GetHost().SetFocus(true);
                }
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error(e);
            }
        }
        #region 笔记四周拖动放大缩小
        /// <summary>
        /// 鼠标拖动放大缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Top_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Starts a resize from one of the edge rectangles and records the screen start point.
            // The rectangle's Name selects the cursor and resizeDirection; an unmatched name still
            // sets isResize and keeps the previous direction.
            Rectangle rectangle = sender as Rectangle;
            if (rectangle != null)
            {
                isResize = true;
                System.Windows.Point pointStart = PointToScreen(e.GetPosition(this));
                this.vectorStart = new Vector { X = pointStart.X, Y = pointStart.Y };

                switch (rectangle.Name)
                {
                    case "Top"://向上
                        this.Cursor = System.Windows.Input.Cursors.SizeNS;
                        this.resizeDirection = ResizeDirection.Top;
                        break;
                    case "Bottom"://向下
                        this.Cursor = System.Windows.Input.Cursors.SizeNS;
                        this.resizeDirection = ResizeDirection.Bottom;
                        break;
                    case "Left"://向左

                        this.Cursor = System.Windows.Input.Cursors.SizeWE;
                        this.resizeDirection = ResizeDirection.Left;
                        break;
                    case "Right"://向右
                        this.Cursor = System.Windows.Input.Cursors.SizeWE;
                        this.resizeDirection = ResizeDirection.Right;
                        break;
                    case "TopLeft"://左上
                        this.Cursor = System.Windows.Input.Cursors.SizeNWSE;
                        this.resizeDirection = ResizeDirection.TopLeft;
                        break;
                    case "TopRight"://右上
                        this.Cursor = System.Windows.Input.Cursors.SizeNESW;
                        this.resizeDirection = ResizeDirection.TopRight;
                        break;
                    case "BottomLeft"://左下
                        this.Cursor = System.Windows.Input.Cursors.SizeNESW;
                        this.resizeDirection = ResizeDirection.BottomLeft;
                        break;
                    case "BottomRight"://右下
                        this.Cursor = System.Windows.Input.Cursors.SizeNWSE;
                        this.resizeDirection = ResizeDirection.BottomRight;
                        break;
                }
            }
        }

        /// <summary>
        /// Updates the cursor while the mouse hovers over an edge rectangle, and also overwrites
        /// vectorStart with the current screen position.
        /// </summary>
        private void Top_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Rectangle rectangle = sender as Rectangle;
            if (rectangle != null)
            {
                System.Windows.Point point = this.PointToScreen(e.GetPosition(this));
                this.vectorStart = new Vector() { X = point.X, Y = point.Y };
                switch (rectangle.Name)
                {
                    case "Top"://向上
                        this.Cursor = System.Windows.Input.Cursors.SizeNS;
                        break;
                    case "Bottom"://向下
                        this.Cursor = System.Windows.Input.Cursors.SizeNS;
                        break;
                    case "Left"://向左
                        this.Cursor = System.Windows.Input.Cursors.SizeWE;
                        break;
                    case "Right"://向右
                        this.Cursor = System.Windows.Input.Cursors.SizeWE;
                        break;
                    case "TopLeft"://左上
                        this.Cursor = System.Windows.Input.Cursors.SizeNWSE;
                        break;
                    case "TopRight"://右上
                        this.Cursor = System.Windows.Input.Cursors.SizeNESW;
                        break;
                    case "BottomLeft"://左下
                        this.Cursor = System.Windows.Input.Cursors.SizeNESW;
                        break;
                    case "BottomRight"://右下
                        this.Cursor = System.Windows.Input.Cursors.SizeNWSE;
                        break;
                }

            }
        }

        private void Top_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Restores the arrow cursor whenever the mouse leaves an edge rectangle, even in the
            // middle of a drag.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void Top_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Applies only while the left button is held and a resize has started. Each move uses
            // the delta since the last sample.
            if (e.LeftButton == MouseButtonState.Pressed && this.isResize)
            {
                System.Windows.Point pE = PointToScreen(e.GetPosition(this));
                Vector vectorL = new Vector(pE.X, pE.Y);

                Vector v = Vector.Subtract(vectorL, this.vectorStart);
                this.vectorStart = vectorL;

                switch (this.resizeDirection)
                {
                    case ResizeDirection.Top:
                        // Only Top changes the geometry; every other direction is left without
                        // effect. Dragging up 10 px gives v.Y = -10, so Height grows by 10 and
                        // Canvas.Top drops by 10, which keeps the bottom edge in place.
                        this.Height -= v.Y;
                        this.SetValue(Canvas.TopProperty, (double)this.GetValue(Canvas.TopProperty) + v.Y);
                        break;
                    case ResizeDirection.Bottom:
                        break;
                    case ResizeDirection.Left:
                        break;
                    case ResizeDirection.Right:
                        break;
                    case ResizeDirection.TopLeft:
                        break;
                    case ResizeDirection.TopRight:
                        break;
                    case ResizeDirection.BottomLeft:
                        break;
                    case ResizeDirection.BottomRight:
                        break;
                }
            }
        }

        private void Top_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Ends the drag and restores the arrow cursor; a release without an active resize
            // leaves both unchanged.
            if (this.isResize)
            {
                this.isResize = false;
                this.Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        #endregion
    }
}
