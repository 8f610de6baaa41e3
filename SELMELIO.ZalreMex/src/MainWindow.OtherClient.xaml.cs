/*
 * Handles the main window's secondary button clicks and the private helpers behind them. These
 * open and close textbooks, pass user resources to UserResourcesManager, clear gray masks, switch
 * editing tabs, save page captures and cycle marquee text with its audio. Most helpers wrap their
 * work in an Action run by ExceptionHandlerView.ExceptionTryCatch and log any captured exception
 * under a tag naming the method, so the caller never sees the failure. Opening a book first calls
 * CloseBook, which resets the reader's identifiers and the IsOpenBook flag. It then sets
 * CommonParamter.Instance.CurrentUserId before passing it to OpenBookFileByBookID. Shared state
 * lives in CommonParamter.Instance, the TextBookOperatorWin singleton and the fields of
 * ucTBReader.ucReader.
 */
namespace SELMELIO.ZalreMex
{
    #region 引用

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Shapes;
    using System.Windows.Threading;
    using IxlaNia;
    using SELMELIO.Attributes;
    using SELMELIO.Data;
    using SELMELIO.Enums;
    using SELMELIO.Logs;
    using SELMELIO.Models;
    using SELMELIO.ZalreMex.Common;
    using SELMELIO.ZalreMex.Paramter;
    using SELMELIO.ZalreMex.View;
    using SELMELIO.ZalreMex.ViewModel;
    using SELMELIO.ZaldeNix;
    using SELMELIO.Threading;
    using SELMELIO.Utilities;
    using SELMELIO.Windows;


