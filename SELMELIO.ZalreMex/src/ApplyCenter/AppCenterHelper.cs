/*
 * Downloads, records and deletes application-center tools for the logged-in user, and reports each
 * outcome to the embedded browser page by triggering jQuery window events. A download starts in
 * DownloadApplyTool. It marks the tool id as in progress in a locked list and hands the transfer
 * to a DownloadHelper, whose success and failure callbacks finish the job later. Each notify
 * method removes the id from that list again. On success the tool's rows are rewritten through the
 * two data-access objects, and DelApplyTool removes them and clears the tool folder. Tool ids are
 * used as folder names, so both entry points refuse ids that are not a single folder name.
 */
using SELMELIO.Cef;
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZaldeNix;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Xilium.CefGlue.WindowsForms;
using System.IO;
using System.Windows;

namespace SELMELIO.ZalreMex.ApplyCenter
{
    public class AppCenterHelper
    {
        #region 对象

        /// <summary>
        /// Guards mDowloadingLst, which is read and changed both in DownloadApplyTool and in the
        /// notify methods reached from the download callbacks.
        /// </summary>
        private object objLock = new object();

        #endregion

        #region 变量
        
        /// <summary>
        /// Ids of tools with a download in progress. An id is added only under objLock after a
        /// Contains check, so each id appears at most once. RemoveDownloadingId takes it out when
        /// either notification is sent.
        /// </summary>
        private List<string> mDowloadingLst = new List<string>();
        private JsonHelper mJsonHelper = new JsonHelper();
        private AppCenterStateDataAccess mAppCenterStateDA = new AppCenterStateDataAccess();
        private AppCenterDataAccess mAppCenterDA = new AppCenterDataAccess();

        #endregion

        #region 属性

        /// <summary>
        /// 获取或设置主界面的CefBrowser
        /// </summary>
        public CefWebBrowser MainBrowser{get;set;}

        #endregion

        #region 接口实例

        /// <summary>
        /// 下载应用工具
        /// </summary>
        /// <param name="applyCenterJson"></param>
        public void DownloadApplyTool(string applyCenterJson)
        {
            string addedId = null;
            try
            {
                AppCenterModel applyCenter = mJsonHelper.JsonsDeserialize<AppCenterModel>(applyCenterJson);
                // A null model or empty ApplyId is refused before anything is added to the
                // in-progress list, so the failure event goes out with an empty id and releases
                // nothing.
                if (applyCenter == null || string.IsNullOrEmpty(applyCenter.ApplyId))
                {
                    this.NotifyCefFailed(""); 
                    return;
                }

                // The id is later passed to UtilityHelper.GetApplyToolPath as a folder name, so
                // ids such as ".." or "a\b" are refused here.
                if (!IsSingleFolderName(applyCenter.ApplyId))
                {
                    this.NotifyCefFailed("");
                    return;
                }

                DownloadHelper dhp = new DownloadHelper();
                // Both callbacks end in NotifyCefSuccess or NotifyCefFailed, which release the id
                // claimed below.
                dhp.TransferOperList.SingleFailedCallback = DownloadApplyToolFailed;
                dhp.TransferOperList.SingleIsFinishedCallBack = DownloadApplyToolSuccess;

                string appToolImgPath = UtilityHelper.GetToolImagePath();

                lock (objLock)
                {
                    // A second request for an id that is already downloading only shows a message
                    // box. The page gets no failure event, and the running download keeps the id.
                    if (mDowloadingLst.Contains(applyCenter.ApplyId))
                    {
                        CustomMessageBox.Info("请稍后，正在下载当中...", "提示");
                        return;
                    }
                    //添加下载中的应用Id下载id
                    mDowloadingLst.Add(applyCenter.ApplyId);
                    addedId = applyCenter.ApplyId;
                }

                // For the interactive tool only its banner image is fetched, into the tool image
                // folder; the success callback still saves its rows.
                if (applyCenter.ApplyId == ApplicationConsts.INTERACTIVE_APPLY_ID)
                {
                    dhp.DownloadAppTool(applyCenter.BannerUrl, appToolImgPath, applyCenter, true, false);
                    return;
                }

                //下载应用的路径
                string applyToolFolder = UtilityHelper.GetApplyToolPath(applyCenter.ApplyId);
                dhp.DownloadAppTool(applyCenter.DownloadUrl, applyToolFolder, applyCenter, true, false);
            }
            catch (Exception ex)
            {
                // An exception here notifies with the id added to mDowloadingLst, if any, so it
                // is removed and later requests for it are not refused.
                this.NotifyCefFailed(addedId ?? ""); 
                LogHelper.Instance.Error("DownloadApplyTool error：" + ex.ToString());
            }
        }

