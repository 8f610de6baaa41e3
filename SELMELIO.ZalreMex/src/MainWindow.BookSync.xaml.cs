/*
 * Runs the reading window's toolbar actions for syncing a user's book data with a server, for
 * toggling hot-zone switch objects, and for exporting and importing textbook packages.
 * ImgBtnSync_Click checks connectivity and starts mSysncBookWorker, whose DoWork calls SysncBook
 * on a background thread. SysncBook takes a five-part result from GettSyncRes, sets the toolbar
 * badge to the number of pending transfers, and queues them on SyncResourcesManager's shared
 * upload and download lists. It then transfers FDF and bookmark data. Per-file callbacks lower the
 * badge through the dispatcher and store the new state locally, and all-finished callbacks send
 * tracker events or reload user resources. Import runs mImportResWorker with an
 * ImportUserResesManager wired to this window's callbacks, while a modal progress box is shown.
 */
namespace SELMELIO.ZalreMex
{
    using IxlaNia;
    using SELMELIO.DataAnalytics.Activity;
    using SELMELIO.DataAnalytics.Bootstrap;
    using SELMELIO.LocalDB;
    using SELMELIO.Logs;
    using SELMELIO.Models;
    using SELMELIO.CalveNix;
    using SELMELIO.ZalreMex.Common;
    using SELMELIO.ZalreMex.Enums;
    using SELMELIO.ZalreMex.HotZone;
    using SELMELIO.ZalreMex.Model;
    using SELMELIO.ZalreMex.PackPorts;
    using SELMELIO.ZalreMex.Paramter;
    using SELMELIO.ZalreMex.View;
    using SELMELIO.ZalreMex.View.UserControls;
    using SELMELIO.ZalreMex.ViewModel;
    using SELMELIO.Threading;
    using SELMELIO.Utilities;
    using SELMELIO.Windows;
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net.Sockets;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Interop;
    using System.Windows.Markup;
    using System.Windows.Threading;

    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window, IComponentConnector
    {
        /// <summary>
        /// Reads the model info (slice, locator, switch data, model and module IDs) stored on a PDF
        /// annotation for SetHotZnoeSwitch.
        /// </summary>
        private readonly PageAnnotsHandler mPageAnnotsHandler = new PageAnnotsHandler();
        /// <summary>
        /// Parses decoded switch XML into switch objects; its static hex decoder is also used
        /// through HexStringConvertToString.
        /// </summary>
        private readonly ModelOperator mModelOpt = new ModelOperator();
        /// <summary>
        /// Resolves play channels and playbill info, and sends playbill add/delete messages, for
        /// each switch entry.
        /// </summary>
        private readonly ASServerHandler mASServerHandler = new ASServerHandler();

        /// <summary>
        /// Thin wrapper so this file can call ModelOperator's static hex-to-string decoder
        /// directly.
        /// </summary>
        private static string HexStringConvertToString(string hex)
        {
            return ModelOperator.HexStringConvertToString(hex);
        }

        /// <summary>
        /// Walks every annotation on one PDF page and forwards isSwitch unchanged to
        /// SendAddDelPlaybillInfoToAirServer for each usable switch entry. When isSwitch is false,
        /// the annotation's appearance stream is also reset before any message is sent.
        /// </summary>
        private void SetHotZnoeSwitch(int pageIndex, bool isSwitch)
        {
            try
            {
                this.ucTBReader.ucReader.SetPDFFocus();

                var annots = this.ucTBReader.ucReader.GetPageAnnots(pageIndex);
                // A page with no annotation collection has nothing to switch, so the method
                // returns without logging.
                if (annots == null)
                {
                    return;
                }

                int nCount = annots.GetAnnotsCount();

                // Each annotation on the page is handled in turn on the calling thread, so the
                // reader's annotation objects and the server handler are never used concurrently.
                for (int index = 0; index < nCount; index++)
                {
                    var annot = annots.GetAnnotsAt(index);
                    if (annot == null)
                    {
                        continue;
                    }

                    // Only native HotZone and FreeText annotations go on. The next two checks then
                    // require HotZone to carry the switch-object extended type, and FreeText to
                    // carry the transform-group extended type.
                    if (annot.GetType() != (int)FS_ANNOTTYPE_ENUM.HotZone && annot.GetType() != (int)FS_ANNOTTYPE_ENUM.FreeText)
                    {
                        continue;
                    }

                    var annotInfo = this.mPageAnnotsHandler.GetPDFModelByAnnot(annot);
                    // Without a slice ID and a locator ID the annotation holds no usable model
                    // info, so it is skipped rather than failing the page.
                    if (annotInfo == null || string.IsNullOrEmpty(annotInfo.SliceID) || string.IsNullOrEmpty(annotInfo.LocatorID))
                    {
                        continue;
                    }

                    if (annot.GetType() == (int)FS_ANNOTTYPE_ENUM.HotZone && annotInfo.AnnotType != (int)FS_ANNOTTYPE_ENUM_EX.FS_ANNOTTYPE_EX_HOTZOON_SWITCH_OBJ)
                    {
                        continue;
                    }

                    if (annot.GetType() == (int)FS_ANNOTTYPE_ENUM.FreeText && annotInfo.AnnotType != (int)FS_ANNOTTYPE_ENUM_EX.FS_ANNOTTYPE_EX_COMMON_TRANSFORM_GROUP)
                    {
                        continue;
                    }

                    // annotInfo.Switch holds the switch XML hex-encoded. It is decoded, then
                    // parsed into a tuple: Item1 is the success flag and Item2 is the
                    // switch-object array. An annotation with no objects is skipped.
                    var strXml = HexStringConvertToString(annotInfo.Switch);
                    var ret = this.mModelOpt.ParseXmlSwitchObjByStr(strXml);
                    if (!ret.Item1 || ret.Item2 == null || ret.Item2.Length <= 0)
                    {
                        continue;
                    }

                    // 隐藏该点读按钮
                    if (!isSwitch)
                    {
                        // The reset happens once per annotation, before the switch objects are
                        // walked.
                        annot.ResetAppearanceStream();
                    }

                    foreach (var switchOBJ in ret.Item2)
                    {
                        string switch2Type = switchOBJ.Switch2Type;
                        // Switch2ID is a '|'-separated list, and empty pieces are dropped. For
                        // example, "A+B|C+D" gives two entries, each later split on '+' into
                        // ["A","B"] and ["C","D"].
                        var arrSwitchIDs = switchOBJ.Switch2ID.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                        // ModelId+SliceId
                        switch (switch2Type.ToLower())
                        {
                            // The Switch2Type comparison is case-insensitive through ToLower.
                            // "slice" and "locator" share one branch with Model = false, "menu"
                            // uses Model = true, and any other type is ignored.
                            case "slice":
                            case "locator":
                                foreach (var switchId in arrSwitchIDs)
                                {
                                    var arrIds = switchId.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
                                    // An entry needs at least two '+' parts, because only the
                                    // second part (arrIds[1]) is used for the playbill lookup.
                                    if (arrIds.Length < 2)
                                    {
                                        continue;
                                    }

                                    // The channel comes from the annotation's own model and module
                                    // IDs, not from the entry. Every entry of one annotation
                                    // therefore resolves the same channel and differs only in
                                    // arrIds[1].
                                    var channel = this.mASServerHandler.GetPlayChannelFromModel(annotInfo.ModelI, annotInfo.ModuleID);
                                    if (channel == null)
                                    {
                                        continue;
                                    }

                                    var airPlaybillInfo = this.mASServerHandler.GetASPlaybillInfoFromAirChannel(channel, arrIds[1]);
                                    if (airPlaybillInfo == null)
                                    {
                                        continue;
                                    }

                                    // Model = false is the only difference between this branch and
                                    // the "menu" branch below.
                                    airPlaybillInfo.Model = false;
                                    this.mASServerHandler.SendAddDelPlaybillInfoToAirServer(airPlaybillInfo, isSwitch);
                                }

                                break;

                            // Same lookup steps as the slice/locator branch. The only change is
                            // that the playbill is sent with Model = true.
                            case "menu":
                                foreach (var arrID in arrSwitchIDs)
                                {
                                    var arrIds = arrID.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
                                    if (arrIds.Length < 2)
                                    {
                                        continue;
                                    }

                                    var channel = this.mASServerHandler.GetPlayChannelFromModel(annotInfo.ModelI, annotInfo.ModuleID);
                                    if (channel == null)
                                    {
                                        continue;
                                    }

                                    var airPlaybillInfo = this.mASServerHandler.GetASPlaybillInfoFromAirChannel(channel, arrIds[1]);
                                    if (airPlaybillInfo == null)
                                    {
                                        continue;
                                    }

                                    airPlaybillInfo.Model = true;
                                    this.mASServerHandler.SendAddDelPlaybillInfoToAirServer(airPlaybillInfo, isSwitch);
                                }

                                break;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // An exception from one annotation stops the whole page and is logged once.
                LogHelper.Instance.Error("切换点读方法失败：" + exp.ToString());
            }
        }

        /// <summary>
        /// 工具栏转换按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgBtnTransfor_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the popup's open state as a string. Null or "0" means closed,
            // so the click opens the popup and stores "1". Any other value closes it and stores
            // "0".
            Button ibtnTransfor = sender as Button;
            if (ibtnTransfor == null)
            {
                return;
            }
            string tagValue = ibtnTransfor.Tag?.ToString();
            if (ibtnTransfor.Tag == null || tagValue == "0")
            {
                ibtnTransfor.Tag = "1";
                TextBookOperatorWin.SingleInstance().ucTextBookToolBar.transforPopup.IsOpen = true;
                return;
            }
            ibtnTransfor.Tag = "0";
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.transforPopup.IsOpen = false;
        }

        /// <summary>
        /// 盲点读转换框关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TransforPopup_Closed(object sender, EventArgs e)
        {
            // The popup can close without a button click. Resetting Tag to "0" here means the next
            // click on the toolbar button opens it again instead of closing an already closed
            // popup.
            TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnTransfor.Tag = "0";
        }

        /// <summary>
        /// 工具栏按钮签到同步点击事件(书签同步)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgBtnSync_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both the window's IsOnline flag and the shared internet state must be true.
                // Either one being false stops the sync before the worker starts.
                if (IsOnline == false || !CommonParamter.Instance.GetInternetState)
                {
                    CustomMessageBox.Info("当前无网络连接,请检查网络!", "提示", "", null);
                    return;
                }

                // BackgroundWorker.RunWorkerAsync throws InvalidOperationException while the
                // worker is busy. A second click during a sync therefore shows a toast and returns
                // instead.
                if (this.mSysncBookWorker.IsBusy)
                {
                    MessageBus.Default.Send<ToastInfo>(new ToastInfo() { Content = "正在和服务器同步书本数据，请稍等。", IconType = ToastMessageIconType.Info });
                    return;
                }
                this.mSysncBookWorker.RunWorkerAsync();
                //埋点:学生手动点击同步按钮启动同步流程
                TrackerManager.Tracker.OnEvent(new EventActivity { ActionId = PointConstants.SC_EA_BTN_CLICK, Passive = this.TextbookID, FromPos = PointConstants.SUBSYSTEM_LOCATOR_TBREADING_WINDOW_CODE });
            }
            catch (Exception exp)
            {
                CustomMessageBox.Info("PDF同步数据出错!", "提示", "", null);
                LogHelper.Instance.Error("PDF同步数据出错!" + exp.ToString());
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread. An exception thrown by SysncBook is caught by the
        /// BackgroundWorker and passed to RunWorkerCompleted as e.Error.
        /// </summary>
        private void MSysncBookWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            this.SysncBook();
        }

        /// <summary>
        /// Only failures are handled here: they are logged and a message box is shown. A successful
        /// sync leaves its feedback to the badge and the transfer callbacks.
        /// </summary>
        private void MSysncBookWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LogHelper.Instance.Error("同步书本错误：" + e.Error.ToString());
                CustomMessageBox.Info("PDF同步数据出错!", "提示", "", null);
            }
        }