    #endregion

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {

        #region 其他子控件单击事件

        /// <summary>
        /// 任务单击事件
        /// </summary>
        private void btnTask_Click(object sender, RoutedEventArgs e)
        {
            // Passes no homework refresh and an empty tag. ShowResBrowser, as shown, only hides
            // the textbook operator toolbar.
            ShowResBrowser(false, "");
        }

        /// <summary>
        /// 工具集单击事件 2014.05.12
        /// </summary>
        private void btnToolbox_Click(object sender, RoutedEventArgs e)
        {
            // The toolbox is made visible before Reload runs, so the reload happens on a control
            // that is already shown.
            ctrlToolBox.Visibility = System.Windows.Visibility.Visible;
            ctrlToolBox.Reload();
        }

        /// <summary>
        /// 我的作业按钮单击事件
        /// </summary>
        private void btnHomeworkWrap_Click(object sender, RoutedEventArgs e)
        {
            ShowResBrowser(true, "homework");
        }

        #endregion

        #region 私有方法

        /// <summary>
        /// 显示教材浏览器的教材
        /// </summary>
        /// <param name="tbId"></param>
        private void ShowTextbook(string tbId)
        {
            // The action closes the current book with the user info cleared and empties the
            // subscriber ID. It then points CurrentUserId back at the login user, so the book
            // opens as the user's own. The book opened is the one held in this.currenttbid.
            Action action = () =>
                {
                    //关闭当前教材
                    this.CloseBook(true);

                    //获取订阅人员ID
                    this.mSubscribeUserID = string.Empty;

                    // This must come before OpenBookFileByBookID, which receives CurrentUserId as
                    // its user argument.
                    CommonParamter.Instance.CurrentUserId = CommonParamter.Instance.LoginUserId;
                    this.OpenBookFileByBookID(this.currenttbid, 1, CommonParamter.Instance.CurrentUserId);

                    //显示教材工具栏
                    TextBookOperatorWin.SingleInstance().ShowTextBookOperatorTool(true);
                };

            // ExceptionTryCatch runs the action and reports a failure in its result instead of
            // throwing. An exception is only logged, and any state the action changed before the
            // throw stays as it was.
            ExceptionBoxResult result = SELMELIO.ZalreMex.View.ExceptionHandlerView.ExceptionTryCatch(action);
            if (result.HasException)
            {
                LogHelper.Instance.Error("(MainWindow:ShowTextbook)",result.Exception );
            }
        }

        /// <summary>
        /// 通过教材ID显示教材
        /// </summary>
        /// <param name="tbId"></param>
        private void ShowTextbookBySheetID(string tbId,string userID)
        {
            //关闭当前教材
            this.CloseBook(false);

            //获取订阅人员ID
            this.mSubscribeUserID = userID;

            //设置默认值
            CommonParamter.Instance.CurrentUserId = userID;

            //如果userId和登录ID不相同，则设置不是查看我的教材
            if (userID != CommonParamter.Instance.LoginUserId)
            {
                // Viewing another user's book marks the session as not the user's own. The !=
                // comparison is ordinal and case-sensitive, so IDs that differ only in letter case
                // count as another user.
                CommonParamter.Instance.IsSeeMyBook = false;
            }
            else
            {
                CommonParamter.Instance.IsSeeMyBook = true;
            }

            // CurrentUserId now equals userID. This method has no ExceptionTryCatch wrapper, so
            // exceptions from opening reach the caller.
            this.OpenBookFileByBookID(this.currenttbid, 1,  CommonParamter.Instance.CurrentUserId);

            //显示教材浏览器
            this.ShowResBrowser(false, "");

            //是否隐藏教材操作工具栏
            TextBookOperatorWin.SingleInstance().ShowTextBookOperatorTool(false);
        }

        #region 教材下载

        /// <summary>
        /// 添加下载中的项目
        /// </summary>
        /// <param name="tbId"></param>
        private void AddNewDownloadTB(string tbId,int downType)
        {
            Action action = () =>
            {
                // An exception from the my-textbooks control is logged and not rethrown, so the
                // caller cannot tell whether the download item was added.
                this.ucMyTextBooks.AddNewDownloadTB(tbId, downType);
            };

            ExceptionBoxResult result = SELMELIO.ZalreMex.View.ExceptionHandlerView.ExceptionTryCatch(action);
            if (result.HasException)
            {
                LogHelper.Instance.Error("(MainWindow:AddNewDownloadTB)", result.Exception);
            }
        }


        #endregion

        #region 增加资源浏览器

        /// <summary>
        /// 查看对应的资源浏览器的资源
        /// </summary>
        /// <param name="userResModel"></param>
        private void ViewResBrowserRes(UserResourceModel userResModel)
        {
            Action action = () =>
            {
                // OpenUserResByTextbook is called without the extra flag here.
                // ViewWindowResBrowserRes differs only by passing true.
                SELMELIO.ZalreMex.Common.UserResourcesManager.Instance.OpenUserResByTextbook(userResModel);
            };

            ExceptionBoxResult result = SELMELIO.ZalreMex.View.ExceptionHandlerView.ExceptionTryCatch(action);
            if (result.HasException)
            {
                LogHelper.Instance.Error("(MainWindow:ViewResBrowserRes)", result.Exception);
            }            
        }

        /// <summary>
        /// 显示子资源浏览器资源
        /// </summary>
        /// <param name="userResModel"></param>
        private void ViewWindowResBrowserRes(UserResourceModel userResModel)
        {
            Action action = () =>
            {
                // This is the same call as in ViewResBrowserRes, with true added as the second
                // argument.
                SELMELIO.ZalreMex.Common.UserResourcesManager.Instance.OpenUserResByTextbook(userResModel, true);
            };

            ExceptionBoxResult result = SELMELIO.ZalreMex.View.ExceptionHandlerView.ExceptionTryCatch(action);
            if (result.HasException)
            {
                LogHelper.Instance.Error("(MainWindow:ViewWindowResBrowserRes)", result.Exception);
            }            
        }

        /// <summary>
        /// 预览资源中心文件
        /// </summary>
        /// <param name="resid"></param>

        private void PreviewResourceCenter(string resid,string srtType)
        {
            // Nothing here is wrapped in ExceptionTryCatch, so exceptions from the provider or the
            // download go to the caller.
            ResDataObjectProvider mDataObjectProvider = new ResDataObjectProvider();
            //获取资源中心的资源文件
            UserResourceJsonModel jsonModel = mDataObjectProvider.GetCenterResData(resid,srtType,true);
            // If either the model or its list is null, the resource ID is logged and the preview
            // is dropped.
            if (jsonModel == null || jsonModel.UserResourcesList == null)
            {
                LogHelper.Instance.Error("根据资源Id:"+resid+"获取资源列表为空");
                return;
            }
          
            // Only a list with exactly one item starts a download into mResPreviewWebBrowser. An
            // empty list, or one with two or more items, does nothing and logs nothing.
            if (jsonModel.UserResourcesList.Count == 1)
            {
                //从资源中心下载资源
                UserResourcesManager.Instance.DownloadUserResFromResCenter(jsonModel.UserResourcesList[0], this.mResPreviewWebBrowser);
            }
          
        }

        /// <summary>
        /// 发送视频浏览
        /// </summary>
        /// <param name="videoResModel"></param>
        /// <param name="content"></param>
        private void SendVideoToPreiview(UserResourceModel videoResModel, string content)
        {
            Action action = () =>
            {
                // The model and content text go to UserResourcesManager as given. Failures are
                // logged under this method's tag.
                SELMELIO.ZalreMex.Common.UserResourcesManager.Instance.SendVideoToPreview(videoResModel, content);
            };

            ExceptionBoxResult result = SELMELIO.ZalreMex.View.ExceptionHandlerView.ExceptionTryCatch(action);
            if (result.HasException)
            {
                LogHelper.Instance.Error("(MainWindow:SendVideoToPreiview)", result.Exception);
            }    
           
        }

        /// <summary>
        /// 发送音频浏览
        /// </summary>
        /// <param name="audioResModel"></param>
        /// <param name="content"></param>
        private void SendAudioToPreiview(UserResourceModel audioResModel, string content)
        {
            Action action = () =>
            {
                // This mirrors SendVideoToPreiview, with the audio preview call of
                // UserResourcesManager in its place.
                SELMELIO.ZalreMex.Common.UserResourcesManager.Instance.SendAudioToPreview(audioResModel, content);
            };

            ExceptionBoxResult result = SELMELIO.ZalreMex.View.ExceptionHandlerView.ExceptionTryCatch(action);
            if (result.HasException)
            {
                LogHelper.Instance.Error("(MainWindow:SendAudioToPreiview)", result.Exception);
            } 
        }

        /// <summary>
        /// 插入主窗体中教材上的自由批注
        /// </summary>
        /// <param name="resAnnotModel"></param>
        private void InsertResAnnotModel(UserResourceModel resAnnotModel)
        {
            Action action = () =>
            {
                // The annotation is saved through mUserResOper, the same operator AddCapture uses
                // for its capture records, with the three flags true, false, false.
                this.mUserResOper.SaveNewUserRes(resAnnotModel, true, false, false);
            };

            ExceptionBoxResult result = SELMELIO.ZalreMex.View.ExceptionHandlerView.ExceptionTryCatch(action);
            if (result.HasException)
            {
                LogHelper.Instance.Error("(MainWindow:InsertResAnnotModel)", result.Exception);
            } 
        }
        #endregion
        #region 访问已签出资源隔离层
        /// <summary>
        /// 生成作业附件文件路径
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        private string GetHomeWorkJobPath(int state)
        {
            // The path starts as one image in the checked-out file cache. State 2 breaks without
            // reassigning, so it keeps this initial path. States 1 and 3 each get their own file,
            // and any other value, for example 0 or 5, gets the default file.
            string strTaskPic  = string.Format("{0}\\IT3w13Y386O88226O.png", ApplicationIsolation.CHECK_OUT_FILE_CACHE);//已批阅
            switch (state)
            {
                case 1:
                    strTaskPic= string.Format("{0}\\IT3w13Y3871p5ux7So.png", ApplicationIsolation.CHECK_OUT_FILE_CACHE);
                    break;
                case 2:

                    break;
                case 3:
                    strTaskPic = string.Format("{0}\\IT3w13Y3871zjo4mU2.png", ApplicationIsolation.CHECK_OUT_FILE_CACHE);
                    break;
                default:
                    strTaskPic = string.Format("{0}\\IT3w13Y3875zhx4DGc.png", ApplicationIsolation.CHECK_OUT_FILE_CACHE);
                    break;
            }
            return strTaskPic;
        }
        #endregion

        /// <summary>
        /// 打开资源浏览器
        /// </summary>
        /// <param name="isRefreshHomeWork">是否刷新作业</param>
        /// <param name="tag">标签</param>
        public void ShowResBrowser(bool isRefreshHomeWork, string tag)
        {
            // The action only hides the textbook operator toolbar. ExceptionTryCatchWithAction
            // runs it under the exception handler, and no result is checked here.
            Action action = () =>
                {
                    //隐藏教材工具栏
                    TextBookOperatorWin.SingleInstance().ShowTextBookOperatorTool(false);
                };

            SELMELIO.ZalreMex.View.ExceptionHandlerView.ExceptionTryCatchWithAction(action);
        }

        /// <summary>
        /// 切换工具面板
        /// </summary> 
        public void TabChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each of the scale width, scale height and page number text boxes is detached from
            // its current panel. A WPF element can have only one parent, so it must be removed
            // before it is placed elsewhere. The cast requires the parent to be a Panel; any other
            // parent type throws InvalidCastException.
            if (this.txtScaleW.Parent != null)
            {
                ((Panel)(this.txtScaleW.Parent)).Children.Remove(this.txtScaleW);
            }
            if (this.txtScaleH.Parent != null)
            {
                ((Panel)(this.txtScaleH.Parent)).Children.Remove(this.txtScaleH);
            }
            if (this.txtPageNO.Parent != null)
            {
                ((Panel)(this.txtPageNO.Parent)).Children.Remove(this.txtPageNO);
            }
        }

