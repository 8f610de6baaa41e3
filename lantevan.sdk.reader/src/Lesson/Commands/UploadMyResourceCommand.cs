/*
 * Uploads one user resource to the media server and, once the transfer finishes, registers it on
 * the web server and in the local store. UpdateResource shows the shared download window and hands
 * the upload to SyncResourcesManager's transfer list. That list later calls ResUploadIsFinished,
 * which posts a notice to the window, saves the record through resuser/save.json and reports the
 * outcome through UploadedHandler. The transfer callbacks are set on the shared list on each
 * upload, so the most recent command's handler is the one that runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.View;
using SELMELIO.LantevanUtility;
using SELMELIO.Windows;
using Newtonsoft.Json;

namespace lantevan.sdk.reader.Lesson.Commands
{
    public class UploadMyResourceCommand
    {
        /// <summary>
        /// Owner for the window and the message boxes; it defaults to the application's main window
        /// at the time the command is created.
        /// </summary>
        public Window Onwer { get; set; } = Application.Current.MainWindow;
        /// <summary>
        /// Called after each finished upload with whether the server save succeeded and the
        /// resource; a failed save still calls it, with false.
        /// </summary>
        public Action<bool, UserResourceModel> UploadedHandler;
        /// <summary>
        /// 更新资源(保存到我的资源后的同步操作)
        /// </summary>
        /// <param name="uploadResouce"></param>
        public void UpdateResource(UserResourceModel uploadResouce)
        {
            // Errors raised while opening the window or starting the upload are logged and shown
            // to the user as a failure box.
            try
            {
                var downloadWindow = DownloadResourcesWindow.GetInstance();
                downloadWindow.ShowTranslateWindow(Onwer);
                downloadWindow.uploadrbtn.IsChecked = true;
                // 上传到流媒体服务器（同步）
                SyncUploadUserReses(uploadResouce, downloadWindow.NotifyChange);

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("同步资源(btnUpdateResource_Click)出错：" + ex);
                CustomMessageBox.Info("同步失败！", owner: Onwer, windowStartupLocation: WindowStartupLocation.CenterOwner);
            }
        }
        /// <summary>
        /// 上传资源到云端
        /// </summary>
        /// <param name="uploadUserRes"></param>
        /// <param name="notifyChange"></param>
        private void SyncUploadUserReses(UserResourceModel uploadUserRes, NotifyInfo notifyChange = null)
        {
            // Replaces the finished handler and clears the failure and all-done handlers on the
            // shared transfer list, so any handlers set there earlier no longer fire.
            SyncResourcesManager.Instance.LstUploadUserRes.TransferList.
                SingleIsFinishedCallBack =
                new TransferListHelper.SingleIsFinished(ResUploadIsFinished);
            SyncResourcesManager.Instance.LstUploadUserRes.TransferList.
                SingleFailedCallback = null;
            SyncResourcesManager.Instance.LstUploadUserRes.TransferList.
                AllIsFinishedCallBack = null;
            // When the resource is already uploading, the window restarts that upload; the file is
            // then still passed to UpLoadFile below.
            if (CommonHandle.CheckIsUploading(uploadUserRes.ID))
            {
                DownloadResourcesWindow.GetInstance().ReStartUpload(uploadUserRes.ID);
            }
            string serverSaveDir = PathHelper.GetServerSaveDir(uploadUserRes.FilePath);
            string convertPath = PathHelper.GetConvertPath(uploadUserRes.FullPath);
            // Sends the converted local path to the server directory derived from the resource's
            // FilePath and passes notifyChange along.
            SyncResourcesManager.Instance.LstUploadUserRes.UpLoadFile(convertPath,//本地文件夹路径
                serverSaveDir, //服务器文件名（临时ID码）
                uploadUserRes, true, notifyChange);

        }

        private void ResUploadIsFinished(TransferFileModel usermodel)
        {
            if (usermodel == null) return;
            // BeginInvoke queues the window update on the UI thread without waiting, so the server
            // save below may run before it.
            Application.Current.Dispatcher.BeginInvoke((Action)delegate
            {
                DownloadResourcesWindow.GetInstance().NotifyUploadIsFinished(usermodel);
            });
            bool isOk = true;
            if (!this.SyncUploadUserResInfo(usermodel.UserRm))//保存到服务器
            {
                CustomMessageBox.Info("同步失败！", owner: Onwer,
                    windowStartupLocation: WindowStartupLocation.CenterOwner);
                isOk = false;
            }
            UploadedHandler?.Invoke(isOk, usermodel.UserRm);
        }

        /// <summary>
        /// 保存我的上传资源
        /// </summary>
        private bool SyncUploadUserResInfo(UserResourceModel userResMdl)
        {
            bool isSuccess = false;
            try
            {
                if (userResMdl == null)
                {
                    return isSuccess;
                }
                int userResState = userResMdl.State;
                // The record is sent with State 100, and the previous value is kept so it can be
                // restored if the server does not accept it.
                userResMdl.State = 100;
                List<UserResourceModel> lstUserRes = new List<UserResourceModel>();
                lstUserRes.Add(userResMdl);
                // The server takes a JSON array under the form field resList; here the array holds
                // a single item.
                string paramList = JsonConvert.SerializeObject(lstUserRes);
                Dictionary<string, string> paramDict = new Dictionary<string, string>();
                paramDict.Add("resList", paramList);
                var resultJson = WebRequestHelper.HttpPostRequest("resuser/save.json", paramDict);
                ReturnJsonUserResourcesModel result = JsonConvert.DeserializeObject<ReturnJsonUserResourcesModel>(resultJson);
                // Only a Result of "110" counts as success. In that case PosType becomes 3 and the
                // local record is updated with both new values.
                if (result != null && result.Result == "110")
                {
                    userResMdl.PosType = 3;
                    UserResourceDataAccess ur = new UserResourceDataAccess();
                    ur.UpdateUserRes(userResMdl);
                    isSuccess = true;
                }
                else
                {
                    userResMdl.State = userResState;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a reply that cannot be parsed, is logged and reported
                // as false.
                LogHelper.Instance.Error(ex.ToString());
            }
            return isSuccess;
        }
    }
}