        /// <summary>
        /// 下载应用工具成功
        /// </summary>
        /// <param name="transFile"></param>
        private void DownloadApplyToolSuccess(TransferFileModel transFile)
        {
            AppCenterModel applyCenter = transFile?.AppCenter;
            // Without a model the id is unknown, so the failure event carries an empty id and no
            // in-progress entry can be released here.
            if (applyCenter == null)
            {
                this.NotifyCefFailed("");
                return;
            }

            try
            {
                // Only the GGB tool is unpacked here. The file named by the last segment of
                // DownloadUrl is unzipped into the tool folder, and if that file is missing the
                // download counts as failed.
                if (applyCenter.ApplyId == ApplicationConsts.GGB_APPLY_ID)
                {
                    #region 解压，复制到工具图片所在的路径下

                    string applyToolFolder = UtilityHelper.GetApplyToolPath(applyCenter.ApplyId);
                    string downloadFile = Path.Combine(applyToolFolder, Path.GetFileName(applyCenter.DownloadUrl));
                    if (!File.Exists(downloadFile))
                    {
                        this.NotifyCefFailed(applyCenter.ApplyId);
                        return;
                    }
                    DotZipHelper.Decompression(downloadFile, applyToolFolder, false);

                    string appToolImgPath = UtilityHelper.GetToolImagePath();
                    // The tool's own "<id>.png" is copied to the tool image folder. A failure here
                    // is swallowed, so the download is still saved and reported as a success.
                    try
                    {
                        //复制GGB应用中的图片到配置的工具图片路径中
                        UtilityHelper.CopyFile(Path.Combine(applyToolFolder, string.Format("{0}.png", applyCenter.ApplyId)),
                            appToolImgPath, string.Format("{0}.png", applyCenter.ApplyId), false);
                    }
                    catch { }
                    #endregion
                }

                //保存下载应用状态数据
                if (this.SaveApplyCenterInfo(applyCenter))
                {
                    this.NotifyCefSuccess(applyCenter.ApplyId);
                }
                else
                {
                    this.NotifyCefFailed(applyCenter.ApplyId); 
                }
            }
            catch (Exception ex)
            {
                this.NotifyCefFailed(applyCenter.ApplyId); 
                LogHelper.Instance.Error("DownloadApplyToolSuccess error：" + ex.ToString());
            }
        }

        /// <summary>
        /// 下载应用工具失败
        /// </summary>
        /// <param name="transFile"></param>
        private void DownloadApplyToolFailed(TransferFileModel transFile)
        {
            // A null at either level yields a null id. EscapeScriptArg returns it unchanged, and
            // the concatenation turns it into an empty string argument.
            this.NotifyCefFailed(transFile?.AppCenter?.ApplyId);  
        }

        /// <summary>
        /// 通知CEF下载失败了
        /// </summary>
        /// <param name="applyId"></param>
        private void NotifyCefFailed(string applyId)
        {
            try
            {
                //移除下载Id
                RemoveDownloadingId(applyId);

                //通知前台页面下载到本地失败了
                string script = "$(window).triggerHandler('AppNotifyDownloadFailed','" + EscapeScriptArg(applyId) + "');";
                // The id is released before the script runs, so a failing script call still leaves
                // the tool free to be downloaded again; the exception is only logged.
                MainWindow.MainBrowser.ExecuteJavaScript(script, "", 0);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("NotifyCefFailed error：" + ex.ToString());
            }
        }

        /// <summary>
        /// 通知CEF下载成功了
        /// </summary>
        /// <param name="applyId"></param>
        private void NotifyCefSuccess(string applyId)
        {
            try
            {
                //移除下载Id
                RemoveDownloadingId(applyId);

                //通知前台页面下载到本地成功
                string script = "$(window).triggerHandler('AppNotifyDownloadSuccess','" + EscapeScriptArg(applyId) + "');";
                MainWindow.MainBrowser.ExecuteJavaScript(script, "", 0);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("NotifyCefSuccess error：" + ex.ToString());
            }
        }

