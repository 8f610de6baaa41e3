/*
 * Hosts a Cef browser page used to edit the text answer to one topic, and exchanges data with that
 * page in both directions. InitAnswerTextInput wires the handlers, then shows and hides the
 * window, and ShowAnswerTextInput later centres it and loads the editor page. When the page
 * finishes loading, any saved answer file named by TopicAnswer is read and passed to the page's
 * showHandle function. The page sends text back as WM_COPYDATA strings. A SaveAnswerText message
 * writes the HTML to a new .ptxt file, hands an AnswerDataTempResult to SetAnswerDataCallBack and
 * hides the window again.
 */
using SELMELIO.Logs;
using SELMELIO.Windows;
using lantevan.sdk.utility;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using Xilium.CefGlue.WindowsForms;

namespace lantevan.sdk.reader.View.TextbookAnswer
{
    /// <summary>
    /// AnswerTextInputWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AnswerTextInputWindow : Window
    {
        /// <summary>
        /// 分割符
        /// </summary>
        const string mSepFunc = "??<*>()??";

        /// <summary>
        /// A message is "name" + mSepFunc + params, and params are joined by mSepParam. For example
        /// "SaveAnswerText??&lt;*&gt;()??abc&amp;&amp;&lt;*&gt;&amp;&amp;1" gives the name
        /// SaveAnswerText and the params ["abc", "1"].
        /// </summary>
        const string mSepParam = "&&<*>&&";

        /// <summary>
        /// Only this Windows message id is handled in Instance_OnMessageReceived, and every other
        /// message is ignored.
        /// </summary>
        const int WM_COPYDATA = 0x004A;

        /// <summary>
        /// 获取题目组件
        /// </summary>
        public SELMELIO.Models.TopicResourceModel TopicRes
        {
            // Must be set before a save, because SaveTopicAnswerText reads its ids, page and
            // annotation fields without a null check.
            get;
            set;
        }

        /// <summary>
        /// 获取题目答案
        /// </summary>
        public SELMELIO.Models.TopicAnswerModel TopicAnswer
        {
            // Gives the previously saved answer. Its AnswerText holds only a file name, and null
            // or empty means the editor opens without content.
            get;
            set;
        }

        /// <summary>
        /// 获取简答题新增、更改、删除的状态
        /// </summary>
        public SetAnswerData SetAnswerDataCallBack { get; set; }

        //获取屏幕的宽度
        private double mScreenWidth = SystemParameters.PrimaryScreenWidth;

        //获取屏幕的高度
        private double mScreenHeight = SystemParameters.PrimaryScreenHeight;


        public AnswerTextInputWindow()
        {
            InitializeComponent();
        }

        #region 用Cef嵌入文本内容编辑界面

        /// <summary>
        /// 初始化页码答案简答题；
        /// </summary>
        public void InitAnswerTextInput()
        {
            CefBrowserInit();//初始化Cef控件；
            Left = -500;//将窗口移除屏幕
            Top = -500;
            Width = 1;
            Height = 1;
            Show();//必须先以很小的尺寸显示出来，否则后面CEF的界面会出现错位。
            // Hiding right after the first Show leaves the window laid out but collapsed off
            // screen until ShowAnswerTextInput is called.
            HideWin();
        }

        /// <summary>
        /// Cef控件初始化；
        /// </summary>
        private void CefBrowserInit()
        {
            try
            {
               // Removing each handler before adding it means repeated InitAnswerTextInput calls
               // attach it only once, so one message is not processed, and saved, twice.
               WndProcHelper.Instance.OnMessageReceived -= Instance_OnMessageReceived;
               WndProcHelper.Instance.OnMessageReceived += Instance_OnMessageReceived;
                cefBrowser.LoadEnd -= CefBrowser_LoadEnd;
                cefBrowser.LoadEnd += CefBrowser_LoadEnd;
                //第一次加载这个窗口主动获取焦点
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() =>
                {
                    try
                    {
                        // Runs at Loaded priority so the window and browser exist, and any failure
                        // to activate or focus is swallowed.
                        Window.GetWindow(this).Activate();
                        cefBrowser.Browser?.GetHost()?.SetFocus(true);
                    }
                    catch
                    {
                    }
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// 接收消息事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Instance_OnMessageReceived(object sender, SELMELIO.Utilities.WinMessageArgs e)
        {
            if (e.Message.Msg == WM_COPYDATA)
            {
                // LParam of WM_COPYDATA points to a COPYDATASTRUCT, and its lpData field is read
                // here as the message string.
                var cds = (SELMELIO.WinAPI.WinApi.CopyDataStruct)System.Runtime.InteropServices.Marshal.PtrToStructure(e.Message.LParam, typeof(SELMELIO.WinAPI.WinApi.CopyDataStruct));
                string strMsg = cds.lpData;
                SwitchMessages(strMsg);
            }
        }

        /// <summary>
        /// 接收网页消息：在主线程里执行
        /// </summary>
        /// <param name="msg"></param>
        private void SwitchMessages(string msg)
        {
            string[] sepFunc = new string[] { mSepFunc };
            string[] sepParam = new string[] { mSepParam };
            string[] funcData = msg.Split(sepFunc, StringSplitOptions.None);
            string funcName = funcData[0];
            string[] funcParams = null;
            // With no function separator funcParams stays null, so even a SaveAnswerText name does
            // nothing below.
            if (funcData.Length > 1)
            {
                funcParams = funcData[1].Split(sepParam, StringSplitOptions.None);
            }
            if (funcName == "SaveAnswerText")
            {
                //保存页面编辑的简答题的文本内容；           
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // At least two params are required, and params[0] holds the edited text.
                    // Shorter messages are dropped silently.
                    if (funcParams != null && funcParams.Length >= 2)
                    {
                        try
                        {
                            var result = funcParams[1];
                            var strText = funcParams[0];
                            // The window is hidden only if the save succeeds. A thrown error
                            // leaves it open and shows an error toast instead.
                            SaveTopicAnswerText(strText);
                            HideWin();
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Instance.Error(string.Format("保存作答题内容失败：{0}", ex));
                            ToastWin.GetToaster(toastTarget, true).ShowInfo(new ToastInfo() { Content = "保存作答题内容失败！", IconType = ToastMessageIconType.Error });
                        }
                    }
                }));
            }
        }

        /// <summary>
        /// 当浏览器加载完成之后自动调用；
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CefBrowser_LoadEnd(object sender, LoadEndEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // NotifyMoveOrResizeStarted is called only when the browser is fully created
                    // and enabled, and the content push below runs either way.
                    if (this.cefBrowser != null && this.cefBrowser.Created && this.cefBrowser.Enabled && this.cefBrowser.Browser != null)
                    {
                        //总是在最新的位置绘制
                        this.cefBrowser.Browser.GetHost().NotifyMoveOrResizeStarted();
                    }
                    var strContent = this.ReadTextContent();
                    // JavaScriptStringEncode escapes quotes and line breaks so the saved HTML
                    // stays inside the single-quoted JS string argument.
                    string strMethod = "javascript:showHandle('" + System.Web.HttpUtility.JavaScriptStringEncode(strContent) + "');";
                    this.cefBrowser.ExecuteJavaScript(strMethod, "", 0);
                }));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }
        }
        #endregion

        /// <summary>
        /// 界面固定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridTitle_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove runs only while the left button is down, because WPF throws if it is called
            // otherwise.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        /// <summary>
        /// WPF向CEF传递的数据
        /// </summary>
        /// <param name="strText"></param>
        private void SaveTopicAnswerText(string strText)
        {
            try
            {
                // Answers are stored in a per-user, per-textbook folder, and ReadTextContent
                // rebuilds the same folder from TopicAnswer.Tbid.
                string userFolder = SELMELIO.LantevanUtility.LantevanPathHelper.GetUserPageAnswerFolder(SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId, TopicRes.TextbookId);

                if (!Directory.Exists(userFolder))
                {
                    Directory.CreateDirectory(userFolder);
                }

                //文件名为UUID生成后的32位的文本串
                var savePath = Path.Combine(userFolder, Guid.NewGuid().ToString("N") + ".ptxt");

                //声明答案model
                SELMELIO.Models.TopicAnswerModel answerData = new SELMELIO.Models.TopicAnswerModel
                {
                    UserId = SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId,
                    TopicId = this.TopicRes.TopicId,
                    TopicGroupId = this.TopicRes.TopicGroupId,
                    TopicType = this.TopicRes.TopicType,
                    PageNum = this.TopicRes.PageNum,
                    Tbid = this.TopicRes.TextbookId,
                    AnnotArea = this.TopicRes.AnnotArea,
                    AnnotPos = this.TopicRes.AnnotPos,
                    AnnotName = this.TopicRes.AnnotName,
                    AnswerKindType = this.TopicRes.AnswerKindType,
                    ModifyTime = SELMELIO.LantevanUtility.UtilityHelper.GetDateTimeNow()
                };

                // Trim strips only leading and trailing slashes. For example OrgsPath "/org/a/",
                // user "u1" and textbook "T9" give "/my_cloud/org/a/u1/sys/annot/T9".
                string cloudPath = string.Format("/my_cloud/{0}/{1}/{2}/{3}", SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.OrgsPath.Trim(new char[] { '/' })
                                   , SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId.Trim(new char[] { '/' }), "sys/annot", TopicRes.TextbookId);

                var dataTempResult = new AnswerDataTempResult
                {
                    TopicAnswerData = answerData,
                    LocalPath = savePath,
                    CloudPath = cloudPath
                };

                //将<p><br></p>也视为作答为空白；
                if (string.IsNullOrEmpty(strText) || strText == "<p><br></p>")
                {
                    // A blank answer writes no file and is flagged for deletion, with an empty
                    // AnswerText.
                    dataTempResult.IsDelete = true;
                    answerData.AnswerText = string.Empty;
                }
                else
                {
                    File.WriteAllText(savePath, strText, System.Text.Encoding.UTF8);
                    // Only the file name is stored, and ReadTextContent joins it back to the user
                    // folder.
                    answerData.AnswerText = Path.GetFileName(savePath);
                }
                //将数据传输到TaskFillWin等；
                this.SetAnswerDataCallBack?.Invoke(this.TopicRes.TopicId, dataTempResult);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("页码作答的简答题数据保存失败：[{0}]。", ex));
                // Rethrowing lets SwitchMessages log the failure, show a toast and keep the window
                // open.
                throw;
            }
        }

        /// <summary>
        /// 当用户双击一个简答题的时候显示简答题编辑界面；
        /// </summary>
        public void ShowAnswerTextInput()
        {
            this.Width = 440;
            this.Height = 420;
            // Centred on the primary screen, so 1920x1080 gives Left 740 and Top 330.
            this.Left = this.mScreenWidth / 2 - this.Width / 2;
            this.Top = this.mScreenHeight / 2 - this.Height / 2;

            var strUrl = SELMELIO.LantevanUtility.LantevanPathHelper.GetNoteIndexFile() + "?bgcolor=#FFFFFF";

            // Navigating raises LoadEnd, and that handler loads the saved text into the page.
            this.cefBrowser.NavigateTo(strUrl);
            this.Visibility = Visibility.Visible;
            // Uses the HWND from the window's PresentationSource to bring it in front of other
            // applications.
            SetForegroundWindow((PresentationSource.FromVisual(this) as System.Windows.Interop.IWin32Window).Handle);
        }


        [DllImport("User32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// 手动保存的辅助按钮；
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string strMethod = "javascript:saveAnswerText();";
                // Only asks the page to run saveAnswerText. The file is written later, when a
                // SaveAnswerText message arrives, and the window is hidden at once.
                this.cefBrowser.ExecuteJavaScript(strMethod, "", 0);
                HideWin();
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex.ToString());
            }
        }

        /// <summary>
        /// 显示简答题的文本；
        /// </summary>
        private string ReadTextContent()
        {
            try
            {
                // Returns null when there is no answer, no file name, no file on disk, or a read
                // error, and the error is logged.
                if (this.TopicAnswer == null)
                {
                    return null;
                }

                var userFolder = SELMELIO.LantevanUtility.LantevanPathHelper.GetUserPageAnswerFolder(SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId, TopicAnswer.Tbid);

                if (string.IsNullOrEmpty(this.TopicAnswer.AnswerText))
                {
                    return null;
                }

                var fileName = Path.Combine(userFolder, TopicAnswer.AnswerText);

                if (!File.Exists(fileName))
                {
                    return null;
                }
                // The file was written as UTF-8, and ReadAllText detects that encoding when
                // reading it back.
                return File.ReadAllText(fileName);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(string.Format("读取答案文本内容失败：[{0}]。", ex));
                return null;
            }
        }

        /// <summary>
        /// 隐藏页码题的编辑界面；
        /// </summary>
        public void HideWin()
        {
            //将页码题简答题编辑界面移出屏幕可视区域，解决#1337 Bug；
            Left = -500;
            // Moves the window to the same off-screen 1x1 size and position used in
            // InitAnswerTextInput before collapsing it.
            Top = -500;
            Width = 1;
            Height = 1;
            this.Visibility = Visibility.Collapsed;
        }

        private void cefBrowser_Scroll(object sender, System.Windows.Controls.Primitives.ScrollEventArgs e)
        {

        }
    }
}