        /// <summary>
        /// 同步书本数据
        /// </summary>
        private void SysncBook()
        {
            // GettSyncRes returns a tuple: Item1 is the success flag, Item2 the resources to
            // upload, Item3 those to download, Item4 the FDF transfer info, and Item5 the bookmark
            // transfer info.
            var sysResult = this.GettSyncRes();
            if (sysResult == null || !sysResult.Item1)
            {
                // This runs on the worker thread, so the badge must be set through the dispatcher.
                // A failed or null result clears the badge and skips all transfers.
                base.Dispatcher.Invoke(new Action(() =>
                {
                    TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnSync.BadgeValue = 0;
                }));
                return;
            }

            // The badge starts at uploads plus downloads; for example, 2 + 3 gives 5. The
            // completion callbacks lower it, so it shows how many transfers are still pending.
            if (sysResult.Item2.Count + sysResult.Item3.Count > 0)
            {
                base.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnSync.BadgeValue = sysResult.Item2.Count + sysResult.Item3.Count;
                }));

                // Both calls only queue transfers on the shared lists and return. Completion is
                // reported later through the callbacks set inside them.
                this.SyncUploadUserReses(sysResult.Item2);
                this.SyncDownloadUserReses(sysResult.Item3);
            }

            // FDF and bookmark data are synced whether or not any resource transfers were queued
            // above.
            if (sysResult.Item4 != null)
            {
                this.SysFDFData(sysResult.Item4);
            }

            if (sysResult.Item5 != null)
            {
                this.SysBookmarkData(sysResult.Item5);
            }
        }

        /// <summary>
        /// 同步上传批注
        /// </summary>
        /// <param name="lstUserResMdl"></param>
        private void SyncUploadUserReses(List<UserResourceModel> lstUserResMdl)
        {
            // A null or empty list leaves the shared upload list and its callbacks untouched.
            if (lstUserResMdl != null && lstUserResMdl.Count > 0)
            {
                // The batch is kept so ResUploadAllFinished can build its list of IDs.
                // ResUploadAllFinished clears it again afterwards.
                mlstFinishedUpload = lstUserResMdl;

                // The upload list is a shared singleton. Clearing and then assigning the callbacks
                // replaces handlers left by an earlier batch. The failure callback is cleared and
                // not set again.
                SyncResourcesManager.Instance.LstUploadUserRes.TransferList.SingleIsFinishedCallBack = null;
                SyncResourcesManager.Instance.LstUploadUserRes.TransferList.AllIsFinishedCallBack = null;
                SyncResourcesManager.Instance.LstUploadUserRes.TransferList.SingleFailedCallback = null;
                SyncResourcesManager.Instance.LstUploadUserRes.TransferList.SingleIsFinishedCallBack = new TransferListHelper.SingleIsFinished(ResUploadIsFinished);
                SyncResourcesManager.Instance.LstUploadUserRes.TransferList.AllIsFinishedCallBack = new TransferListHelper.AllIsFinished(ResUploadAllFinished);
                foreach (var userResourceInfo in lstUserResMdl)
                {
                    string serverFilePath = SELMELIO.ZaldeNix.PathHelper.GetServerSaveDir(userResourceInfo.FilePath);             
                    string localFilePath = SELMELIO.ZaldeNix.PathHelper.GetConvertPath(userResourceInfo.FullPath);

                    // A resource whose ID is already being uploaded is skipped, so the same file
                    // is not queued twice. Its tracker event is skipped as well.
                    if (CommonHandle.CheckIsUploading(userResourceInfo.ID))
                    {
                        continue;
                    }
                    // The server path is derived from FilePath and the local path from FullPath;
                    // the two are converted by separate PathHelper methods.
                    SyncResourcesManager.Instance.LstUploadUserRes.UpLoadFile(localFilePath, serverFilePath, userResourceInfo, true);
                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = PointConstants.SC_EA_ANNO_UPLOAD,
                        Passive = userResourceInfo.ID,
                        FromPos = PointConstants.SUBSYSTEM_CLASS_CODE,
                    });
                }

                base.Dispatcher.BeginInvoke(new Action(() =>
                {
                }));
            }
        }

        /// <summary>
        /// 上传批注更新状态
        /// </summary>
        /// <param name="usermodel"></param>
        private void ResUploadIsFinished(TransferFileModel usermodel)
        {
            try
            {
                // This null check comes before the badge update, so a callback without a resource
                // does not lower the badge. The download callback lowers it first.
                if (usermodel == null || usermodel.UserRm == null)
                {
                    return;
                }
                base.Dispatcher.BeginInvoke(new Action(() =>
                {
                    TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnSync.BadgeValue = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnSync.BadgeValue - 1;
                }));
                // State is set to 100 and the single resource is posted as a JSON list under
                // "userReses". Only a "success" result sets PosType to 3 and writes the record to
                // the local database; otherwise nothing is stored locally.
                usermodel.UserRm.State = 100;
                var lstUser = new List<UserResourceModel>
                {
                    usermodel.UserRm
                };
                var jsonRes = this.mJsonOper.ListToJson<UserResourceModel>(lstUser);
                var parameInfo = new Dictionary<string, string>();
                parameInfo.Add("userReses", jsonRes);
                var resJson = this.mHttpOper.HttpPost(ConfigHelper.WebServerUrl + "/Resource/UpdateTransferFlg", parameInfo);
                var jsonModel = this.mJsonOper.JsonsDeserialize<ReturnJsonUserResourcesModel>(resJson);
                if (jsonModel != null && jsonModel.Result == "success")
                {
                    usermodel.UserRm.PosType = 3;
                    this.mUserResourceDA.UpdateUserRes(usermodel.UserRm);
                }
                // This tracker event is sent whether or not the server reported success.
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = PointConstants.SC_EA_ANNO_UPLOAD_SC,
                    Passive = usermodel.UserRm?.ID,
                    FromPos = PointConstants.SUBSYSTEM_CLASS_CODE,
                });
            }
            catch (Exception ep)
            {
                LogHelper.Instance.Error("上传批注更新状态数据近失败：" + ep.ToString());
            }
        }

        /// <summary>
        /// 所有批注都上传完成
        /// </summary>
        private void ResUploadAllFinished()
        {
            try
            {
                // IDs are joined with ';'. For example, IDs "a" and "b" give "a;b". A null or
                // empty batch gives an empty string.
                string fileIds = this.mlstFinishedUpload != null && this.mlstFinishedUpload.Count != 0 ? string.Join(";", this.mlstFinishedUpload?.Select(m => m.ID)) : "";
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = PointConstants.SC_EA_ANNO_UPLOAD_CMPT,
                    Passive = fileIds,
                    FromPos = PointConstants.SUBSYSTEM_CLASS_CODE,
                });
            }
            catch (Exception ep)
            {
                LogHelper.Instance.Error("上传批注更新sunbit消息失败：" + ep.ToString());
            }
            // The batch is cleared outside the try block, so it is reset even if the tracker call
            // throws.
            this.mlstFinishedUpload = null;
        }

        /// <summary>
        /// 同步下载所有批注
        /// </summary>
        /// <param name="lstUserResMdl"></param>
        /// <param name="bIsReloadResToPdf"></param>
        private void SyncDownloadUserReses(List<UserResourceModel> lstUserResMdl, bool bIsReloadResToPdf = true)
        {
            // Same callback replacement as the upload path on the shared download list. When
            // bIsReloadResToPdf is false, the all-finished callback stays null and no reload
            // follows the batch.
            if (lstUserResMdl != null && lstUserResMdl.Count > 0)
            {
                SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.SingleIsFinishedCallBack = null;
                SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.AllIsFinishedCallBack = null;
                SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.SingleIsFinishedCallBack = new TransferListHelper.SingleIsFinished(ResDownloadIsFinished);
                if (bIsReloadResToPdf)
                {
                    SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.AllIsFinishedCallBack = new TransferListHelper.AllIsFinished(ResDownloadAllFinished);
                }
                foreach (var userRes in lstUserResMdl)
                {
                    // The result tuple holds: Item1 the success flag, Item2 the server path, Item3
                    // the local folder, and Item4 a value passed through unchanged to
                    // DownLoadFile2Path.
                    var result = UserResourcesManager.Instance.GetUserResInfo(userRes, CommonParamter.Instance.LoginUserId);
                    if (!result.Item1)
                    {
                        // A resource without path info is skipped; the remaining ones are still
                        // queued.
                        continue;
                    }
                    var serverUserResPath = result.Item2;
                    var localUserResPath = result.Item3;
                    var chapDevice = result.Item4;
                    // The in-progress check uses the local folder plus the file name of the
                    // converted FilePath. For example, folder "X" and a FilePath ending in "f.pdf"
                    // give "X\f.pdf".
                    if (CommonHandle.CheckIsDownloading(Path.Combine(localUserResPath, Path.GetFileName(SELMELIO.ZaldeNix.PathHelper.GetConvertPath(userRes.FilePath)))))
                    {
                        continue;
                    }
                    SyncResourcesManager.Instance.LstDownloadUserRes.DownLoadFile2Path(serverUserResPath, localUserResPath, userRes, true, chapDevice);
                    TrackerManager.Tracker.OnEvent(new EventActivity
                    {
                        ActionId = PointConstants.SC_EA_ANNO_DWLOAD,
                        Passive = userRes.ID,
                        FromPos = PointConstants.SUBSYSTEM_CLASS_CODE,
                    });
                }
                // The badge is lowered by one in ResDownloadIsFinished for each finished download.
            }
        }

        /// <summary>
        /// 下载批注更新状态
        /// </summary>
        /// <param name="transFile"></param>
        private void ResDownloadIsFinished(TransferFileModel transFile)
        {
            try
            {
                // The badge is lowered before the null check, so every completion callback counts,
                // including one without a resource.
                Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnSync.BadgeValue = TextBookOperatorWin.SingleInstance().ucTextBookToolBar.imgBtnSync.BadgeValue - 1;
                }));
                if (transFile == null || transFile.UserRm == null)
                {
                    return;
                }

                transFile.UserRm.TbName = TextBookInfoDataHelper.GetTextBookName(transFile.UserRm.Tbid);
                // OriTreePos is comma-separated, and its second field is taken as the page number;
                // for example, "3,12" sets PageNum to 12. A non-numeric field makes
                // Convert.ToInt32 throw, the catch below logs it, and the record is not saved.
                if (!string.IsNullOrEmpty(transFile.UserRm.OriTreePos) && transFile.UserRm.OriTreePos.Split(',').Length >= 2)
                {
                    var resMdlPageNum = Convert.ToInt32(transFile.UserRm.OriTreePos.Split(',')[1]);
                    transFile.UserRm.PageNum = resMdlPageNum;
                }
                // The MD5 of the downloaded file is stored with PosType 3. The record is saved
                // with SaveUserRes, whereas the upload path uses UpdateUserRes.
                Md5Helper md5Helper = new Md5Helper();
                var strFileMd5 = md5Helper.GetFileMd5Value(transFile.UserRm.FullPath);
                transFile.UserRm.FileMd5 = strFileMd5;
                transFile.UserRm.PosType = 3;
                this.mUserResourceDA.SaveUserRes(transFile.UserRm);
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = PointConstants.SC_EA_ANNO_DWLOAD_SC,
                    Passive = transFile.UserRm?.ID,
                    FromPos = PointConstants.SUBSYSTEM_CLASS_CODE,
                });
            }
            catch (Exception ep)
            {
                LogHelper.Instance.Error("下载批注更新状态数据近失败：" + ep.ToString());
            }
        }

        /// <summary>
        /// 所有批注都下载完成
        /// </summary>
        private void ResDownloadAllFinished()
        {
            // Registered only when bIsReloadResToPdf is true, and called once the whole download
            // batch has finished.
            ReloadUserRes();
        }

        /// <summary>
        /// 同步下载FDF数据
        /// </summary>
        /// <param name="fdfTransferInfo"></param>
        /// <param name="isReloadFdfData"></param>
        private void SysFDFData(FDFInfoTransferModel fdfTransferInfo, bool isReloadFdfData = true)
        {
            // UploadFlg picks the direction. Each call creates its own UpLoadHelper or
            // DownloadHelper, so these callbacks do not touch the shared SyncResourcesManager
            // lists.
            if (fdfTransferInfo == null)
            {
                return;
            }

            // Set in exactly one of the two branches and sent in the single tracker event at the
            // end.
            string actionId = string.Empty;

            if (fdfTransferInfo.UploadFlg == true)
            {
                var uploadHelper = new UpLoadHelper();
                uploadHelper.TransferList.AllIsFinishedCallBack = new TransferListHelper.AllIsFinished(this.UploadFDFInfoFinish);
                // The FDF file path joins LocalFolder and FDFName with '/'. Its completion tracker
                // event comes from UploadFDFInfoFinish through AllIsFinishedCallBack.
                uploadHelper.UpLoadFile(fdfTransferInfo.LocalFolder + "/" + fdfTransferInfo.FDFName, fdfTransferInfo.UrlFloder, true);
                //上传批注数据
                uploadHelper.SyncUploadFile(fdfTransferInfo.FDFJsonFilePath, fdfTransferInfo.UrlFloder, true);

                actionId = PointConstants.SC_EA_LDF_UPLOAD;
            }
            else
            {
                var downloadHelper = new DownloadHelper();
                downloadHelper.TransferOperList.SingleIsFinishedCallBack = null;
                // With reload, the callback both restores the file's write time and reloads the
                // FDF data; without it, only the write time is restored.
                if (isReloadFdfData)
                {
                    downloadHelper.TransferOperList.SingleIsFinishedCallBack = new TransferListHelper.SingleIsFinished(this.FinishSyncAnnot);
                }
                else
                {
                    downloadHelper.TransferOperList.SingleIsFinishedCallBack = new TransferListHelper.SingleIsFinished(this.FinishSyncAnnotSetWriteTime);
                }
                // The server's LastWriteTime travels with the download, so the finish callback can
                // stamp the local file with it.
                downloadHelper.DownLoadFile2Path(fdfTransferInfo.UrlFloder + "/" + fdfTransferInfo.FDFName, (fdfTransferInfo.LocalFolder), fdfTransferInfo.LastWriteTime, true, false);

                actionId = PointConstants.SC_EA_LDF_DWLOAD;
            }
            // 数数采集
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = actionId,
                Passive = this.TextbookID,
                FromPos = PointConstants.SUBSYSTEM_CLASS_CODE,
            });
        }
        /// <summary>
        /// Sends the FDF-upload-complete tracker event once the FDF upload list finishes.
        /// </summary>
        private void UploadFDFInfoFinish()
        {
            TrackerManager.Tracker.OnEvent(new SELMELIO.DataAnalytics.Activity.EventActivity
            {
                ActionId = PointConstants.SC_EA_FDF_UPLOAD_CMPT,
                Passive = this.TextbookID,
                FromPos = PointConstants.SUBSYSTEM_CLASS_CODE,
            });
        }
        /// <summary>
        /// 完成批注同步，重新加载批注到PDF中，对所有当前打开和缓存的PDF进行本次同步
        /// </summary>
        /// <param name="transFile"></param>
        private void FinishSyncAnnot(TransferFileModel transFile)
        {
            try
            {
                // The write time is restored before the reload, so it is stamped even if
                // ReloadFDFData then throws into the catch below.
                this.FinishSyncAnnotSetWriteTime(transFile);
                this.ReloadFDFData(CommonParamter.Instance.LoginUserId, this.TextbookID);
                LogHelper.Instance.Info(DateTime.Now.ToString() + " 批注同步完成，上传日志!");
                TrackerManager.Tracker.OnEvent(new EventActivity
                {
                    ActionId = PointConstants.SC_EA_LDF_DWLOAD_CMPT,
                    Passive = this.TextbookID,
                    FromPos = PointConstants.SUBSYSTEM_CLASS_CODE,
                });
            }
            catch (Exception ep)
            {
                LogHelper.Instance.Error("批注同步完成,重新加载数据失败：" + ep.ToString());
            }
        }

        /// <summary>
        /// The target path is DestPath combined with FileName. A null transfer model is ignored.
        /// </summary>
        private void FinishSyncAnnotSetWriteTime(TransferFileModel transFile)
        {
            if (transFile != null)
            {
                this.SetFileWriteTime(Path.Combine(transFile.DestPath, transFile.FileName), transFile.LastWirteTime);
            }
        }

        /// <summary>
        /// Stamps a file with the given time text. A missing file, an empty string or text
        /// DateTime.TryParse rejects under the current culture makes it return silently; other
        /// errors are logged.
        /// </summary>
        private void SetFileWriteTime(string strFilePath, string strWriteTime)
        {
            try
            {
                if (System.IO.File.Exists(strFilePath) == false || string.IsNullOrEmpty(strWriteTime))
                {
                    return;
                }

                if (DateTime.TryParse(strWriteTime, out DateTime dtWriteTime) == false)
                {
                    return;
                }

                System.IO.FileInfo fileInfo = new System.IO.FileInfo(strFilePath);
                // Attributes are reset to Normal, which removes ReadOnly among others, before the
                // timestamp is written.
                fileInfo.Attributes = FileAttributes.Normal;
                fileInfo.LastWriteTime = dtWriteTime;
            }
            catch (Exception ep)
            {
                LogHelper.Instance.Error("批注同步时，设置下载文件的最后修改时间失败：" + ep.ToString());
            }
        }

        /// <summary>
        /// 同步书签数据
        /// </summary>
        /// <param name="bookmarTransferInfo"></param>
        private void SysBookmarkData(BookmarkTransferModel bookmarTransferInfo)
        {
            // Bookmarks are only ever uploaded. There is no download branch as there is for FDF
            // data.
            if (bookmarTransferInfo == null)
            {
                return;
            }

            var uploadHelper = new UpLoadHelper();
            uploadHelper.TransferList.SingleIsFinishedCallBack = new TransferListHelper.SingleIsFinished(this.FinishSyncBookmark);
            // The same CMARK_UPLOAD tracker event is sent here when the upload is queued, and
            // again from FinishSyncBookmark when the file finishes.
            uploadHelper.SyncUploadFile(bookmarTransferInfo.BookmarkJsonFilePath, bookmarTransferInfo.UrlFloder, true);
            //埋点:同步书签数据
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = PointConstants.SC_EA_CMARK_UPLOAD,
                Passive = this.TextbookID,
                FromPos = PointConstants.SUBSYSTEM_CLASS_CODE,
            });
        }

        /// <summary>
        /// Runs when the bookmark JSON upload finishes. It logs the completion and repeats the
        /// tracker event already sent at queue time.
        /// </summary>
        private void FinishSyncBookmark(TransferFileModel transFile)
        {
            LogHelper.Instance.Info("完成书签同步");
            //埋点:同步书签数据
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = PointConstants.SC_EA_CMARK_UPLOAD,
                Passive = this.TextbookID,
                FromPos = PointConstants.SUBSYSTEM_CLASS_CODE,
            });
        }

        /// <summary>
        /// 工具栏打包按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgBtnOutput_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no textbook open there is nothing to export, so the click is ignored.
                if (string.IsNullOrEmpty(TextbookID)) return;
                // The export dialog gets callbacks into this window for exporting FDF data by
                // index and for downloading user resources. ShowDialog blocks until it closes, and
                // the reading mode is then restored through the dispatcher.
                var viewEC = new ExportChapterUserReses()
                {
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    IsOnLine = this.IsOnline,
                    ExportFDFByIndexCallBack = new ExportFDFByIndex(this.ExportFDFbyIndex),
                    DownnloadUserResCallBack = new DownnloadUserRes(this.UserResourceDownload)
                };

                viewEC.Owner = this;
                viewEC.GetTextBookInfo(TextbookID, this.DicPageNumByIndex);
                viewEC.ShowDialog();
                base.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.SetTbReadingReadingMode();
                }));
            }
            catch (Exception ep)
            {
                LogHelper.Instance.Error("点击教材打包出错!" + ep.ToString());
            }
        }

        /// <summary>
        /// 工具栏导入按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ImgBtnInput_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only one import may run at a time, because the worker cannot be restarted while
                // it is busy.
                if (this.mImportResWorker.IsBusy)
                {
                    CustomMessageBox.Info("存在教材正在导入，请稍后操作", "提示", "", null);
                    return;
                }
                // Uses a WinForms dialog limited to a single .ppe file. Cancelling the dialog
                // returns before the worker starts.
                var openDialog = new System.Windows.Forms.OpenFileDialog();
                openDialog.Filter = "教材包(*.ppe)|*.ppe";
                openDialog.Multiselect = false;
                if (openDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    return;

                // The worker starts before the progress box opens. The box's ShowDialog then
                // blocks this handler until the box closes, and its cancel event is routed to
                // CancelExport.
                this.mImportResWorker.RunWorkerAsync(openDialog.FileName);

                this.mPrgBox = new ProgressBox();
                this.mPrgBox.Owner = this;
                this.mPrgBox.CancelEvent += new Action(this.CancelExport);
                this.mPrgBox.Title = "正在导入：" + openDialog.SafeFileName;
                this.mPrgBox.ShowDialog();
            }
            catch (Exception exp)
            {
                LogHelper.Instance.Error("导入教材出错!" + exp.ToString());
            }
        }

        #region 线程处理工具栏UI

        private void MImportResWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The argument is the chosen package path. If the file is missing, a message string is
            // set as e.Result for RunWorkerCompleted instead of throwing.
            var ppeFilePath = e.Argument as string;
            if (!System.IO.File.Exists(ppeFilePath))
            {
                e.Result = "教材资源包找不到！";
                return;
            }

            //导入教材包埋点
            TrackerManager.Tracker.OnEvent(new EventActivity
            {
                ActionId = PointConstants.SC_EA_PPE_IMPORT,
                Passive = this.TextbookID,
                FromPos = PointConstants.SUBSYSTEM_CLASS_CODE,
            });

            // A new manager is created for each import and kept in mPortBookOper. It receives this
            // worker's DoWorkEventArgs and callbacks for progress, FDF import, questions, adding
            // annotations and local resource info.
            mPortBookOper = new ImportUserResesManager();
            mPortBookOper.DoWorkerArg = e;
            mPortBookOper.SetProcessValueCallBack = new SetProcessValue(SetImportProgressValue);
            mPortBookOper.ImportFDFCallBack = new ImportFDF(this.ImportFDFbyIndex);
            mPortBookOper.ShowQuestionMessgaeCallBack = new ShowQuestionMessgae(this.ShowQuestionMessage);
            mPortBookOper.AddUserResCallBack = new AddUserRes(this.AddUserResAnnot);
            mPortBookOper.SetUserResLocalInfoCallBack = new SetUserResLocalInfo(this.SetUserResLocalInfo);

            // Called on the worker thread with the package path, the open textbook's ID and the
            // logged-in user's ID.
            mPortBookOper.ImportBookUserRes(ppeFilePath, this.TextbookID, CommonParamter.Instance.LoginUserId);
        }


        #endregion
    }
}