        /// <summary>
        /// 初始化主窗体
        /// </summary>
        private void InitMainWindow()
        {
            this.SizeChanged += MainWindow_SizeChanged;
            //方便一键恢复窗口和最大化窗口
            this.StateChanged += MainWindow_StateChanged;
            // The hook is attached in SourceInitialized because the window's HWND does not exist
            // before then. WindowInteropHelper.Handle would be zero earlier.
            this.SourceInitialized += (s, e) =>
            {
                IntPtr handle = (new WindowInteropHelper(this)).Handle;
                // AddHook passes every Win32 message for this window to WindowProc before WPF's
                // own handling.
                HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WindowProc));
            };

            //更新主窗体用户名
            this.UpdateMainWindowUserName();
        }

        /// <summary>
        /// 设置PDF Style(方正阅读器中好像不再用)
        /// </summary>
        private void SetFoxitStyle()
        {
            // The shared SDK object comes from FrameContext. Its annotation appearance flags are
            // set to the combined value 1 | 2, which is 3.
            FoxitPDFSDK foxitsdk = (FoxitPDFSDK)FrameContext.FrameInstance.FoxitSDK;
            foxitsdk.FDFSetApRefAnnotDrawFlags(true, 1 | 2);
            // Color.White.ToArgb() is -1, and the uint cast turns it into 0xFFFFFFFF.
            foxitsdk.BackgroundColor = (uint)System.Drawing.Color.White.ToArgb();
            foxitsdk.ShowCaret = true;
            foxitsdk.HoverAnnots = true;
        }

        /// <summary>
        /// 刷新插入的批注
        /// 目前如果A插入了文本批注,切换到页面B后在切换回来，看到时还是上一次的标注。
        /// </summary>
        private void RefreshAnnotations()
        {
            // The reader control is refreshed first, and only then is the SDK's current-page
            // notification raised.
            ucTBReader.ucReader.Refresh();
            mFoxitSDK.OnSetCurrentPage();
        }

        /// <summary>
        /// 播放走马灯音频,该方法做为线程方法执行
        /// 2014.01.22,增加进度条定时器
        /// </summary>
        private void PlayMarquessAudio()
        {
            // Nothing happens unless SpiritLamp holds at least two texts. In that case passes
            // repeat until IsPlayMarquessAudio turns false. marqueessRepeatCount is decremented
            // once, only after the loop exits.
            if (SpiritLamp.Instance.LstTexts.Count >= 2)
            {
                while (this.IsPlayMarquessAudio)
                {

                    // Parallel.ForEach may run items concurrently, so the per-item dwell sleeps
                    // are not guaranteed to follow one another. Every UI change goes through
                    // Dispatcher.Invoke because the items run on worker threads.
                    Parallel.ForEach(this.lstAudioMarquess, (item, ParallelLoopState, currentIndex) =>
                    {
                        if (!this.IsPlayMarquessAudio)
                        {
                            // ParallelLoopState.Break stops iterations with higher indexes from
                            // starting. Iterations already running, and any with lower indexes,
                            // still complete.
                            ParallelLoopState.Break();
                        }

                        //停留一定时间                                
                        int dwell = SELMELIO.Utilities.HandlerHelper.ToNumber(this.marqueessDwell);
                        // Index 0 is shown at once. Every later index waits for the dwell first.
                        if (currentIndex != 0)
                        {
                            Thread.Sleep(dwell);
                        }

                        //播放当前走马灯

                        lock (mObjoect)
                        {

                            // The lock on mObjoect serialises text updates from parallel
                            // iterations. Invoke is synchronous, so the worker waits until the UI
                            // thread has set all three text blocks.
                            this.Dispatcher.Invoke((ThreadStart)(() =>
                                {
                                    // currentIndex from lstAudioMarquess indexes
                                    // mSpiritLampMdl.LstContent, so LstContent needs at least as
                                    // many entries as there are audio items. Otherwise an
                                    // ArgumentOutOfRangeException is thrown.
                                    this.tbMarqueess.Text = mSpiritLampMdl.LstContent[(int)currentIndex];
                                    this.txbSpiritLampText.Text   = mSpiritLampMdl.LstContent[(int)currentIndex];
                                    this.txbSpiritLampText1.Text  = mSpiritLampMdl.LstContent[(int)currentIndex];
                                }));

                        }

                        //播放走马灯朗读音频
                        this.Dispatcher.Invoke((ThreadStart)(() =>
                        {
                            // The media source is assigned on the UI thread, outside the lock that
                            // guards the text updates.
                            this.mMediaPlayer.Source = item;
                        }));
                    });
                    // This is checked after each full pass, so the outer while exits without
                    // starting another pass.
                    if (!this.IsPlayMarquessAudio)
                    {
                        break;
                    }
                }
                this.marqueessRepeatCount -= 1;

            }
        }
        #region 书签操作
        /// <summary>
        /// 添加一个新的书签
        /// </summary>
        private void ccbtnBookMarkUpClick(object sender, RoutedEventArgs e)
        {
            this.SaveBookbark();
        }

        /// <summary>
        /// 下一个书签
        /// </summary>
        private void ccbtnBookMarkDownClick(object sender, RoutedEventArgs e)
        {
            this.NextBookmark();
        }

        /// <summary>
        /// 增加书签
        /// </summary>
        private void addBookMarkButtonClick(object sender, RoutedEventArgs e)
        {
            this.AddBookmark();
        }

        /// <summary>
        /// 删除书签
        /// </summary>
        private void subBookMarkButtonClick(object sender, RoutedEventArgs e)
        {
            this.DeleteBookmark();
        }

        /// <summary>
        /// 一键删除书签
        /// </summary>
        private void cbtnOneClick(object sender, MouseButtonEventArgs e)
        {
            TextBookOperatorWinVM vm = TextBookOperatorWin.SingleInstance().TextBookOperatorWinVM;
            this.MessageWindowInfo(string.Empty, ShowMessageRes.MessageTip.DeleteBookmark, ShowMessageRes.ButtonText.Determine, ShowMessageRes.ButtonText.Cancel);

            // IsYesClick is read from the operator window's view model after MessageWindowInfo
            // returns. Whether all bookmarks are deleted depends on that flag as it stands at this
            // point.
            if (vm.IsYesClick)
            {
                this.DeleteOneKeyBookmark();//删除所有书签
            }
        }
        #endregion

        /// <summary>
        /// 老师编辑管理/编辑标签管理按钮
        /// </summary>
        /// <param name="txtBlock"></param>
        private void TeacherOpenTabFormMenu(TextBlock txtBlock)
        {

            // A TextBlock without a Tag does nothing.
            if (txtBlock.Tag == null)
            {
                return;

            }
            // Tool.StrToInt converts the Tag text into the index handed to OpenTabFormMenu.
            int index = Tool.StrToInt(txtBlock.Tag.ToString());

            //设置样式表信息
            this.OpenTabFormMenu(index);//切换到标签管理标识
        }

        /// <summary>
        /// 老师打开编辑管理页签菜单
        /// </summary>
        /// <param name="index"></param>
        private void OpenTabFormMenu(int index)
        {
            // Index 4 selects that tab directly and returns. Every other index first selects tab 0
            // and then looks for the matching toggle button.
            if (index == 4)
            {
                this.tabTools.SelectedIndex = index;
                return;
            }
            else
            {
                this.tabTools.SelectedIndex = 0;
            }
            ToggleButton btn;
            // txtEdit is checked first. If its Tag matches, SetToolbar runs and its parent
            // ToggleButton is checked only when it was off, so an already checked button is left
            // alone.
            if (txtEdit.Tag != null && Tool.StrToInt(txtEdit.Tag.ToString()) == index)
            {
                btn = ((ToggleButton)txtEdit.Parent);
                if (btn.IsChecked.Value == false)
                {
                    //勾选
                    this.ucTBReader.ucReader.SetToolbar(index);
                    btn.IsChecked = true;
                }
                return;
            }
            // Otherwise the TextBlock at position 0 of each Grid in wEditPlate is compared by Tag,
            // and the loop stops at the first match. With no match no toggle is checked, but tab 0
            // stays selected.
            for (int i = 0; i < this.wEditPlate.Children.Count; i++)
            {
                Grid grid = (Grid)this.wEditPlate.Children[i];
                TextBlock textBlock = (TextBlock)grid.Children[0];
                if (textBlock.Tag != null && Tool.StrToInt(textBlock.Tag.ToString()) == index)
                {
                    btn = (ToggleButton)textBlock.Parent;
                    if (btn.IsChecked.Value == false)
                    {
                        //勾选
                        this.ucTBReader.ucReader.SetToolbar(index);
                        btn.IsChecked = true;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 底部控制 颜色画笔 样色选择相关
        /// 包括颜色显示、画笔类型、画笔宽度、画笔样式。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShowHighPen_Click_1(object sender, RoutedEventArgs e)
        {
            this.ContrlPopState();
        }
        #region 遮罩层

        /// <summary>
        /// 高亮、切分、分层按钮遮罩层
        /// </summary>
        /// <param name="parent"></param>
        private void AnnotTool_Mask(DependencyObject parent)
        {
            // This walks the logical tree depth first and calls LostMask on each GrayMaskControl
            // it reaches. It does not descend into a mask control, so masks nested inside another
            // mask are left unchanged.
            if (parent == null)
            {
                return;
            }

            if (parent is GrayMaskControl)
            {
                (parent as GrayMaskControl).LostMask();
                return;
            }

            // Children that are not DependencyObjects, such as string content, become null through
            // as and end at the null check on the next call.
            foreach (object obj in LogicalTreeHelper.GetChildren(parent))
            {
                DependencyObject child = obj as DependencyObject;
                AnnotTool_Mask(child);
            }
        }

        /// <summary>
        /// 检查点按钮遮罩层
        /// </summary>
        /// <param name="parent"></param>
        protected void HotPropertiesMask(DependencyObject parent)
        {
            // Unlike the other mask helpers, this one does not recurse. Only a GrayMaskControl
            // passed in directly is unmasked, and any other element is ignored.
            if (parent == null)
            {
                return;
            }

            if (parent is GrayMaskControl)
            {
                (parent as GrayMaskControl).LostMask();
            }
        }

        /// <summary>
        /// 右侧工具栏 颜色切分、全局挖空 遮罩层
        /// </summary>
        /// <param name="parent"></param>
        private void RightTool_Mask(DependencyObject parent)
        {
            if (parent == null)
            {
                return;
            }

            if (parent is GrayMaskControl)
            {
                (parent as GrayMaskControl).LostMask();
                return;
            }

            // Besides unmasking, any child whose Tag holds a DependencyProperty has that property
            // set to true on the child itself. The Tag therefore names which property to turn on.
            // The property must accept a bool, or SetValue throws ArgumentException.
            foreach (object obj in LogicalTreeHelper.GetChildren(parent))
            {
                DependencyObject dependencyObject = obj as DependencyObject;
                if (dependencyObject != null)
                {
                    DependencyProperty dependencyProperty = dependencyObject.GetValue(FrameworkElement.TagProperty) as DependencyProperty;
                    if (dependencyProperty != null)
                    {
                        dependencyObject.SetValue(dependencyProperty, true);
                    }
                }
                // A child that is not a DependencyObject arrives here as null and returns at the
                // top of the next call.
                RightTool_Mask(dependencyObject);
            }
        }

        /// <summary>
        /// 常用工具栏 遮罩层
        /// </summary>
        /// <param name="parent"></param>
        private void CommonTool_Mask(DependencyObject parent)
        {
            if (parent == null)
            {
                return;
            }

            // This does the same depth-first unmasking as AnnotTool_Mask, applied to the common
            // toolbar tree.
            if (parent is GrayMaskControl)
            {
                (parent as GrayMaskControl).LostMask();
                return;
            }

            foreach (object obj in LogicalTreeHelper.GetChildren(parent))
            {
                DependencyObject child = obj as DependencyObject;
                CommonTool_Mask(child);
            }
        }


        #endregion
        #region 判断是否进存在已购买的同步和同步拓展资源
        /// <summary>
        /// 点击按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBSwitchOperButton_Click(object sender, RoutedEventArgs e)
        {
            //获取当前版本的同步资源个数
            this.CurTextbookVersionHasSyncRes();
        }

        /// <summary>
        /// 同步资源按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TBSyncRes_Click_1(object sender, RoutedEventArgs e)
        {
            // The sync resource check is skipped while ClickSurveyCommand is running, so a click
            // during that command starts no second check.
            if (!CommandExtendBindings.ClickSurveyCommand.IsRunning)
            {
                //获取当前版本的同步资源个数
                this.CurTextbookVersionHasSyncRes();
            }
        }
        #endregion

        #region 复用书本
        /// <summary>
        /// 复用书本动画效果定时器函数
        /// </summary>
        private void ReuseBookTickEvent(int i)
        {
        }
        #endregion

        /// <summary>
        /// 打开教材
        /// </summary>
        private void OpenBook(bool isAssemble)
        {
            Action action = () =>
            {
                // The magnifier flag is cleared and the reader is told a book is open before the
                // magnifier is closed and IsOpenBook is set.
                this.mIsMagnifier = false;
                this.ucTBReader.ucReader.SetOpenBook(true, this.currenttbname);
                this.ucTBReader.ucReader.CloseMagnifier();

                CommonParamter.Instance.IsOpenBook = true;//是否处于教材态

                // The window title changes only when isAssemble is true. Otherwise the previous
                // title stays.
                if (isAssemble)
                {
                    this.UpdateWindowTitle(this.currenttbname);//标题栏只在书架显示。
                }
            };

            ExceptionBoxResult result = SELMELIO.ZalreMex.View.ExceptionHandlerView.ExceptionTryCatch(action);
            if (result.HasException)
            {
                LogHelper.Instance.Error("(MainWindow:OpenBook)", result.Exception);
            }
        }

        /// <summary>
        /// 关闭授课标识
        /// </summary>
        /// <param name="isClearUserInfo">是否需要清除用户图片信息</param>
        private void CloseBook(bool isClearUserInfo)
        {
            Action action = () =>
            {
                // This undoes OpenBook step by step: magnifier flag, reader open state, then
                // magnifier.
                this.mIsMagnifier = false;
                this.ucTBReader.ucReader.SetOpenBook(false);
                this.ucTBReader.ucReader.CloseMagnifier();

                //清空主窗体界面文件信息
                FoxitPDFSDK foxitsdk = (FoxitPDFSDK)FrameContext.FrameInstance.FoxitSDK;
                // The SDK's pending document load is cancelled before the reader's path, ID, name,
                // unique code and source ID are blanked.
                foxitsdk.CancelLoadDocument();

                //重置相关信息
                this.ucTBReader.ucReader.textbookFullPath = string.Empty;
                this.ucTBReader.ucReader.mTextbookId = string.Empty;
                this.ucTBReader.ucReader.mTextbookName = string.Empty;
                this.ucTBReader.ucReader.mUniqueCode = string.Empty;
                this.ucTBReader.ucReader.srcTbId = string.Empty;
                TextBookOperatorWin.SingleInstance().HideCatalogAndPageGrid();
                CommonParamter.Instance.IsOpenBook = false;//是否处于教材态

                // The teacher voice reference is dropped and its playback area collapsed, so no
                // audio from the closed book stays reachable here.
                this.mCurrentTeacherSpeakAudio = null;//清除老师语音
                this.wAudioAlert.Visibility = Visibility.Collapsed;//关闭语音播放区域

                // ShowTextbook passes true to reset the shown user info. ShowTextbookBySheetID
                // passes false and sets the user IDs itself straight after.
                if (isClearUserInfo)
                {
                    this.ResetShowUserInfo();//重置用户页面显示的信息
                }

                //退出老师同步查看
                this.ExitTeacherSyncView();

                //打开书架隐藏小版块
                TextBookOperatorWin.SingleInstance().HideTextBookOperatorTool();
            };

            ExceptionBoxResult result = SELMELIO.ZalreMex.View.ExceptionHandlerView.ExceptionTryCatch(action);
            if (result.HasException)
            {
                LogHelper.Instance.Error("(MainWindow:CloseBook)", result.Exception);
            }
        }

        #region 关于修改教材显示页码
        private string TrimPDFUrl(string url)
        {
            return url.StartsWith("file:///") ? url.Remove(0, 8) : url;
        }

        private void WriteCapture(string imgType, string dirPath, string imgName)
        {
        }

        /// <summary>
        /// A CapturedImageRecord for the current page is built and saved as a user resource, and
        /// its annotation is added to the reader. At most 50 capture windows are kept, with the
        /// oldest closed first. The capture directory fields are then refreshed and a modal message
        /// shows the page. The method returns true even when the action threw, because the
        /// exception is only logged.
        /// </summary>
        private bool AddCapture(string type, string dirFullName, string imgName)
        {
            Action action = () =>
            {
                string filePath = FileOper.GetCapturePath(dirFullName, imgName);

                //加载图片
                CapturedImageRecord capturedImageRecord = new CapturedImageRecord();
                capturedImageRecord.PdfPageIndex = this.GetCurPage();
                // currentCaptureName is used here and cleared after the save, so the next capture
                // has no name unless the field is set again.
                capturedImageRecord.Name = this.currentCaptureName;
                capturedImageRecord.Type = ResourceType.PIC.ToString();
                capturedImageRecord.Description = string.Empty;
                capturedImageRecord.FilePath = filePath;
                capturedImageRecord.FileType = type;
                capturedImageRecord.StampId = CommonParamter.Instance.CurrentStampId;
                capturedImageRecord.StampName = CommonParamter.Instance.CurrentStampName;

                //自由批注模块的自由裁剪图片 可完美兼容作业
                UserResourceModel curUserresourceData = this.mUserResOper.SaveNewUserRes(capturedImageRecord, true, true);

                // The annotation is added only when the saved resource has a source object. The
                // reader calls are marshalled through Dispatcher.Invoke.
                SELMELIO.CalveNix.Annotation.DataModel.BaseSourceObject mCurSourceAn = curUserresourceData.CurSourceObject;
                if (mCurSourceAn != null)
                {
                    this.Dispatcher.Invoke((ThreadStart)(() =>
                        {
                            this.ucTBReader.ucReader.NotifyVarificationFullscreenLoadAnnot();
                            this.ucTBReader.ucReader.AddAnnotation(mCurSourceAn);
                        }));
                }
                this.currentCaptureName = string.Empty;
                SELMELIO.ZalreMex.Win.TextBookCaptureWin captureWin;
                // On first use the Captures list is created and capturedImages is reset to 0.
                if (((SELMELIO.ZalreMex.View.TextBookOperatorWin)(this.ctrlTextBookTool)).Captures == null)
                {
                    capturedImages = 0;
                    ((SELMELIO.ZalreMex.View.TextBookOperatorWin)(this.ctrlTextBookTool)).Captures = new List<SELMELIO.ZalreMex.Win.TextBookCaptureWin>();
                }

                // With 50 or more windows, the first one added is closed and removed before the
                // new window goes in. For example, 50 windows drop to 49 and the new one brings
                // the count back to 50.
                if (((SELMELIO.ZalreMex.View.TextBookOperatorWin)(this.ctrlTextBookTool)).Captures.Count >= 50)
                {
                    this.Dispatcher.Invoke((ThreadStart)(() =>
                        {
                            captureWin = ((SELMELIO.ZalreMex.View.TextBookOperatorWin)(this.ctrlTextBookTool)).Captures.FirstOrDefault();
                            captureWin.CloseWindow();
                            ((SELMELIO.ZalreMex.View.TextBookOperatorWin)(this.ctrlTextBookTool)).Captures.Remove(captureWin);
                        }));
                }

                captureWin = new SELMELIO.ZalreMex.Win.TextBookCaptureWin(capturedImageRecord.FilePath, capturedImageRecord.PdfPageIndex, capturedImageRecord.StampId, capturedImageRecord.StampName);
                this.Dispatcher.Invoke((ThreadStart)(() =>
                    {
                        ((SELMELIO.ZalreMex.View.TextBookOperatorWin)(this.ctrlTextBookTool)).Captures.Add(captureWin);
                    }));

                // The capture directory fields are recomputed after every capture from the
                // reader's user ID, currenttbid and the reader's textbook ID.
                this.mainCaptureDirectory = FileOper.GetCaptureDir(this.ucTBReader.ucReader.mUserId, this.currenttbid);
                this.mainCaptureTBSheetDirectory = FileOper.GetCaptureTBSheetDir(this.ucTBReader.ucReader.mUserId, this.currenttbid, this.ucTBReader.ucReader.mTextbookId);
                this.mRightCaptureDirectory = FileOper.GetRightCaptureDir(this.ucTBReader.ucReader.mUserId, this.currenttbid, this.ucTBReader.ucReader.mTextbookId);
                this.mLocalCaptureDirectory = FileOper.GetLocalCaptureDir(this.ucTBReader.ucReader.mUserId, this.currenttbid, this.ucTBReader.ucReader.mTextbookId);
                this.mSmallCaptureDirectory = FileOper.GetSmallCaptureDir(this.ucTBReader.ucReader.mUserId, this.currenttbid, this.ucTBReader.ucReader.mTextbookId);
                this.CaptureName = System.IO.Path.GetFileName(capturedImageRecord.FilePath);

                // The capture is also saved as an exam paper annotation only when an exam paper
                // model is loaded.
                if (this.mExamPaperModel != null)
                {
                    //保存试卷批注
                    string paperAnnotString = this.SaveExamPaperAnnot(capturedImageRecord.FilePath, (int)ExamAnnotType.Capture, null);
                }

                // The shared message text is the page number followed by the AddCapture1 text, so
                // page 12 gives "12" plus that text. It is set before the MessageWindow is created
                // and shown as a modal dialog owned by this window.
                SELMELIO.Common.BackShowMessage = GetCurPage().ToString() + ShowMessageRes.MessageTip.AddCapture1;
                SELMELIO.ZalreMex.View.MessageWindow message = new SELMELIO.ZalreMex.View.MessageWindow();
                message.Owner = this;
                message.ShowDialog();
            };

            ExceptionBoxResult result = SELMELIO.ZalreMex.View.ExceptionHandlerView.ExceptionTryCatch(action);
            if (result.HasException)
            {
                LogHelper.Instance.Error("(MainWindow:AddCapture)", result.Exception);
            }

            return true;
        }
        #endregion

        #region 快捷栏
        /// <summary>
        /// 设置教材快捷栏可用状态
        /// </summary>
        public void SwitchTBShortcutStatus(bool isEnabled)
        {
            Action action = () =>
            {
                // Only enabling is handled. With isEnabled true and a shortcut view present, the
                // view is enabled and the dark overlay is collapsed; false leaves both as they
                // are.
                if (isEnabled)
                {
                    if (this.mTBShortcutView != null)
                    {
                        this.mTBShortcutView.IsEnabled = true;

                        this.expressionDark.Visibility = Visibility.Collapsed;
                    }
                }
            };

            ExceptionBoxResult result = SELMELIO.ZalreMex.View.ExceptionHandlerView.ExceptionTryCatch(action);
            if (result.HasException)
            {
                LogHelper.Instance.Error("(MainWindow:SwitchTBShortcutStatus)", result.Exception);
            }
        }
        #endregion

        #endregion
    }

}
