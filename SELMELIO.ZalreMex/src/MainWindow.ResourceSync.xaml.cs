/*
 * Syncs one user resource or annotation between the online centre and the open textbook, finishes
 * downloaded resources, handles reader events, closes a book, and hit-tests annotations for
 * tooltips and dragging. A context-menu click starts mSyncUserResWorker. Its DoWork calls
 * SyncSingleUserRes, which either uploads entries through SyncUploadUserReses or starts
 * UserResourceDownload. UserResourceDownload registers UserResourceDownloadFinished as the
 * per-file callback, and that callback saves the record and calls SetUserResLocalInfo to change
 * the matching annotation's poster. Most methods share TextbookID, DicPageNumByIndex /
 * DicIndexByPageNum, CommonParamter.Instance flags and the mAnnotDrag* fields. CloseBook depends
 * on order: it exports annotations and saves history before it closes the PDF and clears
 * TextbookID.
 */
using SELMELIO.ZalreMex.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Interop;
using IxlaNia;
using SELMELIO.Attributes;
using SELMELIO.Controls;
using SELMELIO.Logs;
using SELMELIO.Utilities;

using SELMELIO.DataAnalytics;
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;

using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.DataAccess;
using SELMELIO.ZalreMex.Enums;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.View;
using SELMELIO.ZalreMex.View.UserControls;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.Reader.Wrapper;
using SELMELIO.Windows;
using SELMELIO.Reader.Model;
using SELMELIO.Data;
using System.Windows.Resources;
using Newtonsoft.Json.Linq;
using Xilium.CefGlue;
using SELMELIO.Cef;
using SELMELIO.Reader.View.UserControls;
using System.Xml.Linq;
using System.Management;
using System.Net.Http;
using SELMELIO.Networks;
using SELMELIO.ZaldeNix;
namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 我的中心与本地资源同步
        /// <summary>
        /// 资源批注下载
        /// </summary>
        /// <param name="userResMdl">用户资源</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserResourceDownload(UserResourceModel userResMdl)
        {
            // GetUserResInfo returns a tuple. Item1 is a success flag; when it is false nothing is
            // queued. Item2, Item3 and Item4 become the source, the local target folder and the
            // device type passed to DownLoadFile2Path.
            var tupleRes = UserResourcesManager.Instance.GetUserResInfo(userResMdl, CommonParamter.Instance.LoginUserId);
            if (!tupleRes.Item1)
            {
                return;
            }
            var ccUrl = tupleRes.Item2;
            var strSrcPath = tupleRes.Item3;
            DeviceFlags curType = tupleRes.Item4;
            // Builds the target path as the target folder plus the file name of the converted
            // FilePath. If a download for that path is already running, the method returns, so the
            // same resource is not queued twice.
            if (CommonHandle.CheckIsDownloading(Path.Combine(strSrcPath, Path.GetFileName(PathHelper.GetConvertPath(userResMdl.FilePath)))))
                return;
            // The callbacks are set on the shared transfer list before the download starts, so
            // each finished file reaches UserResourceDownloadFinished. Setting
            // AllIsFinishedCallBack to null removes any whole-list handler assigned earlier.
            UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.SingleIsFinishedCallBack = UserResourceDownloadFinished;
            UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.AllIsFinishedCallBack = null;
            UserResourcesManager.Instance.CenterDownloadUserRes.DownLoadFile2Path(ccUrl, strSrcPath, userResMdl, true, curType);
            Dispatcher.BeginInvoke(new Action(()=>
            {
                
            }));
        }


        /// <summary>
        /// 单个资源下载完毕
        /// </summary>
        /// <param name="tranfilemodel"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UserResourceDownloadFinished(TransferFileModel tranfilemodel)
        {

            try
            {


                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                 {


                 }));
                // A missing transfer model or a missing UserRm ends the method quietly: nothing is
                // saved and no event is tracked.
                if (tranfilemodel == null || tranfilemodel.UserRm == null)
                {
                    return;
                }
                // Hashes the downloaded file at its converted FullPath and stores the MD5 on the
                // record. It also stores the textbook name looked up from Tbid, before either save
                // branch runs.
                var strMediaPath = PathHelper.GetConvertPath(tranfilemodel.UserRm.FullPath);
                Md5Helper md5Helper = new Md5Helper();
                tranfilemodel.UserRm.FileMd5 = md5Helper.GetFileMd5Value(strMediaPath);
                tranfilemodel.UserRm.TbName = TextBookInfoDataHelper.GetTextBookName(tranfilemodel.UserRm.Tbid);

                // When IsSeeMyBook is false, the resource is saved as a new record. Its ID is
                // OriTreeCode followed by the current time converted to an integer. It gets
                // PosType 1, an empty position and page 0, and the current user as creator and
                // modifier. Both timestamps share one formatted string, so they match exactly.
                if (CommonParamter.Instance.IsSeeMyBook == false)
                {
                    string dateTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);
                    tranfilemodel.UserRm.ID = tranfilemodel.UserRm.OriTreeCode + ApplicationConsts.ConvertDateTimeToInt(DateTime.Now);
                    tranfilemodel.UserRm.PosType = 1;
                    tranfilemodel.UserRm.OriTreePos = string.Empty;
                    tranfilemodel.UserRm.PageNum = 0;
                    tranfilemodel.UserRm.Creator = CommonParamter.Instance.LoginUserId;
                    tranfilemodel.UserRm.CreatorName = CommonParamter.Instance.UserShowName;
                    tranfilemodel.UserRm.CreateTime = dateTime;
                    tranfilemodel.UserRm.Modifier = CommonParamter.Instance.LoginUserId;
                    tranfilemodel.UserRm.ModifierName = CommonParamter.Instance.UserShowName;
                    tranfilemodel.UserRm.ModifyTime = dateTime;

                    mUserResDAOper.SaveUserRes(tranfilemodel.UserRm);
                }
                else
                {
                    // OriTreePos is a comma list whose second field is read as the page number.
                    // For example, "a,12,b" sets PageNum to 12. A null position, a single field or
                    // a non-numeric field leaves PageNum as it was.
                    int nPagenum;
                    string[] strPositions = tranfilemodel.UserRm.OriTreePos?.Split(new char[] { ',' });
                    if (strPositions != null && strPositions.Length >= 2
                        && int.TryParse(strPositions[1], out nPagenum))
                    {
                        tranfilemodel.UserRm.PageNum = nPagenum;
                    }
                    // PosType 3 marks this branch. After saving, SetUserResLocalInfo runs with
                    // isSetLocalIco true so the annotation on the page shows the local icon.
                    tranfilemodel.UserRm.PosType = 3;
                    mUserResDAOper.SaveUserRes(tranfilemodel.UserRm);
                    SetUserResLocalInfo(tranfilemodel.UserRm, true);
                }
                // Tracks the finished download with the resource ID and the currently open
                // TextbookID. The JSON-like Params string is built with doubled braces.
                DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
                {
                    ActionId = "1320041", //属性ID
                    Passive = tranfilemodel.UserRm.ID,//RecourseId 资源ID
                    FromPos = "UserResourceDownloadFinished",//来源位置
                    Params = string.Format(@"{{TextBookID:{0}}}", TextbookID)
                });
            }
            catch (Exception err)
            {
                // Every failure in hashing, saving or tracking is only logged, and the caller of
                // the callback gets no signal.
                LogHelper.Instance.Error("MainWindow.DownloadUserRes Occur Error, " + err.ToString());
            }
        }

        /// <summary>
        /// 同步我的中心与本地资源 菜单响应函数
        /// 改为后台处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void miAnnotSync_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The context-menu tag is taken as the user resource ID and later reaches DoWork
                // as e.Argument. An empty tag means no resource was targeted.
                string tag = ucTBReader.GetContexMenueTag();
                if (string.IsNullOrEmpty(tag))
                {
                    return;
                }
                // Both the window's online flag and the internet state must be true. Otherwise the
                // user is told that local mode cannot sync, and no work starts.
                if (!IsOnline || !CommonParamter.Instance.GetInternetState)
                {
                    CustomMessageBox.Info("您当前为本地模式，无法同步资源与批注！", "乐读", "", null);
                    return;
                }
                // A BackgroundWorker throws InvalidOperationException if RunWorkerAsync is called
                // while it is busy, so a warning toast is shown instead.
                if (mSyncUserResWorker.IsBusy)
                {
                    MessageBus.Default.Send(new ToastInfo { Content = "另一个同步请求正在执行，请勿重复操作", IconType = ToastMessageIconType.Warning });
                    return;
                }
                mSyncUserResWorker.RunWorkerAsync(tag);
            }
            catch (Exception err)
            {
                // This only catches failures while starting the worker. Exceptions inside DoWork
                // arrive in MSyncUserResWorker_RunWorkerCompleted as e.Error.
                LogHelper.Instance.Error("MainWindow.miAnnotSync_Click Occur Error: " + err.ToString());
                CustomMessageBox.Info("与我的中心同步资源失败", "乐读", "", null);
            }
        }

        /// <summary>
        /// 数据同步工作进程
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSyncUserResWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. A non-string or empty argument ends the work with no
            // message.
            string strUserResID = e.Argument as string;
            if (string.IsNullOrEmpty(strUserResID))
            {
                return;
            }
            SyncSingleUserRes(strUserResID);
        }

        /// <summary>
        /// 我的中心和本地资源/批注内容 同步
        /// </summary>
        /// <param name="strUserResID">用户资源ID</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SyncSingleUserRes(string strUserResID)
        {
            //买书私库在线同步
            TransferListDataAccess transDao = new TransferListDataAccess();
            // GetUserResList returns two lists for the login user, the open textbook and this ID.
            // Item1 entries are all passed to SyncUploadUserReses, but only the first Item2 entry
            // is downloaded.
            var sysResult = transDao.GetUserResList(CommonParamter.Instance.LoginUserId, TextbookID, strUserResID);
            if (sysResult.Item1.Count + sysResult.Item2.Count > 0)
            {
                // ShowSyncUserRes is queued to the UI thread with BeginInvoke because this code
                // runs on the worker thread. The sync continues without waiting for it.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    ShowSyncUserRes();
                }));
                // The tracked ID ends up as the first Item2 ID when both lists are non-empty, and
                // otherwise as the first Item1 ID.
                string id = string.Empty;
                if (sysResult.Item1.Count > 0)
                {
                    SyncUploadUserReses(sysResult.Item1);
                    id = sysResult.Item1[0].ID;
                }
                if (sysResult.Item2.Count > 0)
                {
                    UserResourceDownload(sysResult.Item2[0]);
                    id = sysResult.Item2[0].ID;
                }
                DataAnalytics.Bootstrap.TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity()
                {
                    ActionId = "1010264",//页面点击
                    Passive = id,//RecourseId 资源ID
                    FromPos = "SyncSingleUserRes",//来源位置
                    Params = string.Format(@"{{TextBookID:{0}}}", TextbookID)
                });
            }
            else
            {
                // Invoke is synchronous, so the worker thread waits until ShowNotSyncUserRes has
                // run on the UI thread.
                base.Dispatcher.Invoke(new Action(() =>
                {
                    this.ShowNotSyncUserRes();
                }));

            }
        }

        /// <summary>
        /// 同步我的中心与本地资源 响应函数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MSyncUserResWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Exceptions thrown in DoWork surface here. They are logged and the user sees a
            // failure box; a successful run needs no further handling.
            if (e.Error != null)
            {
                LogHelper.Instance.Error("MainWindow.MSyncUserResWorker_RunWorkerCompleted Occur Error: " + e.Error.ToString());
                CustomMessageBox.Info("与我的中心同步资源失败", "乐读", "", null);
                return;
            }
        }
        /// <summary>
        /// 设置用户资源/批注相关信息
        /// 与UserResLiveBaseViewModel.SetUserResLocalInfo相似
        /// </summary>
        /// <param name="userResModel">用户资源</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUserResLocalInfo(UserResourceModel userResModel, bool isSetLocalIco = true)
        {
            try
            {
                // Only resources of the textbook that is currently open are handled. They must
                // have a position and a file format; anything else returns without change.
                if (userResModel == null
                    || string.IsNullOrEmpty(userResModel.OriTreePos)
                    || string.IsNullOrEmpty(TextbookID) || userResModel.Tbid != TextbookID
                    || string.IsNullOrEmpty(userResModel.FileFormat))
                {
                    return;
                }
                // Resources whose PvtbizType is "0" get no poster change.
                if (userResModel.PvtbizType == "0")
                {
                    return;
                }

                //设置批注的媒体图片
                string[] strRectLeftTop = userResModel.OriTreePos.Split(new char[] { ',' });
                // OriTreePos needs at least four comma-separated fields. Field 1 is read as a page
                // index and must be a key of DicPageNumByIndex.
                if (strRectLeftTop == null || strRectLeftTop.Length < 4)
                {
                    return;
                }

                int nIdx;
                if (!int.TryParse(strRectLeftTop[1], out nIdx) || !DicPageNumByIndex.ContainsKey(nIdx))
                {
                    return;
                }
                // The index is mapped to a page number. For example, "a,5,b,c" with
                // DicPageNumByIndex[5] = 7 gives page 7.
                int nPageNum = DicPageNumByIndex[nIdx];

                // 将批注的图片设置为看过的图片 EO_0100(资源缩略图),EO_0113(媒体封面图片)
                base.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Showing the page is only queued on the UI thread. The annotations below are
                    // read right away, without waiting for the view to change.
                    ucTBReader.ucReader.ShowPageView(nPageNum);
                }));

                PDFPageAnnots pdfAnnots = ucTBReader.ucReader.GetPageAnnots(nPageNum);
                if (pdfAnnots == null)
                {
                    return;
                }
                // Each annotation's contents are parsed as JSON. Unparsable contents are skipped,
                // and so are annotations whose Id differs from the resource ID.
                for (int i = 0; i < pdfAnnots.GetAnnotsCount(); i++)
                {
                    var annot = pdfAnnots.GetAnnot(i);
                    AnnotContentModel annotModel = null;
                    try
                    {
                        annotModel = mJsonOper.JsonsDeserialize<AnnotContentModel>(annot?.GetContents());
                    }
                    catch
                    {
                        continue;
                    }
                    if(annot == null || annotModel == null || annotModel.Id != userResModel.ID)
                    {
                        continue;
                    }
                    // The poster image is chosen from the file format and isSetLocalIco. A page
                    // refresh is queued, and the loop stops at the first matching annotation.
                    string mediaPoster = LantevanLocalPath.GetImagePath(userResModel.FileFormat, false, isSetLocalIco);
                    annot.SetMediaPoster(mediaPoster);
                    base.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        ucTBReader.ucReader.RefreshPage(nPageNum);
                    }));

                    break;
                }
            }
            catch (Exception err)
            {
                // Any error while reading the page or its annotations is logged and swallowed.
                LogHelper.Instance.Error("MainWindow.SetUserResLocalInfo Occur Error:" + err.ToString());
            }
        }
        #endregion

        #region FoxitReader响应事件

        #region 点击批注设置批注资源不下载或批注资源已下载

        /// <summary>
        /// 批注切换至拖动动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_OnAnnotLButtonDbClick(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnAnnotLButtonDbClickEvent e)
        {
            try
            {
                // A null annotation leaves the event untouched. For any other annotation, bDefault
                // is set to false.
                if (e.annot == null)
                {
                    return;
                }
                e.bDefault = false;
            }
            catch (Exception err)
            {
                LogHelper.Instance.Error("UcTBReader_OnAnnotLButtonDbClick Occur Error, " + err.ToString());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcReader_OnTextHyperLink(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnTextHyperLinkEvent e)
        {
            // Every text-hyperlink event from the reader is cancelled.
            e.cancel = true;
        }

        #endregion

        #region OnPageChangingSuccess

        /// <summary>
        /// 上一页/下一页切换成功
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_OnPageChange(object sender, EventArgs e)
        {
            // When the flag has been set to false, one page change skips closing the resource
            // window. The flag is then set back to true, so only that single change is skipped.
            // The note popup is closed either way.
            if (bChangePageCloseResWinFlg)
            {
                CloseResWindow();
            }
            bChangePageCloseResWinFlg = true;
            if (notePopup.IsOpen)
            {
                notePopup.IsOpen = false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InternalOnPageIndexChanged()
        {
            // Resets per-page UI: the resource window, the note popup and the tooltip. It then
            // refreshes thumbnails, the not-downloaded popup state and the hot-zone switch for the
            // new page.
            CloseResWindow();
            if (notePopup.IsOpen)
            {
                notePopup.IsOpen = false;
            }
            HideAnnotTooltip();
            UpdateBookThumbWinAsync();
            SetResNotDownloadPopStatus();
            SetCurPageHotZoneSwitch();
            // 对期刊和其他修改过的，外部界面需要刷新右侧播放器栏，可能因为点击教材目录 而页码没有变动造成的右侧栏不刷新的问题
            OnPageIndexChanged?.Invoke(this, null);

        }

        #endregion

        #region OnErrorOccured
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcTBReader_OnErrorOccured(object sender, AxIxlaNia._DFoxitPDFSDKEvents_OnErrorOccurredEvent e)
        {
            // e may be null, in which case the logged message has an empty error text.
            LogHelper.Instance.Error(string.Format("Foxit Reader Error, ErrorMsg: {0}", e?.errorMsg));
        }

        #endregion

        /// <summary>
        /// 是否打开教材
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool BookIsOpen()
        {
            // A book counts as open exactly when TextbookID is non-empty, so CloseBook's clearing
            // of TextbookID is what marks it closed.
            if (!string.IsNullOrEmpty(TextbookID))
            {
                return true;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcReader_OnDocumentClose(object sender, string e)
        {
            // A reader document-close event only closes the thumbnail window; the book state is
            // not reset here.
            CloseBookThumbWin();
        }

        /// <summary>
        /// 关闭课本，还原初始状态
        /// </summary>
        /// <param name="bCloseInnerWin">是否关闭课本阅读窗口</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CloseBook(bool bCloseInnerWin = true)
        {

            try
            {

                // The close is tracked first, while TextbookID still names the book, and
                // bCloseInnerWin is recorded in the params.
                DataAnalytics.Tracker.ITracker tracker = DataAnalytics.Bootstrap.TrackerManager.Tracker;

                EventActivity eventActivity = new EventActivity();
                eventActivity.ActionId = "1020208";
                eventActivity.Passive = TextbookID;
                eventActivity.FromPos = @"CloseBook";
                eventActivity.Params = string.Format(@"{{'bCloseInnerWin':'{0}'}}", bCloseInnerWin);
                tracker.OnEvent(eventActivity);

                HideResNotDownloadPop();
                CloseResWindow();

                // ExportAnnotInfo and SaveUserOperationHistory read TextbookID and the reader's
                // current page, so they must run before ClosePdfFile and before TextbookID is
                // cleared.
                ExportAnnotInfo(CommonParamter.Instance.LoginUserId);
                SaveUserOperationHistory();

                if (bCloseInnerWin)
                {
                    CloseInnerReaderWindow();
                }
                // CurrentUserId goes back to the login user and the subscribed user ID is cleared,
                // so the next book opens as the user's own.
                CommonParamter.Instance.CurrentUserId = CommonParamter.Instance.LoginUserId;
                mSubscribeUserID = "";
                ucTBReader.ucReader.SetHandTool();
                ucTBReader.ucReader.ClosePdfFile();
                // Deletes the file named after TextbookID inside that textbook's annots data
                // folder. It is skipped when no book ID is set.
                if (string.IsNullOrEmpty(TextbookID) == false)
                {
                    string strPath = UtilityHelper.GetDataFolderPath(UtilityHelper.AnnotsFolderName, TextbookID);
                    UtilityHelper.DelFile(Path.Combine(strPath, TextbookID));
                }


                // Leaves full screen by calling the toggle handler itself with null arguments.
                if (mIsFullScreen)
                {
                    imgBtnFullScreen_Click(null, null);
                }

                TextbookID = string.Empty;
                TextbookName = string.Empty;
                mMainVM.ReaderVisible = System.Windows.Visibility.Collapsed;
                ucTeacherTitle.btnMyCentral.Visibility = System.Windows.Visibility.Collapsed;

                centerGrid.Visibility = Visibility.Visible;
                ucTeacherTitle.btnMessage.Visibility = Visibility.Visible;

                // Puts the shared state back to its defaults: IsSeeMyBook true, the hot-zone
                // button text white, HotZoneSwitch off. It also selects arc "1", hides the arc
                // grid and closes the operator window.
                CommonParamter.Instance.IsSeeMyBook = true;
                var myColor = System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
                TextBookOperatorWin.SingleInstance()
                                    .ucTextBookToolBar.imgBtnHotSwitch.Foreground = new SolidColorBrush(myColor);
                CommonParamter.Instance.HotZoneSwitch = false;
                TextBookOperatorWin.SingleInstance().TextBookOperatorUC.SelectArc("1");
                TextBookOperatorWin.SingleInstance().TextBookOperatorUC.gridArc.Visibility 
                    = System.Windows.Visibility.Collapsed;
                TextBookOperatorWin.SingleInstance().CloseTextBookOperator();
            }
            catch (Exception err)
            {
                // A failure at any step is logged and the later reset steps are skipped.
                LogHelper.Instance.Error("MainWindow.CloseBook Occur Error: " + err.ToString());
            }
        }

        /// <summary>
        /// 导出注释
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExportAnnotInfo(string strUserID)
        {
            // 用户具有操作批注的权限 才会有 Annots文件导出
            if (DicIndexByPageNum == null || !CommonParamter.Instance.IsSeeMyBook || !FdfEditFlg)
            {
                return;
            }
            // This runs only when the page map exists, IsSeeMyBook is set and FdfEditFlg marks
            // unsaved edits. The file is named after the textbook, so "T1" becomes "T1.fdf".
            string strFileName = TextbookID;
            if (string.IsNullOrEmpty(strFileName))
            {
                return;
            }
            // 添加相应的.fdf扩展名
            strFileName += ".fdf";
            // The folder is per user and textbook and is created when missing. Any old FDF file is
            // deleted before exporting.
            string strUsrTbAnnotFolder = UtilityHelper.GetAnnotFolderPath(strUserID, TextbookID);
            if (!Directory.Exists(strUsrTbAnnotFolder))
            {
                Directory.CreateDirectory(strUsrTbAnnotFolder);
            }

            string strFdfPath = Path.Combine(strUsrTbAnnotFolder, strFileName);
            UtilityHelper.DelFile(strFdfPath);
            try
            {
                ucTBReader.ucReader.ExportAnnotsToFDFFile(strFdfPath);
                // FdfEditFlg is cleared only after a successful export, so a failed export is
                // tried again at the next close.
                FdfEditFlg = false;
            }
            catch (Exception err)
            {
                LogHelper.Instance.Error("MainWindow.ExportAnnotInfo Occur Error: " + err.ToString());
            }
        }

        /// <summary>
        /// 保存用户操作历史
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveUserOperationHistory()
        {
            // Without a page map nothing is saved. A non-positive current page is logged as an
            // error and also skips the save.
            if (DicIndexByPageNum == null)
            {
                return;
            }
            int nCurPageNum = GetCurPageNum();
            if (nCurPageNum <= 0)
            {
                LogHelper.Instance.Error("MainWindow.SaveUserOperationHistory Current PageNum is null!");
                return;
            }
            OpenBookHistoryDataAccess openBookOper = new OpenBookHistoryDataAccess();
            OpenBookHistoryModel obhMdl = new OpenBookHistoryModel();
            obhMdl.TbID = TextbookID;
            obhMdl.PageNum = nCurPageNum;
            // The stored layout records whether the reader is in double-sheet mode.
            obhMdl.SheetLayout = ucTBReader.ucReader.IsDoubleSheet()
                ? ApplicationConsts.FIELD_DATA_TBTYPE_YES
                : ApplicationConsts.FIELD_DATA_TBTYPE_NO;
            // The history is stored under CurrentUserId, not LoginUserId. CloseBook calls this
            // before resetting CurrentUserId.
            obhMdl.UsreID = CommonParamter.Instance.CurrentUserId;
            obhMdl.ResSwitch = CommonParamter.Instance.ResSwitch;
            obhMdl.LastTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);
            // 点读版文件名 = 数字型 ;抄读版文件名 = 数字+01
            obhMdl.FileName = nCurPageNum < 1000 ? ApplicationConsts.FIELD_DATA_TBTYPE_YES + nCurPageNum.ToString().PadLeft(3, '0') : nCurPageNum.ToString();
            openBookOper.SaveOpenBookHistory(obhMdl);

        }

        #endregion

        #region 批注编辑
        /// <summary>
        /// tooltip Popup
        /// </summary>
        /// <param name="tooltip"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowAnnotTooltip(string tooltip)
        {
            // The text is set only when the popup is closed. While it stays open, hovering another
            // annotation does not change the title shown.
            if (!annotTooltipPop.IsOpen)
            {
                annotTooltipText.Text = tooltip;
                annotTooltipPop.IsOpen = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HideAnnotTooltip()
        {
            if (annotTooltipPop.IsOpen)
            {
                annotTooltipPop.IsOpen = false;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcReader_OnReaderMouseMove(object sender, FoxitMouseEventArgs e)
        {
            // Tooltips appear only when the resource switch is on. Points outside the single-page
            // width and height are ignored.
            if (!CommonParamter.Instance.ResSwitch)
            {
                return;
            }
            if (e.PagePos.X < 0 || e.PagePos.Y < 0 ||
                e.PagePos.Y > ucTBReader.ucReader.SinglePageHeight ||
                e.PagePos.X > ucTBReader.ucReader.SinglePageWidth)
            {
                return;
            }
            // A hit on an annotation shows its title; a miss hides any open tooltip.
            AnnotTooltipModel tooltipModel = ucTBReader.GetAnnotTooltipByPos(e.PageIndex, e.PagePos);
            if (tooltipModel == null)
            {
                HideAnnotTooltip();
            }
            else
            {
                ShowAnnotTooltip(tooltipModel.Title);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcReader_OnReaderMouseDown(object sender, FoxitMouseEventArgs e)
        {
            // Any mouse press on the reader hides the tooltip.
            HideAnnotTooltip();
        }

        /// <summary>
        /// 批注拖动到图标区域执行播放处理，只有在批注编辑的时候执行，全局的事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UcReader_OnReaderTouchDown(object sender, FoxitTouchEventArgs e)
        {
            try
            {
                // 需要在OnTouch中处理批注拖动，虽然批注是在FoxitReaderControl中动态设置的
                ucTBReader.ucReader.OnAnnotLButtonDown -= UcTBReader_OnAnnotLButtonDown;
                // The OnAnnotLButtonDown unsubscription above runs on every touch, even when this
                // check ends the handler early.
                if (!CommonParamter.Instance.IsSeeMyBook)
                {
                    return;
                }
                // A negative page index or a point outside the page rectangle is ignored. An empty
                // rectangle counts as no page.
                if (e.PageIndex < 0)
                {
                    return;
                }
                // 修正鼠标左键点击错误，应该判断鼠标落到了书本所在位置
                var rect = ucTBReader.ucReader.GetPageRectangle(e.PageIndex);
                if (rect == RectangleF.Empty
                   || e.PagePos.X < rect.X || e.PagePos.X > rect.X + rect.Width
                   || e.PagePos.Y < rect.Y || e.PagePos.Y > rect.Y + rect.Height)
                {
                    return;
                }
                PDFPageAnnots pdfAnnots = ucTBReader.ucReader.GetPageAnnots(e.PageIndex);
                if (pdfAnnots == null)
                {
                    return;
                }
                // 编辑模式允许鼠标移动媒体批注 播放有自己的处理
                for (int i = 0; i < pdfAnnots.GetAnnotsCount(); i++)
                {
                    PDFAnnot pdfAnnot = pdfAnnots.GetAnnot(i);
                    if (pdfAnnot == null)
                    {
                        continue;
                    }
                    // Deserialization here is not guarded per annotation. Bad contents jump to the
                    // outer catch, which clears the drag state.
                    AnnotContentModel annotModel = mJsonOper.JsonsDeserialize<AnnotContentModel>(pdfAnnot.GetContents());
                    if (annotModel == null)
                    {
                        continue;
                    }
                    // 不是资源批注或者没下载的媒体资源 不支持鼠标拖动
                    // 修改bug①批注能打字问题，当资源是实际的媒体的时候才拖动处理 
                    if (annotModel.ResType != 6
                        && annotModel.ResType != 5)
                    {
                        continue;
                    }
                    // 当批注资源不是媒体 或者 媒体不存在 则不进行特殊处理
                    float left = pdfAnnot.GetRectLeft();
                    float top = pdfAnnot.GetRectTop();
                    float right = pdfAnnot.GetRectRight();
                    float bottom = pdfAnnot.GetRectBottom();
                    // Only resource types 5 and 6 reach this test. The hit test uses a 3-unit
                    // margin, and Y runs from bottom to top. For example, left 100, right 150,
                    // bottom 200 and top 240 accept X 97–153 and Y 197–243.
                    if (e.PagePos.X < left - 3 || e.PagePos.X > right + 3 || e.PagePos.Y < bottom - 3 ||
                        e.PagePos.Y > top + 3)
                    {
                        continue;
                    }
                    // The first matching annotation becomes the drag source, together with its
                    // page and parsed contents. e.IsHandled is set and the search stops.
                    mAnnotDragInstance = pdfAnnot;
                    mAnnotDragSPage = e.PageIndex;
                    mAnnotContentDragInstance = annotModel;
                    e.IsHandled = true;
                    break;
                }

            }
            catch (Exception err)
            {
                // On any error the drag state is cleared, with -1 meaning no source page.
                mAnnotDragInstance = null;
                mAnnotDragSPage = -1;
                mAnnotContentDragInstance = null;
                LogHelper.Instance.Error("MainWindow.UcReader_OnReaderTouchDown Occur Error: " + err.ToString());
            }
        }

        #endregion


    }
}