        /// <summary>
        /// 转义脚本字符串参数
        /// </summary>
        private static string EscapeScriptArg(string value)
        {
            // Null and empty values are returned as they are; concatenated into the script, both
            // give an empty quoted argument.
            if (string.IsNullOrEmpty(value))
                return value;
            // Backslashes are doubled before quotes are escaped. In the other order, the backslash
            // added for a quote would itself be doubled and the quote would end the string again.
            // For example, a'b becomes a\'b inside the single-quoted JavaScript literal.
            return value.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// 判断应用Id是否为单级文件夹名称
        /// </summary>
        private static bool IsSingleFolderName(string applyId)
        {
            // "." and ".." contain no invalid file-name characters, so they are refused
            // explicitly.
            if (string.IsNullOrEmpty(applyId) || applyId == "." || applyId == "..")
                return false;
            // Path.GetInvalidFileNameChars includes the directory separators, so an id such as
            // "x/y" or "x\y" returns false.
            return applyId.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// 移除消失下载程序的Id
        /// </summary>
        private void RemoveDownloadingId(string applyId)
        {
            lock (objLock)
            {
                // Removing under objLock keeps the check-then-add in DownloadApplyTool consistent.
                // An id that is not in the list, including null or empty, is ignored.
                if (mDowloadingLst.Contains(applyId))
                {
                    mDowloadingLst.Remove(applyId);
                }
            }
        }

        /// <summary>
        /// 保存应用中心的相关信息
        /// </summary>
        /// <param name="applyCenter">应用中心工具实体</param>
        /// <returns>是否保存成功</returns>
        private bool SaveApplyCenterInfo(AppCenterModel applyCenter)
        {
            try
            {
                if (applyCenter == null)
                    return false;

                // Old rows for this tool are deleted before new ones are inserted, so a repeated
                // download replaces the stored data instead of adding a second copy. The tool row
                // is deleted by id alone, while the state row is deleted by id and user.
                string userId = CommonParamter.Instance.LoginUserId;

                //移除状态数据
                mAppCenterStateDA.DelApplyCenterStateData(applyCenter.ApplyId, userId);

                //删除应用中心工具数据
                mAppCenterDA.DelApplyCenterData(applyCenter.ApplyId);

                //插入应用中心工具数据
                mAppCenterDA.InsertApplyCenterData(applyCenter);

                //插入应用中心工具状态数据
                AppCenterStateModel applyCenterState = new AppCenterStateModel()
                {
                    ApplyId = applyCenter.ApplyId,
                    State = ConstTable.ApplyCenterState_Downloaded,
                    UserId = userId,
                    DownloadTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE)
                };
                mAppCenterStateDA.InsertApplyCenterStateData(applyCenterState);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("SaveApplyCenterInfo error：" + ex.ToString());
                // Any exception is logged and returns false; steps already done are not undone
                // here.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 删除应用工具
        /// </summary>
        /// <param name="applyId">应用工具Id</param>
        public void DelApplyTool(string applyId)
        {
            try
            {
                // An invalid id throws into the catch below, so the page receives the
                // delete-failed event.
                if (!IsSingleFolderName(applyId))
                {
                    throw new ArgumentException("applyId");
                }

                //获取状态数据
                string userId = CommonParamter.Instance.LoginUserId;
                // States are read before this user's row is deleted, so the count still includes
                // that row.
                List<AppCenterStateModel> applyCenterStateList = mAppCenterStateDA.GetApplyToolSate(applyId);

                //移除当前用户下载的状态数据
                mAppCenterStateDA.DelApplyCenterStateData(applyId, userId);

                // The tool row and folder are removed only when the earlier read returned null or
                // exactly one row; with two or more rows they are kept.
                if (applyCenterStateList == null || applyCenterStateList.Count == 1)
                {
                    //删除应用中心工具数据中相应的项
                    mAppCenterDA.DelApplyCenterData(applyId);

                    string strFolder = UtilityHelper.GetApplyToolPath(applyId);
                    // Folder deletion runs on a background task and its errors are only logged.
                    // The success event is therefore sent before the files are gone, and whether
                    // or not they are removed.
                    TaskEx.Run(() =>
                    {
                        try
                        {
                            UtilityHelper.DelDirFiles(strFolder);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Instance.Error("Old版应用中心-删除工具文件夹error：" + ex.ToString());
                        }
                    });
                    //文件夹内删文件耗时，开个task 线程处理
                }

                //通知前台页面删除成功
                try
                {
                    string script = "$(window).triggerHandler('AppNotifyDeleteSuccess','" + EscapeScriptArg(applyId) + "');";
                    // Script failures are swallowed, so they cannot turn a completed delete into
                    // the failure path.
                    MainWindow.MainBrowser.ExecuteJavaScript(script, "", 0);
                }
                catch { }
            }
            catch (Exception ex)
            {
                //通知前台页面删除失败了
                try
                {
                    string script = "$(window).triggerHandler('AppNotifyDeleteFailed','" + EscapeScriptArg(applyId) + "');";
                    MainWindow.MainBrowser.ExecuteJavaScript(script, "", 0);
                }
                catch {    }

                LogHelper.Instance.Error("DelApplyTool error：" + ex.ToString());
            }
        }

        #endregion
    }
}
