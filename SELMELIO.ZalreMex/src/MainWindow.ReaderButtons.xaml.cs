/*
 * Runs the reader toolbar actions of the main window: it finishes and resets the background import
 * of textbook resources, zooms, switches between single and double pages, enters and leaves
 * full-screen, toggles the share, tool and chapter popups, and creates or reloads user resources
 * as annotations on the PDF pages. The import members mImportResWorker, mPortBookOper and the
 * progress box mPrgBox are shared by the completion handler, the progress setter and CancelExport.
 * mIsFullScreen decides which way ShowTextBookOperatorWinFullScreen goes and whether
 * ShowTextBookOperatorWin starts its auto-hide timer, which is kept in mFullScreenThread.
 * ReloadUserRes detaches the reader's annotation event handlers while it rewrites annotations and
 * attaches them again when it ends.
 */
using SELMELIO.ZalreMex.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using SELMELIO.ZalreMex.PackPorts;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.View;
using SELMELIO.Logs;
using SELMELIO.DataAnalytics.Bootstrap;
using System.IO;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.Windows;
using SELMELIO.Models;
using System.Windows.Threading;
using AxIxlaNia;
using System.Timers;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;
using SELMELIO.Utilities;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Management;
using System.Threading.Tasks;
using System.Web;
using System.Drawing.Imaging;
using System.Drawing;
using SELMELIO.Threading;
using System.Windows.Interop;
using SELMELIO.OsInfo;
using ZenlaNix;
using SELMELIO.DragHelper;
using System.Threading;
using SELMELIO.HttpProxy;
using SELMELIO.DataAnalytics;
using SELMELIO.WmTouchDevice;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 后台线程操作执行完毕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MImportResWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closes the progress box before any message is shown, so the message box is not left
            // behind it.
            try
            {
                // The field is set to null after closing because SetImportProgressValue and
                // CancelExport test it for null before touching the box.
                if (mPrgBox != null)
                {
                    mPrgBox.Close();
                    mPrgBox = null;
                }

                //定义错误
                if (e.Error != null)
                {
                    // An error takes precedence over everything else, so Cancelled and Result are
                    // not looked at in this case.
                    CustomMessageBox.Info("课本资源导出失败", "提示:", "", null);

                    LogHelper.Instance.Error("导入课本资源:" + e.Error.ToString());
                }
                else if (!e.Cancelled)
                {
                    // Result is read only after Error and Cancelled are ruled out, because
                    // RunWorkerCompletedEventArgs.Result throws when the work failed or was
                    // cancelled. A non-null result is shown as message text, and null means
                    // success. A cancelled run shows nothing.
                    if (e.Result != null)
                    {
                        CustomMessageBox.Info(e.Result.ToString(), "提示:", "", null);
                    }
                    else
                    {
                        // Refreshes the reader first so the imported resources are drawn before
                        // the success message appears.
                        ucTBReader.ucReader.Refresh();
                        CustomMessageBox.Info("课本资源导入成功", "提示:", "", null);
                       
                        //埋点
                        TrackerManager.Tracker.OnEvent(new EventActivity
                        {
                            ActionId = ActionEnum.TextBookImportResource.ToString(),
                            Passive = TextbookID,
                            FromPos = ControlEvents.Q_WINTOOLBAR_RESOURCEMANAGE //组件事件-内嵌页工具条资源管理按钮
                        });
                    }
                }
            }
            catch (Exception ee)
            {
                // Failures here are only logged; the finally block still rebuilds the worker and
                // the manager.
                LogHelper.Instance.Error("MImportResWorker_RunWorkerCompleted:" + ee.ToString());
            }
            finally
            {
                // Runs on every outcome, on a separate thread started by ThreadEx.Run. Until that
                // thread has run, mImportResWorker and mPortBookOper still refer to the finished
                // instances.
                ThreadEx.Run(() =>
                {
                    //初始化导入导出操作类
                    if (mPortBookOper != null)
                    {
                        mPortBookOper = null;
                    }
                    // Each import gets a new manager, so the DoWorkerArg that CancelExport reads
                    // belongs to the next run and not to this finished one.
                    mPortBookOper = new ImportUserResesManager();

                    //初始化后台线程
                    if (mImportResWorker != null)
                    {
                        // Unhooks the old worker's handlers so the discarded instance can no
                        // longer call back into this window.
                        mImportResWorker.DoWork -= MImportResWorker_DoWork;
                        mImportResWorker.RunWorkerCompleted -= MImportResWorker_RunWorkerCompleted;
                        mImportResWorker = null;
                    }
                    mImportResWorker = new BackgroundWorker();
                    mImportResWorker.WorkerReportsProgress = true;
                    // Needed by CancelExport: BackgroundWorker.CancelAsync throws
                    // InvalidOperationException when cancellation support is off.
                    mImportResWorker.WorkerSupportsCancellation = true;
                    // The window's handlers run the import (MainWindow.BookSync) and report progress
                    // through the manager's SetProcessValueCallBack.
                    mImportResWorker.DoWork += MImportResWorker_DoWork;
                    mImportResWorker.RunWorkerCompleted += MImportResWorker_RunWorkerCompleted;
                });
            }
        }

        /// <summary>
        /// 设置进度
        /// </summary>
        /// <param name="progress"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetImportProgressValue(int progress)
        {
            //更新UI操作
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Queued updates can run after the completion handler has closed the box and set
                // it to null, so the box is checked again here.
                if (mPrgBox != null)
                {
                    mPrgBox.ProValue = progress;
                }
                //任务栏进度
                if (BiggerClassComm.CurrentTaskbarInforamtion != null)
                {
                    // Scales the import value by 1/0.8, so import progress 0..80 covers the
                    // taskbar's full range, and never lets it fall below 1. For example, progress
                    // 40 gives 40 / 0.8 = 50, and progress 0 gives 0, which Math.Max raises to 1.
                    BiggerClassComm.CurrentTaskbarInforamtion.CurrentProgress = Math.Max(1, Convert.ToInt32(progress * 1.0d / 0.8));
                }
            }));
        }

        /// <summary>
        /// 显示提示框
        /// </summary>
        /// <param name="strMessage"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool ShowQuestionMessage(string strMessage)
        {
            // Holds the answer captured by the closure below. It stays false if the dispatched
            // call does not set it.
            bool result = false;
            // Dispatcher.Invoke is synchronous, so a worker thread that calls this blocks until
            // the user answers and then gets the result of CustomMessageBox.Question.
            this.Dispatcher.Invoke(new Action(() =>
            {
                result = CustomMessageBox.Question(strMessage, "是", "取消", this);
            }));
            return result;
        }

        /// <summary>
        /// 取消导出操作
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CancelExport()
        {
            try
            {
                // Cancelling does something only while an import is running; otherwise the call is
                // a no-op.
                if (mImportResWorker.IsBusy)
                {
                    if (mPrgBox != null)
                    {
                        // Shows the box's cover element while the work winds down after the cancel
                        // request.
                        mPrgBox.borCover.Visibility = Visibility.Visible;
                    }
                    // Sets CancellationPending on the worker, which the DoWork code can poll.
                    mImportResWorker.CancelAsync();

                    if (mPortBookOper != null && mPortBookOper.DoWorkerArg != null)
                    {
                        // Also flags Cancel on the argument object held by the manager, so the run
                        // is marked cancelled on that side too.
                        mPortBookOper.DoWorkerArg.Cancel = true;
                    }
                }
            }
            catch (Exception ee)
            {
                LogHelper.Instance.Error("CancelExport:" + ee.ToString());
            }
        }

        /// <summary>
        /// Sharing needs both the window's IsOnline flag and the internet state; if either is
        /// false, the user gets an info message and the popup is left alone. The textbook ID is set
        /// before UpdateShareTbData so the refresh reads the current book. The popup is then
        /// toggled, so a second click closes it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ImgBtnShare_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //不在线时
                if (!IsOnline || !CommonParamter.Instance.GetInternetState)
                {
                    CustomMessageBox.Info("请在资源在线版上分享资源", "提示:", "", null);
                    return;
                }

                //获取课本tag,显示到视图
                TextBookOperatorWin.SingleInstance().ucShareBook.TextBookID = this.TextbookID;
                TextBookOperatorWin.SingleInstance().ucShareBook.UpdateShareTbData(); //刷新视图数据

                var popup = TextBookOperatorWin.SingleInstance().sharePopup;
                popup.IsOpen = !popup.IsOpen;
            }
            catch (Exception ee)
            {
                LogHelper.Instance.Error("资源分享:" + ee.ToString());
            }
        }

        /// <summary>
        /// Loads the user's saved tools filtered by grade and subject, and toggles the tool popup
        /// only when that list is non-empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void imgBtnTool_Click(object sender, RoutedEventArgs e)
        {
            string grade = string.Empty;
            string subject = string.Empty;
            // Grade and subject are cut from fixed positions of the textbook ID only when it has
            // at least 13 characters; otherwise empty strings are passed. For example, for an ID
            // beginning "A703", grade is "7" (index 1) and subject is "03" (indices 2-3).
            if (!string.IsNullOrEmpty(TextbookID) && TextbookID.Length >= 13)
            {
                grade = TextbookID.Substring(1, 1);
                subject = TextbookID.Substring(2, 2);
            }
            TextBookOperatorWin.SingleInstance().ucTool.GetMyToolsData(CommonParamter.Instance.LoginUserId, grade, subject);
            // The list is filled by GetMyToolsData just above, so this count reflects the current
            // user, grade and subject. An empty list shows a toast and keeps the popup closed.
            if (TextBookOperatorWin.SingleInstance().ucTool.LstMyTools.Count == 0)
            {
                MessageBus.Default.Send(new ToastInfo { Content = "收藏列表为空.", IconType = ToastMessageIconType.Clear });
                return;
            }
            TextBookOperatorWin.SingleInstance().popTool.IsOpen = !TextBookOperatorWin.SingleInstance().popTool.IsOpen;
        }

        /// <summary>
        /// When the tool popup closes, each item's image is released and the list is emptied; the
        /// next click on the tool button fills it again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopTool_Closed(object sender, EventArgs e)
        {
            foreach (AppToolsModel app in TextBookOperatorWin.SingleInstance().ucTool.LstMyTools)
            {
                app.ImageSource = null;
            }
            TextBookOperatorWin.SingleInstance().ucTool.LstMyTools.Clear();
        }

        /// <summary>
        /// 创建新资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void imgBtnNewResource_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The floating resource bar is closed before the modal dialog opens.
                CloseResWindow();//关闭悬浮条

                //window 弹窗
                CreateNewResParamter newmodel = new CreateNewResParamter();
                newmodel.BookID = this.TextbookID;
                newmodel.BookName = TextBookInfoDataHelper.GetTextBookName(newmodel.BookID);

                // Both tuples default to empty strings, so the chapter fields end up empty when
                // there is no current page. If GetChapterInfo returns null, the ?. accesses below
                // set those fields to null instead.
                Tuple<string, string, string> chapterIdAndName = Tuple.Create(string.Empty, string.Empty, string.Empty);
                Tuple<string, string, string> rightChapterIdAndName = Tuple.Create(string.Empty, string.Empty, string.Empty);

                // Only a page number above 0 fills the page, position and chapter fields; 0 or
                // less leaves them at their defaults.
                int pageindex = GetCurPageNum();

                if(pageindex > 0)
                {
                    newmodel.PageNum = pageindex;
                    newmodel.OriTreePos = GetOriTreePos(pageindex);
                    chapterIdAndName = mMainVM.GetChapterInfo(newmodel.BookID, pageindex);

                    int rightpageindex = GetDoubleRightPageNum();
                    // The right-page fields are filled only when the right page number is greater
                    // than the left one; an equal or smaller value leaves them unset.
                    if (rightpageindex > pageindex)
                    {
                        newmodel.RightPageNum = rightpageindex;
                        newmodel.RightPageOriTreePos = GetOriTreePos(rightpageindex);
                        rightChapterIdAndName = mMainVM.GetChapterInfo(newmodel.BookID, rightpageindex);
                    }
                }

                newmodel.ChapterID = chapterIdAndName?.Item1;
                newmodel.ChapterName = chapterIdAndName?.Item2;
                newmodel.Keywords = chapterIdAndName?.Item3;

                newmodel.RightPageChapterID = rightChapterIdAndName?.Item1;
                newmodel.RightPageChapterName = rightChapterIdAndName?.Item2;
                newmodel.RightPageKeywords = rightChapterIdAndName?.Item3;

                //埋点
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = ActionEnum.TextBookCreateResource.ToString(),
                    Passive = this.TextbookID,
                    FromPos = ControlEvents.Q_WINTOOLBAR_CREATENEWRESOURCE,//组件事件-内嵌页工具条新建资源按钮
                    Params = string.Format("ChapterID:{0},Keywords:{1}", chapterIdAndName?.Item1, chapterIdAndName?.Item3)
                });

                // ShowDialog blocks until the dialog closes. A resource created in it is handed
                // back through CreatedUserResourceEvent while the dialog is still open.
                View.CreatNewRes win = new View.CreatNewRes(newmodel);
                win.IsOnline = this.IsOnline;
                win.Owner = TextBookOperatorWin.SingleInstance();
                win.CreatedUserResourceEvent += new View.CreatNewRes.CreatedUserResourceHandle(CreatNewRes_CreatedUserResourceEvent);
                win.ShowDialog();

                // Queued with BeginInvoke so it runs after the current click processing has
                // finished.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    //设置资源管理选中后，再次点击没反应
                    var owner = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnNewResource.DataContext as ImageTextButtonModel;
                    if (owner != null)
                    {
                        owner.IsSelected = false;
                    }
                }));
            }
            catch (Exception ee)
            {
                LogHelper.Instance.Error(ee.ToString());
                // The exception message is shown to the user as well as logged.
                CustomMessageBox.Info("打开创建资源窗口失败." + Environment.NewLine + ee.Message, "提示:", "", null);
            }
        }

        /// <summary>
        /// Builds the position string "pageNum,pageLeft,pageRight,pageRight2,pageBottom" for a page
        /// number. It maps the number to the reader's page index through mDicPageNumByIndex and
        /// returns an empty string when the number is unmapped or any step throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetOriTreePos(int pageNum) 
        {
            string oriTreePos = string.Empty;
            try
            {
                if (!mDicPageNumByIndex.ContainsKey(pageNum)) return oriTreePos;
                int bookIndex = mDicPageNumByIndex[pageNum];
                var pagePoint = ucTBReader.ucReader.PagePoint;
                //获取书右下角坐标（转化为页面的真实坐标）
                float pageheight = ucTBReader.ucReader.GetPageHeight(bookIndex);

                //页面坐标，对应左下角（坐标偏移又以pagePoint为准，所以需要加上）
                var right = 20f;
                var bottom = 20f;
                // Centers a 20-unit span on 25 units above the page height, shifted by
                // PagePoint.Y. For example, with page height 800 and PagePoint (0,0): pageRight =
                // 800 - 25 + 0 + 10 = 785 and pageBottom = 800 - 25 - 10 = 765.
                var pageRight = pageheight - 25f + pagePoint.Y + bottom / 2.0f;
                var pageBottom = pageheight - 25f + pagePoint.Y - bottom / 2.0f;
                // Centers a 20-unit span on x = 20, shifted by PagePoint.X. With PagePoint.X = 0,
                // pageLeft is 20 - 10 = 10 and pageRight2 is 20 + 10 = 30, so page 3 yields
                // "3,10,785,30,765".
                var pageLeft = 20f - right / 2.0f + pagePoint.X;
                var pageRight2 = 20f + right / 2.0f + pagePoint.X;
                //页面坐标
                oriTreePos = $"{pageNum.ToString()},{pageLeft},{pageRight},{pageRight2},{pageBottom}";
            }
            catch(Exception ex)
            {
                // Any failure falls back to an empty string, the same result as an unmapped page.
                oriTreePos = string.Empty;
                LogHelper.Instance.Error(ex.Message ?? "");
            }
            return oriTreePos;
        }

        /// <summary>
        /// 创建资源回调
        /// </summary>
        /// <param name="newUserResMdl"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreatNewRes_CreatedUserResourceEvent(UserResourceModel newUserResMdl)
        {
            // Adds the new resource's annotation, then refreshes so it is drawn at once.
            AddUserResAnnot(newUserResMdl, false);

            ucTBReader.ucReader.Refresh();
        }

        /// <summary>
        /// 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void imgBtnZoomin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Zooming in also opens the thumbnail window; zooming out does not.
                ucTBReader.TextBookZoomIn(InitZoomLevel);

                OpenBookThumbWin();

                //埋点
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = ActionEnum.TextBookZoomIn.ToString(),
                    Passive = this.TextbookID,
                    FromPos = ControlEvents.Q_WINTOOLBAR_ZOOMIN//组件事件-内嵌页工具条放大按钮
                });
            }
            catch (Exception ee)
            {
                LogHelper.Instance.Error("imgBtnZoomin_Click" + ee.ToString());
            }
        }

        /// <summary>
        /// 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void imgBtnZoomout_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the same InitZoomLevel as zoom-in.
                ucTBReader.TextBookZoomOut(InitZoomLevel);

                //埋点
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = ActionEnum.TextBookZoomOut.ToString(),
                    Passive = this.TextbookID,
                    FromPos = ControlEvents.Q_WINTOOLBAR_ZOOMOUT//组件事件-内嵌页工具条缩小按钮
                });
            }
            catch (Exception ee)
            {
                LogHelper.Instance.Error("imgBtnZoomout_Click：" + ee.ToString());
            }
        }

        /// <summary>
        /// 双页模式切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void imgBtnDoublePage_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // 先将光标切换为抓取
                ucTBReader.ucReader.SetHandTool();
                // Toggles from the current sheet mode. The label set in each branch names the mode
                // a further click would switch to.
                if (ucTBReader.ucReader.IsDoubleSheet())
                {
                    ucTBReader.ucReader.SetSingeSheet();

                    // Single-page view disables the right-switch button, and double-page view
                    // enables it again.
                    TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnYsSwitchRight.IsEnabled = false;

                    TextBookOperatorWin.SingleInstance().TextBookOperatorWinVM.LayoutImageText = "双页阅读";

                    int curIndex = ucTBReader.ucReader.CurLeftPage;
                    int pdfPageCount = ucTBReader.ucReader.GetPDFPageCount();
                    // After switching to single pages, a view resting on the first or last page is
                    // moved inward. For example, with 10 pages, CurLeftPage 0 goes to page 1 and
                    // CurLeftPage 9 goes to page 8. Any other index keeps its position.
                    if (curIndex == 0)
                    {
                        ucTBReader.ucReader.GoToPage(1);
                    }
                    else if (curIndex == pdfPageCount - 1)
                    {
                        ucTBReader.ucReader.GoToPage(pdfPageCount - 2);
                    }

                    //埋点
                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = ActionEnum.TextBookDoublePageMode.ToString(),
                        Passive = this.TextbookID,
                        FromPos = ControlEvents.Q_WINTOOLBAR_DOUBLEPAGEMOD//组件事件-内嵌页工具条双页模式按钮
                    });
                }
                else
                {
                    ucTBReader.ucReader.SetDoubleSheet();
                    TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnYsSwitchRight.IsEnabled = true;
                    TextBookOperatorWin.SingleInstance().TextBookOperatorWinVM.LayoutImageText = "单页阅读";

                    //埋点
                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = ActionEnum.TextBookSinglePageMode.ToString(),
                        Passive = this.TextbookID,
                        FromPos = ControlEvents.Q_WINTOOLBAR_DOUBLEPAGEMOD//组件事件-内嵌页工具条双页模式按钮
                    });
                }
                
                // Runs after either branch, so the download popup and the thumbnails follow the
                // new layout.
                SetResNotDownloadPopStatus(); //设置资源是否下载弹窗关闭
                UpdateBookThumbWinAsync();  // 缩略图刷新
            }
            catch (Exception ee)
            {
                LogHelper.Instance.Error("imgBtnDoublePage_Click：" + ee.ToString());
            }
        }

        /// <summary>
        /// 全屏显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void imgBtnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            ShowTextBookOperatorWinFullScreen();
        }

        /// <summary>
        /// 课本显示窗体细细
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTextBookOperatorWinFullScreen()
        {
            // Toggles full-screen. The branch reads mIsFullScreen before the flag is flipped at
            // the end. Leaving restores the title, a 60-unit bar and a visible toolbar. Entering
            // maximizes the window, hides the title, sets the bar to 0 and hides the toolbar.
            try
            {
                // Auto-zoom is applied in both directions, before the layout changes.
                ucTBReader.ucReader.ZoomAuto();
                if (mIsFullScreen)
                {
                    ucTeacherTitle.Visibility = Visibility.Visible;
                    this.ucTBReader.SetRowBarHeight(60);

                    TextBookOperatorWin.SingleInstance().TextBookOperatorWinVM.FullScreenImageText = "窗口阅读";

                    TextBookOperatorWin.SingleInstance().Visibility = Visibility.Visible;
                    TextBookOperatorWin.SingleInstance().Opacity = 1;

                    //取消 onclick事件  鼠标在工具栏停留事件
                    ucTBReader.ucReader.OnClick -= MSDK_OnClick_ShowToolBar;
                    TextBookOperatorWin.SingleInstance().MouseEnter -= SingleInstance_MouseEnter;

                    //埋点
                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = ActionEnum.TextBookQuitFullScreenMod.ToString(),
                        Passive = this.TextbookID,
                        FromPos = ControlEvents.Q_WINTOOLBAR_EXITWHOLESCREENMOD//组件事件-内嵌页工具条退出整屏模式按钮
                    });
                }
                else
                {
                    // Only the entering branch changes WindowState; leaving does not restore it.
                    this.WindowState = System.Windows.WindowState.Maximized;

                    ucTeacherTitle.Visibility = Visibility.Collapsed;
                    this.ucTBReader.SetRowBarHeight(0);

                    TextBookOperatorWin.SingleInstance().TextBookOperatorWinVM.FullScreenImageText = "整屏模式";
                    TextBookOperatorWin.SingleInstance().Visibility = Visibility.Collapsed;

                    // 设置鼠标靠近时显示工具栏功能
                    ucTBReader.ucReader.OnClick += MSDK_OnClick_ShowToolBar;
                    TextBookOperatorWin.SingleInstance().MouseEnter += SingleInstance_MouseEnter;

                    //埋点
                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = ActionEnum.TextBookEnterFullScreenMod.ToString(),
                        Passive = this.TextbookID,
                        FromPos = ControlEvents.Q_WINTOOLBAR_FULLSCREENMOD//组件事件-内嵌页工具条整屏模式按钮
                    });
                }
                // Flipped only after a branch completes. If a branch throws, the flag keeps its
                // old value and the next call takes the same branch again.
                mIsFullScreen = !mIsFullScreen;

                // The thumbnail window is opened once the layout has changed, queued from another
                // thread to the UI thread (a window can only be made there).
                ThreadEx.Run(new ThreadStart(() =>
                    {
                        // 设置缩略图位置
                        Dispatcher.BeginInvoke(new Action(OpenBookThumbWin));
                    }));
            }
            catch (Exception ee)
            {
                LogHelper.Instance.Error("ShowTextBookOperatorWinFullScreen" + ee.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SingleInstance_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ShowTextBookOperatorWin();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSDK_OnClick_ShowToolBar(object sender, _DFoxitPDFSDKEvents_OnClickEvent e)
        {
            //显示工具
            ShowTextBookOperatorWin();
        }

        /// <summary>
        /// Always shows the toolbar fully opaque. In full-screen mode it also starts a timer that
        /// hides the toolbar again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowTextBookOperatorWin()
        {
            double dOpacity = 1;
            TextBookOperatorWin.SingleInstance().Visibility = Visibility.Visible;
            TextBookOperatorWin.SingleInstance().Opacity = dOpacity;

            // Outside full-screen the toolbar stays visible and no hide timer runs.
            if (!mIsFullScreen) return;
            if (mFullScreenThread != null)
            {
                // A still-running earlier timer is aborted, so repeated clicks or mouse entries
                // restart the 3-second countdown instead of stacking fades.
                if (mFullScreenThread.IsAlive)
                {
                    mFullScreenThread.Abort();
                }
            }

            mFullScreenThread = ThreadEx.Run(new ThreadStart(() =>
            {
                // The toolbar stays fully visible for 3 seconds before the fade is queued on the
                // UI thread.
                Thread.Sleep(3000);

                try
                {
                    Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            // Fades Opacity from 1 to 0.1 over one second and holds the end value.
                            DoubleAnimation animation1 = new DoubleAnimation();
                            animation1.From = 1;
                            animation1.To = 0.1;
                            animation1.FillBehavior = FillBehavior.HoldEnd;
                            // When the fade ends, the toolbar is collapsed and its Opacity set
                            // back to 1, ready for the next show.
                            animation1.Completed += delegate(object sender2, EventArgs e2)
                            {
                                TextBookOperatorWin.SingleInstance().Visibility = Visibility.Collapsed;
                                TextBookOperatorWin.SingleInstance().Opacity = 1;
                            };
                            animation1.Duration = new Duration(TimeSpan.FromSeconds(1));

                            TextBookOperatorWin.SingleInstance().BeginAnimation(OpacityProperty, animation1);
                        }));
                }
                catch (Exception ex)
                {
                    // 收不到销毁的通知，忽略错误
                                                LogHelper.Instance.Error("上传文件失败" + ex.ToString());
                }
            }));
        }

        /// <summary>
        /// 获取特殊按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_SDKPreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            // Escape leaves full-screen only when full-screen is on; otherwise the toggle would
            // enter it.
            if (e.KeyCode == System.Windows.Forms.Keys.Escape && this.mIsFullScreen)
            {
                ShowTextBookOperatorWinFullScreen();
            }
            // For every key, the thumbnail's current page is re-read at Send priority, the highest
            // dispatcher priority.
            Dispatcher.BeginInvoke(DispatcherPriority.Send, new Action(() =>
            {
                // A default System.Drawing.Point is (0,0), so this asks which page is at the
                // reader's origin. A result of 0 means no page there, and the thumbnail is left
                // unchanged.
                var pPointShowPage = this.ucTBReader.ucReader.GetPageNumberByPoint(new System.Drawing.Point());
                if (pPointShowPage != 0)
                {
                    //缩略图更新
                    ThumbnailImage.Instance().CurrPageNum = pPointShowPage;
                }
            }));
        }

        /// <summary>
        /// 目录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void imgBtnBookMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                /// Fix bug #10650 啥课本-富媒体资源模块在全屏模式下漏掉左侧目录页面数据
                TabletHelper.EnableWPFTabletSupport();
                // WPF tablet support is enabled just before the chapter popup toggles, and
                // PopChapter_Closed disables it again, so the two calls bracket the popup's open
                // time.
                TextBookOperatorWin.SingleInstance().popChapter.IsOpen = !TextBookOperatorWin.SingleInstance().popChapter.IsOpen;


                //埋点
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = ActionEnum.ShowTextBookIndex.ToString(),
                    Passive = this.TextbookID,
                    FromPos = ControlEvents.Q_WINTOOLBAR_CATALOG
                });
            }
            catch (Exception ee)
            {
                LogHelper.Instance.Error("imgBtnBookMenu_Click:" + ee.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PopChapter_Closed(object sender, EventArgs e)
        {
            try
            {
                // Pairs with the enable call in imgBtnBookMenu_Click.
                TabletHelper.DisableWPFTabletSupport();
            }
            catch (Exception ee)
            {
                LogHelper.Instance.Error("PopChapter_Closed:" + ee.ToString());
            }
        }

        /// <summary>
        /// 加载创建的资源
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReloadUserRes()
        {
            try
            {
                // The annotation handlers are detached first so the deletions and additions below
                // do not raise UcTBReader_OnAnnotModified, OnAnnotCreated or OnAnnotDeleted.
                ucTBReader.ucReader.OnAnnotModified -= UcTBReader_OnAnnotModified;
                ucTBReader.ucReader.OnAnnotCreated -= UcTBReader_OnAnnotCreated;
                ucTBReader.ucReader.OnAnnotDeleted -= UcTBReader_OnAnnotDeleted;

                //清空
                int pageCount = ucTBReader.ucReader.GetPDFPageCount();

                List<string> lstType = new List<string>() { "app" };

                //资源份数过多时会卡死，PDF不支持分段式加载，所以先这样处理，只去掉所有资源高交互模块
                var lstUserResType = new List<int>() { 5, 6 };
                // Deletes "app" annotations on every page index from 0 to pageCount - 1 in
                // parallel, passing lstUserResType as the user-resource type list.
                Parallel.For(0, pageCount, (pageIndex, state) =>
                {
                    ucTBReader.ucReader.DelAllAnnotsByPage(pageIndex, lstType, lstUserResType);// lstUserResType 不包含 5、6
                });

                //添加创建资源
                string userID = CommonParamter.Instance.CurrentUserId; ;
                // These early returns come after the deletion, so a missing textbook, user or page
                // map leaves the pages without app annotations. The finally block still reattaches
                // the handlers.
                if (string.IsNullOrEmpty(this.TextbookID) || string.IsNullOrEmpty(userID) || DicPageNumByIndex == null) return;
                UserResourceDataAccess access = new UserResourceDataAccess();
                UserResourceModelList lstUserReses = access.GetAllUserResourcesByTbIdAndUserID(this.TextbookID, userID);
                // Nothing is drawn and nothing is tracked when the current user has no resources
                // for this book.
                if (lstUserReses == null || lstUserReses.Count == 0) return;

                Dictionary<int, List<UserResourceModel>> dicUserRes = new Dictionary<int, List<UserResourceModel>>();
                foreach (UserResourceModel userRes in lstUserReses)
                {
                    // Resources without a stored position are skipped. PageNum is translated to
                    // the reader's page index through DicPageNumByIndex, and numbers with no entry
                    // are dropped.
                    if (string.IsNullOrEmpty(userRes.OriTreePos)) continue;
                    int pageNum = userRes.PageNum;
                    if (!DicPageNumByIndex.ContainsKey(pageNum)) continue;

                    int bookIndex = DicPageNumByIndex[pageNum];

                    // Groups resources by page index. For example, two resources on page numbers
                    // mapped to index 4 and one mapped to index 7 give {4: [a, b], 7: [c]}.
                    if (!dicUserRes.ContainsKey(bookIndex))
                    {
                        List<UserResourceModel> temp = new List<UserResourceModel>();
                        temp.Add(userRes);
                        dicUserRes.Add(bookIndex, temp);
                    }
                    else
                    {
                        dicUserRes[bookIndex].Add(userRes);
                    }
                }

                // Every resource may have been filtered out above, so an empty group map ends here
                // without refreshing or tracking.
                if (dicUserRes.Count == 0) return;

                //按页生成创建的资源
                Parallel.ForEach(dicUserRes, (pageKvp) =>
                {
                    // One call per page with that page's whole list; the pages are processed in
                    // parallel.
                    AddUserResAnnot(pageKvp.Value, false, pageKvp.Key);
                });

                // One refresh after all pages are added, rather than one per resource.
                ucTBReader.ucReader.Refresh();

                //埋点
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = ActionEnum.UserResourceLoading.ToString(),
                    Passive = string.Join(",", lstUserReses.Select(ii => ii.ID)),
                    FromPos = ControlEvents.Q_WINTOOLBAR_LOADUSERRESOURCE
                });
            }
            catch (Exception ee)
            {
                LogHelper.Instance.Error("ReloadUserRes:" + ee.ToString());
            }
            finally
            {
                // Removing before adding means this method never adds a second subscription when
                // the handlers are already attached, whether the try block completed, returned
                // early or threw.
                ucTBReader.ucReader.OnAnnotModified -= UcTBReader_OnAnnotModified;
                ucTBReader.ucReader.OnAnnotCreated -= UcTBReader_OnAnnotCreated;
                ucTBReader.ucReader.OnAnnotDeleted -= UcTBReader_OnAnnotDeleted;

                ucTBReader.ucReader.OnAnnotModified += UcTBReader_OnAnnotModified;
                ucTBReader.ucReader.OnAnnotCreated += UcTBReader_OnAnnotCreated;
                ucTBReader.ucReader.OnAnnotDeleted += UcTBReader_OnAnnotDeleted;
            }
        }
    }
}
