/*
 * Handles the reader window's hot-zone toggle, data package export and import, and the sync of a
 * textbook's user data with the server. Each long operation runs on a BackgroundWorker
 * (mHotZoneSwitch, mImportResWorker, mSysncBookWorker). The UI entry point checks IsBusy first and
 * refuses a second request with a toast or message box, DoWork runs off the UI thread, and the
 * completion handler logs or reports the outcome. Import hands the chosen file to an
 * ImportUserResesManager kept in mPortBookOper, with callbacks that marshal progress and questions
 * back through the Dispatcher while mPrgBox shows progress and offers cancel. Sync takes a tuple
 * from GettSyncRes and then queues resource downloads, FDF transfer and bookmark upload, whose
 * completion callbacks record local file data and restore file write times.
 */
using SELMELIO.Models;
namespace lantevan.sdk.reader.View.Textbook
{
    using Common;
    using SELMELIO.DataAnalytics.Activity;
    using SELMELIO.DataAnalytics.Bootstrap;
    using SELMELIO.Data;
    using SELMELIO.HttpProxy;
    using SELMELIO.Logs;
    using SELMELIO.SelvaRa.Common;
    using SELMELIO.SelvaRa.Paramter;
    using SELMELIO.SelvaRa.View;
    using SELMELIO.SelvaRa.ViewModel;
    using SELMELIO.LantevanUtility;
    using SELMELIO.Threading;
    using SELMELIO.Utilities;
    using SELMELIO.Windows;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using lantevan.sdk.reader.Common;
    using lantevan.sdk.reader.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Interop;
    using System.Windows.Shapes;

    /// <summary>
    /// 基础教材阅读器
    /// </summary>
    public partial class BaseBookReader : Window
    {
        #region BaseBookReader

        /// <summary>
        /// 打开热区
        /// </summary>
        protected void Textbook_OnShowOrHideHotZone(object sender, EventArgs e)
        {
            try
            {
                // Refuses the toggle while the previous one is still being applied by the worker,
                // so HotZoneSwitch is not flipped again before the view has caught up with the
                // last value.
                if (mHotZoneSwitch.IsBusy == true)
                {
                    ShowToastInfo(new ToastInfo
                    {
                        Content = "热区开关处理中，请稍后再试！",
                        IconType = ToastMessageIconType.Error
                    });
                    return;
                }
                // 将操作工具按钮状态改变为手型
                ucReader.SetHandTool();
                // Hot zones can only be toggled while the resource switch is on; the hand tool has
                // already been selected above even when this branch returns.
                if (CommonParamter.Instance.ResSwitch == false)
                {
                    ShowToastInfo(new ToastInfo
                    {
                        Content = "请先打开资源开关，再尝试操作！",
                        IconType = ToastMessageIconType.Error
                    });
                    return;
                }

                // 热区开关状态改变
                CommonParamter.Instance.HotZoneSwitch = !CommonParamter.Instance.HotZoneSwitch;

                #region 数据统计

                // The id reflects the state after the flip: if hot zones were off, HotZoneSwitch
                // is now true and OPEN_HOT_ZONE is recorded.
                string stractionId = string.Empty;
                if (CommonParamter.Instance.HotZoneSwitch == true)
                {
                    stractionId = ActionAnalytics.OPEN_HOT_ZONE;
                }
                else
                {
                    stractionId = ActionAnalytics.CLOSE_HOT_ZONE;
                }
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = stractionId,
                    Passive = this.TextbookID,
                    FromPos = mClassPath + ".Textbook_OnShowOrHideHotZone"
                });

                #endregion
                // 启动热区开关线程处理
                mHotZoneSwitch.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // Exceptions from the toggle are only logged; the user gets no toast, and
                // HotZoneSwitch keeps whatever value it had reached.
                LogHelper.Instance.Error("阅读内页热区开关处理失败[Textbook_OnShowOrHideHotZone]！" + ex?.ToString());
            }
        }


        /// <summary>
        /// 热区开关工作线程
        /// </summary>
        private void MHotZoneSwitch_DoWork(object sender, DoWorkEventArgs e)
        {
            //如果线下发布，且用户Token过期，则返回
            if ((SdkConstants.PROJECT_BRANCH_TYPE == SELMELIO.Enums.ProjectBranchEnum.OnlinePublish)
                && SdkConstants.IsTokenInvalid)
            {
                // Only applies to the online-publish branch with an invalid token; HotZoneSwitch
                // has already been flipped by the UI handler, but the view's hot zones are left as
                // they were.
                LogHelper.Instance.Error("登录已过期或在其它设备登录，请重新登录。");
                return;
            }
            //开启或关闭热区
            mTextbookHelper.SetCurViewHotZoneSwitch(CommonParamter.Instance.HotZoneSwitch);
            //数据统计
            string strActionId = CommonParamter.Instance.HotZoneSwitch ? "jx200019" : "jx200021";
            // A second tracking event is sent from the worker thread, its id chosen from the same
            // HotZoneSwitch value that was applied to the view.
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = strActionId,
                Passive = TextbookID,
                FromPos = mClassPath + ".MHotZoneSwitch_DoWork"
            });
        }

        /// <summary>
        /// An exception thrown in DoWork arrives here as e.Error and is only logged; a successful
        /// toggle needs nothing further because the view was changed inside DoWork.
        /// </summary>
        private void MHotZoneSwitch_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LogHelper.Instance.Error("资源开关处理失败！" + e.Error?.ToString());
                return;
            }
        }
        #endregion

        #region 教材导出

        /// <summary>
        /// 备课数据包导出
        /// </summary>
        protected void Textbook_OnExportBookRes()
        {
            try
            {
                // Nothing is exported without a loaded textbook id; the finally block still resets
                // DataExChangeType on this early return.
                if (String.IsNullOrEmpty(TextbookID))
                {
                    return;
                }

                // The chapters' data package is exported as the toolbar's download does: chapters
                // picked in ChaptersSelectionWin, a save dialog, then ExportWin. It returns once the
                // export is finished or abandoned.
                DownloadClassZip();

                // Queued with BeginInvoke, so the capture correction runs only after this handler,
                // and anything already queued on the dispatcher, has finished.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    VisualHelper.CorrectMouseCapture(this);
                }));
                return;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("资源导出失败！[TextBookToolBar_OnExportBookRes]" + ex?.ToString());
                return;
            }
            finally
            {
                // Runs on every exit path, including the early return and a logged exception, so
                // the exchange type is always None afterwards.
                CommonParamter.Instance.DataExChangeType = ExChangeEnum.None;
            }
        }

        #endregion

        #region 备授课数据导入

        /// <summary>
        /// 导入备授课数据
        /// </summary>
        protected void Textbook_OnImportBookRes()
        {
            try
            {
                // Only one import can run at a time; the message box tells the user an import is
                // already in progress.
                if (mImportResWorker.IsBusy)
                {
                    CustomMessageBox.Info("正在导入备授课数据", "确定", string.Empty, this, System.Windows.WindowStartupLocation.CenterOwner);
                    return;
                }

                // Only a single .dzip package can be picked; cancelling the dialog ends the
                // handler with nothing started.
                System.Windows.Forms.OpenFileDialog ofDialog = new System.Windows.Forms.OpenFileDialog { Filter = "备课数据包|*.dzip", Multiselect = false };
                if (ofDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                // The worker starts before the progress box exists, but its progress callbacks go
                // through BeginInvoke and cannot run until this handler yields inside ShowDialog,
                // by which time mPrgBox is set.
                this.mImportResWorker.RunWorkerAsync(ofDialog.FileName);
                mPrgBox = new ProgressBox(); // 打开进度条窗体
                mPrgBox.Owner = this;
                mPrgBox.CancelEvent += this.CancelExport; // 注册取消导入按钮回调
                mPrgBox.Title = "正在导入：" + ofDialog.SafeFileName;
                // ShowDialog blocks this handler until the completion handler closes the box, so
                // the finally below runs only after the import has ended.
                mPrgBox.ShowDialog();
                return;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("资源导入失败！[ImgBtnInput_Click]" + ex?.ToString());
                return;
            }
            finally
            {
                // Also reset by the completion handler; resetting here covers the early returns
                // and exceptions that never start the worker.
                CommonParamter.Instance.DataExChangeType = ExChangeEnum.None;
            }
        }

        /// <summary>
        /// 备课数据包导入线程
        /// </summary>
        private void MImportResWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The path comes from RunWorkerAsync; a missing file is reported through e.Result,
            // which the completion handler shows as a plain message rather than as an error.
            string strFilePath = e.Argument as string;
            if (!System.IO.File.Exists(strFilePath))
            {
                e.Result = "导入备课数据失败！";
                return;
            }

            // 数据统计
            TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = "jx200039", Passive = this.TextbookID, FromPos = mClassPath + ".MImportResWorker_DoWork" });

            // The manager is kept in a field so CancelExport can reach its DoWorkerArg and the
            // completion handler can delete its import files.
            mPortBookOper = new ImportUserResesManager();
            mPortBookOper.DoWorkerArg = e;
            // These callbacks are invoked on the worker thread: progress is queued to the UI
            // without waiting, questions block until the user answers, and FDF import is delegated
            // to mTextbookHelper.
            mPortBookOper.SetProcessValueCallBack = new SetProcessValue(SetImportProgressValue);
            mPortBookOper.ImportFDFCallBack = new ImportFDF(mTextbookHelper.ImportFdf);
            mPortBookOper.ShowQuestionMessgaeCallBack = new ShowQuestionMessgae(ShowQuestionMessage);
            mPortBookOper.AddUserResCallBack = new AddUserRes(AddUserResAnnot);
            mPortBookOper.SetUserResLocalInfoCallBack = new SetUserResLocalInfo(SetUserResLocalInfo);
            // Runs synchronously on the worker; whatever it leaves in e.Result or e.Cancel, or any
            // exception it throws, selects the branch taken in the completion handler.
            mPortBookOper.ImportBookUserRes(strFilePath, this.TextbookID, CommonParamter.Instance.LoginUserId);
        }

        /// <summary>
        /// 导入备授课数据成功
        /// </summary>
        private void MImportResWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Runs on the UI thread once the import has finished, whatever its outcome.
                CommonParamter.Instance.DataExChangeType = ExChangeEnum.None;

                // Closing the box ends the ShowDialog call that is still waiting in
                // Textbook_OnImportBookRes.
                mPrgBox?.Close();
                mPrgBox = null;

                // Order matters here: BackgroundWorker throws when e.Result is read after an error
                // or a cancellation, so Error and Cancelled must be checked before Result.
                if (e.Error != null)
                {
                    CustomMessageBox.Info("导入备课数据失败！", "确定", string.Empty, this, System.Windows.WindowStartupLocation.CenterOwner);
                    LogHelper.Instance.Error("导入备授课数据失败！[MImportResWorker_RunWorkerCompleted +e.Error]。" + e.Error?.ToString());
                    return;
                }
                if (e.Cancelled == true)
                {
                    return;
                }
                // A non-null result is a message to show, as with the missing-file case; success
                // is signalled by leaving e.Result null.
                if (e.Result!=null)
                {
                    CustomMessageBox.Info(e.Result.ToString(), "确定", string.Empty, this, System.Windows.WindowStartupLocation.CenterOwner);
                    return;
                }
                // Refreshes the reader so the imported data is displayed before the success
                // message appears.
                this.ucReader.Refresh();
                CustomMessageBox.Info("导入备课数据成功！", "确定", string.Empty, this, System.Windows.WindowStartupLocation.CenterOwner);
                TrackerManager.Tracker.OnEvent(new EventActivity() { ActionId = ActionAnalytics.IMPORT_FINISH, Passive = this.TextbookID, FromPos = mClassPath + ".MImportResWorker_RunWorkerCompleted" });
                return;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("导入备授课数据失败！[MImportResWorker_RunWorkerCompleted +ex]" + ex?.ToString());
                return;
            }
            finally
            {
                // Import files are deleted on a separate thread in every branch, including error
                // and cancel, so the UI is not held up by the file work.
                ThreadEx.Run(() =>
                {
                    mPortBookOper?.DeleteImportFiles();
                });
            }
        }

        /// <summary>
        /// 设置进度条进度值
        /// </summary>
        /// <param name="progress"></param>
        private void SetImportProgressValue(double progress)
        {
            // Called from the worker thread; BeginInvoke does not wait, so the import keeps
            // running, and the null check covers a box that has already been closed.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (mPrgBox != null)
                {
                    mPrgBox.Progress = progress;
                }
            }));
            return;
        }

        /// <summary>
        /// 提示确认用户进行导入
        /// </summary>
        /// <param name="strMessage"></param>
        /// <returns></returns>
        private bool ShowQuestionMessage(string strMessage)
        {
            bool bRes = false;
            // Invoke blocks the worker until the user answers, so the import manager gets the
            // choice synchronously; the lambda writes the answer into bRes, which stays false if
            // the call does not complete.
            this.Dispatcher.Invoke(new Action(() =>
            {
                bRes = CustomMessageBox.Question(strMessage, "是", "否", this, System.Windows.WindowStartupLocation.CenterOwner);
            }));
            return bRes;
        }

        /// <summary>
        /// 停止文档导入线程
        /// </summary>
        private void CancelExport()
        {
            try
            {
                // Cancellation is requested only while the import runs: the cover on the box is
                // shown, then cancel is asked both through the worker and directly on the
                // DoWorkEventArgs held by the manager, which the completion handler sees as
                // e.Cancelled.
                if (this.mImportResWorker.IsBusy)
                {
                    if (mPrgBox != null)
                    {
                        mPrgBox.borCover.Visibility = System.Windows.Visibility.Visible;
                    }
                    this.mImportResWorker.CancelAsync();
                    if ((mPortBookOper != null) && ((mPortBookOper.DoWorkerArg) != null))
                    {
                        mPortBookOper.DoWorkerArg.Cancel = true;
                    }
                }
                return;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("取消导入书籍出错：" + ex?.ToString());
            }
        }
        #endregion

        #region 教材同步

        /// <summary>
        /// Exposes the same sync as the toolbar event to other code within the assembly.
        /// </summary>
        internal void SyncUserDataRes(object sender, EventArgs e)
        {
            Textbook_OnSync(sender, e);
        }
        /// <summary>
        /// 同步事件处理
        /// </summary>
        protected void Textbook_OnSync(object sender, EventArgs e)
        {
            try
            {
                //如果线下发布，且用户Token过期，则返回
                if ((SdkConstants.PROJECT_BRANCH_TYPE == SELMELIO.Enums.ProjectBranchEnum.OnlinePublish)
                    && SdkConstants.IsTokenInvalid)
                {
                    // The sync is skipped when the online-publish login has expired; this is only
                    // logged, with no toast.
                    LogHelper.Instance.Error("登录已过期或在其它设备登录，请重新登录。");
                    return;
                }

                // Sync needs a network connection, so an offline state is reported before the
                // worker is started.
                if (CommonHandle.GetInternetConnectedState() == ConnectedState.Not)
                {
                    ShowToastInfo(new ToastInfo { Content = "当前网络状态不可用！", IconType = ToastMessageIconType.Error });
                    return;
                }

                // Only one sync at a time; a second request while the worker is busy gets a toast
                // and is dropped.
                if (mSysncBookWorker.IsBusy)
                {
                    ShowToastInfo(new ToastInfo { Content = "正在同步中，请稍后再试！", IconType = ToastMessageIconType.Error });
                    return;
                }

                // The tracking event is sent after the worker has started, so it is recorded even
                // if the sync later fails.
                mSysncBookWorker.RunWorkerAsync();

                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx200026",
                    Passive = this.TextbookID,
                    FromPos = mClassPath + ".Textbook_OnSync"
                });
            }
            catch (Exception ex)
            {
                // Exceptions while starting the sync get both a toast and a log entry; failures
                // inside the worker are handled by its completion handler instead.
                ShowToastInfo(new ToastInfo { Content = "同步失败，详情请查看日志信息！", IconType = ToastMessageIconType.Error });
                LogHelper.Instance.Error("教材同步失败！" + ex?.ToString());
                return;
            }
        }
        /// <summary>
        /// 同步书签线程
        /// </summary>
        private void MSysncBookWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs SysncBook on the worker thread; any exception it lets escape reaches the
            // completion handler as e.Error.
            SysncBook();
        }

        /// <summary>
        /// 同步方法
        /// </summary>
        private void MSysncBookWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Sync errors are only logged; the user sees nothing here.
            if (e.Error != null)
            {
                LogHelper.Instance.Error("同步教材失败！[MSysncBookWorker_RunWorkerCompleted]" + e.Error?.ToString());
                return;
            }
        }

        /// <summary>
        /// 进行书签同步
        /// </summary>
        private void SysncBook()
        {
            // GettSyncRes returns null when the comparison failed, after it has already shown a
            // toast and reported false to the completion handler.
            Tuple<bool, List<UserResourceModel>, List<UserResourceModel>, List<UserResourceModel>,
                FDFInfoTransferModel,
                BookmarkTransferModel> sysResult = GettSyncRes(this.TextbookID);
            if (sysResult == null)
            {
                return;
            }
            //如果线下发布，且用户Token过期，则返回
            if ((SdkConstants.PROJECT_BRANCH_TYPE == SELMELIO.Enums.ProjectBranchEnum.OnlinePublish)
                && SdkConstants.IsTokenInvalid)
            {
                LogHelper.Instance.Error("登录已过期或在其它设备登录，请重新登录。");
                return;
            }
            // Item4's annotations are removed on another thread only when there is nothing to
            // download: with two Item4 entries and an empty Item3 both are removed, but with one
            // Item3 entry none are.
            if ((sysResult.Item4 != null) && (sysResult.Item4.Count > 0))
            {
                if ((sysResult.Item3 == null) || (sysResult.Item3.Count == 0))
                {
                    ThreadEx.Run(() =>
                    {
                        sysResult.Item4.ForEach((model) =>
                        {
                            Instance.RemoveUserAnnotByModel(model);
                        });
                    });
                }
            }

            // Item1 false means nothing needs syncing; the user is told on the UI thread, the
            // handler receives false, and the FDF and bookmark data in Item5 and Item6 are not
            // processed.
            if (sysResult == null || sysResult.Item1 == false)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    MessageBus.Default.Send(new ToastInfo { Content = "数据已为最新,无需同步", IconType = ToastMessageIconType.Error }, token: SELMELIO.LantevanUtility.SdkConstants.MESSAGEBUS_TOKEN_INNERBOOK);
                    this.WhenHistoryUserDataSyncCompletedHandler?.Invoke(false);
                }));
                return;
            }
            // The download window is switched to its upload tab when anything is to be uploaded,
            // otherwise to its download tab when something is to be downloaded.
            if ((sysResult.Item2.Count + sysResult.Item3.Count) > 0)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (sysResult.Item2.Count > 0)
                    {
                        DownloadResourcesWindow.GetInstance().uploadrbtn.IsChecked = true;
                    }
                    else if (sysResult.Item3.Count > 0)
                    {
                        DownloadResourcesWindow.GetInstance().downloadrbtn.IsChecked = true;
                    }
                }));

                // Downloads are queued on the transfer list and this call returns without waiting;
                // their completion callbacks run later.
                SyncUploadUserReses(sysResult.Item2);
                SyncDownloadUserReses(sysResult.Item3, true);
            }

            // FDF and bookmark transfers run whether or not any resources were listed for upload
            // or download.
            if (sysResult.Item5 != null)
            {
                SysFDFData(sysResult.Item5);
            }
            if (sysResult.Item6 != null)
            {
                SysBookmarkData(sysResult.Item6);
            }
        }

        /// <summary>
        /// 获取服务器存在但本机不存在的资源信息（下载）
        /// 本机存在但服务器不存在的资源信息（删除）
        /// 获取本机存在但服务器不存在的资源信息（上传）
        /// </summary>
        /// <returns></returns>
        public virtual Tuple<bool, List<UserResourceModel>, List<UserResourceModel>, List<UserResourceModel>
            , FDFInfoTransferModel,
            BookmarkTransferModel> GettSyncRes(string bookid)
        {
            #region 同步模块
            try
            {
                #region 导出本地书签信息
                // The local FDF bookmark information is exported before the server comparison is
                // requested.
                ExportFdfInfo(CommonParamter.Instance.LoginUserId);  // 导出fdf书签信息 
                #endregion

                TransferListDataAccess transfer = new TransferListDataAccess();
                //获取上传和下载列表

                var strSyncVersion = "/my_cloud/" + CommonParamter.Instance.OrgsPath.Trim('/') + "/" + CommonParamter.Instance.LoginUserId.Trim('/') + "/sys/annot/" + bookid;
                // The server path trims outer slashes from the org path and user id: OrgsPath
                // "/a/b/", user "u1" and book "bk" give "/my_cloud/a/b/u1/sys/annot/bk".
                return transfer.GetSyncBookData(strSyncVersion, CommonParamter.Instance.LoginUserId, bookid);
            }
            catch (Exception ex)
            {
                // On failure the user is told on the UI thread and the completion handler receives
                // false; the null return makes SysncBook stop.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    MessageBus.Default.Send(new ToastInfo { Content = "获取是否存在同步资源出错", IconType = ToastMessageIconType.Error }, token: SELMELIO.LantevanUtility.SdkConstants.MESSAGEBUS_TOKEN_INNERBOOK);
                    this.WhenHistoryUserDataSyncCompletedHandler?.Invoke(false);
                }));
                LogHelper.Instance.Error("获取是否存在同步资源出错：" + ex.ToString());
                return null;
            }
            #endregion
        }

        /// <summary>
        /// 同步上传
        /// </summary>
        /// <param name="lstUserResMdl"></param>
        public void SyncUploadUserReses(List<UserResourceModel> lstUserResMdl)
        {
        }

        /// <summary>
        /// 同步上传完成
        /// </summary>
        private void ResUploadIsFinished(TransferFileModel usermodel)
        {
        }

        /// <summary>
        /// 同步下载
        /// </summary>
        /// <param name="lstUserResMdl"></param>
        public void SyncDownloadUserReses(List<UserResourceModel> lstUserResMdl, bool bIsReloadResToPdf = true)
        {
            // A null or empty list does nothing, and the callbacks on the shared download list are
            // left untouched.
            if (lstUserResMdl != null && lstUserResMdl.Count > 0)
            {
                // Both callbacks are cleared before they are set, so handlers left on the shared
                // list by an earlier run are replaced; when reload is not requested, no
                // all-finished callback remains attached.
                SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.SingleIsFinishedCallBack = null;
                SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.AllIsFinishedCallBack = null;

                SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.SingleIsFinishedCallBack = new TransferListHelper.SingleIsFinished(ResDownloadIsFinished);

                if (bIsReloadResToPdf)
                {
                    SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.AllIsFinishedCallBack = new TransferListHelper.AllIsFinished(ResDownloadAllFinished);
                }

                foreach (UserResourceModel usermodel in lstUserResMdl)
                {
                    // The lookup gives a success flag, the download URL, the local folder and
                    // device flags for the resource.
                    var downRet = SELMELIO.SelvaRa.Common.UserResourcesManager.Instance.GetUserResInfo(usermodel, CommonParamter.Instance.LoginUserId);
                    // A failed lookup returns from the whole method, so the remaining items are
                    // not queued, while the callbacks already set stay attached.
                    if (!downRet.Item1)
                    {
                        return;
                    }
                    string strUrlPath = downRet.Item2;
                    string strLocalPath = downRet.Item3;
                    DeviceFlags df = downRet.Item4;
                    
                    // The local target is the local folder joined with the file name of the
                    // model's path; a file already downloading is restarted rather than queued a
                    // second time.
                    var downloadPath = System.IO.Path.Combine(strLocalPath, System.IO.Path.GetFileName(usermodel.FilePath.GetConvertPath()));
                    //判断文件是否正在下载并存在于下载队列中，移动至下载队列顶部
                    if (CommonHandle.CheckIsDownloading(downloadPath))
                    {
                        // The sync runs on its worker; the window's lists are changed on the UI thread.
                        this.Dispatcher.Invoke(new Action(() => DownloadResourcesWindow.GetInstance().ReStartDownload(usermodel.ID)));
                    }
                    else
                    {
                        // Queued on the shared download list with the window's change notifier, so
                        // the download appears in the window's progress lists.
                        SyncResourcesManager.Instance.LstDownloadUserRes.DownLoadFile2Path(strUrlPath, strLocalPath, usermodel, true, df, DownloadResourcesWindow.GetInstance().NotifyChange);
                    }
                   
                    // One tracking event is sent per resource, whether it was newly queued or
                    // restarted.
                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = ActionAnalytics.SYNC_BOOK_DOWNLOAD_USERRESOURCE,
                        Passive = usermodel.ID,
                        FromPos = mClassPath + ".SyncDownloadUserReses"
                    });
                }
            }
        }

        /// <summary>
        /// 资源同步下载成功
        /// </summary>
        /// <param name="transFile"></param>
        private void ResDownloadIsFinished(TransferFileModel transFile)
        {
            try
            {
                // The window update is queued before the null check, so NotifyDownloadIsFinished1
                // also receives a null transFile.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        DownloadResourcesWindow.GetInstance().NotifyDownloadIsFinished1(transFile);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error("教材同步下载资源，下载界面从下载列表移动到完成列表失败！" + ex?.ToString());
                    }
                }));
                if (transFile == null || transFile.UserRm == null)
                {
                    return;
                }
                // The page number is the second field of OriTreePos: "x,12" gives PageNum 12,
                // while a non-numeric field throws, and the record is then not saved.
                transFile.UserRm.TbName = TextBookInfoDataHelper.Instance.GetTextBookName(transFile.UserRm.Tbid);
                if (!string.IsNullOrEmpty(transFile.UserRm.OriTreePos) && (transFile.UserRm.OriTreePos.Split(',').Length >= 2))
                {
                    int iPagenum = Convert.ToInt32(transFile.UserRm.OriTreePos.Split(',')[1]);
                    transFile.UserRm.PageNum = iPagenum;
                }
                string strmd5;
                Md5Helper md5Salt = new Md5Helper();
                // The MD5 of the downloaded file is stored with the record so the saved entry
                // matches the file on disk.
                strmd5 = md5Salt.GetFileMd5Value(transFile.UserRm.FullPath.GetConvertPath());
                transFile.UserRm.FileMd5 = strmd5;

                transFile.UserRm.PosType = 3;
                // The record is saved only after its book name, page, MD5 and position type have
                // all been set.
                mUserResourceDA.SaveUserRes(transFile.UserRm);

                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = "jx200030",
                    Passive = transFile.UserRm?.ID,
                    FromPos = mClassPath + ".ResDownloadIsFinished"
                });
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("教材同步每个资源下载完成回调失败[ResDownloadIsFinished]！" + ex?.ToString());
            }
        }

        /// <summary>
        /// 资源同步下载成功
        /// </summary>
        private void ResDownloadAllFinished()
        {
            // Attached only when SyncDownloadUserReses was asked to reload, and it reports true
            // once every queued download has finished.
            this.WhenHistoryUserDataSyncCompletedHandler?.Invoke(true);
            return;
        }

        /// <summary>
        /// fdf数据同步
        /// 如果fdfTransferInfo中的UploadFlg为ture则上传，否则下载
        /// </summary>
        /// <param name="fdfTransferInfo"></param>
        public void SysFDFData(FDFInfoTransferModel fdfTransferInfo, bool isReloadFdfData = true)
        {
            // A null transfer model means there is no FDF data to sync, so nothing is transferred
            // or tracked.
            if (fdfTransferInfo == null)
            {
                return;
            }
            string strActionId = string.Empty;
            // With UploadFlg set, the local FDF file and its JSON file are uploaded to the same
            // URL folder; otherwise the FDF is downloaded into LocalFolder along with the server's
            // write time.
            if (fdfTransferInfo.UploadFlg ==true)
            {
                //进行fdf上传
                UpLoadHelper uploader = new UpLoadHelper();
                // The all-finished callback fires once, after both uploads added below have
                // completed.
                uploader.TransferList.AllIsFinishedCallBack = new TransferListHelper.AllIsFinished(UploadFDFInfoFinish);
                uploader.UpLoadFile(fdfTransferInfo.LocalFolder + "\\" + fdfTransferInfo.FDFName, fdfTransferInfo.UrlFloder);    //上传fdf文件
                uploader.UpLoadFile(fdfTransferInfo.FDFJsonFilePath, fdfTransferInfo.UrlFloder);  //上传fdf json文件
                strActionId = "jx200031";
            }
            else
            {
                DownloadHelper downloader = new DownloadHelper();
                downloader.TransferOperList.SingleIsFinishedCallBack = null;
                // With reload, the finished download also reloads the FDF data; without it, only
                // the file's write time is restored.
                if (isReloadFdfData)
                {
                    downloader.TransferOperList.SingleIsFinishedCallBack = new TransferListHelper.SingleIsFinished(FinishSyncAnnot);
                }
                else
                {
                    downloader.TransferOperList.SingleIsFinishedCallBack = new TransferListHelper.SingleIsFinished(FinishSyncAnnotSetWriteTime);
                }
                downloader.DownLoadFile2Path(fdfTransferInfo.UrlFloder + "/" + fdfTransferInfo.FDFName, fdfTransferInfo.LocalFolder, fdfTransferInfo.LastWriteTime);
                strActionId = "jx200033";
            }
            //数据统计
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = strActionId,
                Passive = TextbookID,
                FromPos = mClassPath + ".SysFDFData"
            });
        }

        /// <summary>
        /// fdf上传完成回调
        /// </summary>
        private void UploadFDFInfoFinish()
        {
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx200032",
                Passive = TextbookID,
                FromPos = mClassPath + ".UploadFDFInfoFinish"
            });
        }

        /// <summary>
        /// fdf同步完成回调
        /// </summary>
        /// <param name="transFile"></param>
        private void FinishSyncAnnot(TransferFileModel transFile)
        {
            try
            {
                // The write time is restored before the FDF data is reloaded, and a failure in
                // either step is only logged.
                FinishSyncAnnotSetWriteTime(transFile);
                ReloadFDFData(CommonParamter.Instance.LoginUserId, this.TextbookID);
                LogHelper.Instance.Info(DateTime.Now.ToString() + "fdf同步完成");
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("fdf同步完成回调函数中重新加载fdf信息失败！[FinishSyncAnnot]" + ex?.ToString());
            }
        }

        /// <summary>
        /// fdf同步完成回调--设置文件写入时间,为了同步时服务器和客户端的文件写入时间相等
        /// </summary>
        /// <param name="transFile"></param>
        private void FinishSyncAnnotSetWriteTime(TransferFileModel transFile)
        {
            // The downloaded file is located by joining the transfer's destination folder and file
            // name; a null transfer is skipped.
            if (transFile != null)
            {
                SetFileWriteTime(System.IO.Path.Combine(transFile.DestPath, transFile.FileName), transFile.LastWriteTime);
            }
        }

        /// <summary>
        /// 设置文件写入时间
        /// </summary>
        /// <param name="strFilePath"></param>
        private void SetFileWriteTime(string strFilePath, string strWriteTime)
        {
            try
            {
                DateTime dtSyncFileWriteTime;
                // A missing file, an empty time or a time that does not parse leaves the file
                // untouched; TryParse reads the string with the current culture.
                if (System.IO.File.Exists(strFilePath) == true &&
                    !string.IsNullOrEmpty(strWriteTime) &&
                    DateTime.TryParse(strWriteTime, out dtSyncFileWriteTime) == true)
                {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(strFilePath);
                    // Attributes are reset to Normal, clearing read-only and any others, before
                    // the new write time is applied.
                    fileInfo.Attributes = System.IO.FileAttributes.Normal;
                    fileInfo.LastWriteTime = dtSyncFileWriteTime;
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so a file whose time could not be set is left with its
                // download time.
                LogHelper.Instance.Error("设置文件写入时间失败!" + ex.ToString());
            }
        }

        /// <summary>
        /// 用户书签上传
        /// </summary>
        /// <param name="bookmarTransferInfo"></param>
        public void SysBookmarkData(BookmarkTransferModel bookmarTransferInfo)
        {
            // A null transfer model means there is no bookmark data to upload.
            if (bookmarTransferInfo == null)
            {
                return;
            }

            //进行用户书签上传
            UpLoadHelper uploader = new UpLoadHelper();
            // The callback fires once per finished file; here only the bookmark JSON file is
            // uploaded.
            uploader.TransferList.SingleIsFinishedCallBack = new TransferListHelper.SingleIsFinished(FinishSyncBookmark);
            uploader.UpLoadFile(bookmarTransferInfo.BookmarkJsonFilePath, bookmarTransferInfo.UrlFloder);  //上传书签文件
            //数据统计
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx200035",
                Passive = TextbookID,
                FromPos = mClassPath + ".SysBookmarkData"
            });
        }

        /// <summary>
        /// 书签同步完成回调
        /// </summary>
        /// <param name="transFile"></param>
        private void FinishSyncBookmark(TransferFileModel transFile)
        {
            // Runs when the bookmark file upload finishes and only logs and tracks; nothing in the
            // reader is reloaded.
            LogHelper.Instance.Info("书签同步完成！");
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = "jx200036",
                Passive = TextbookID,
                FromPos = mClassPath + ".FinishSyncBookmark"
            });
        }
        #endregion

    }
}
