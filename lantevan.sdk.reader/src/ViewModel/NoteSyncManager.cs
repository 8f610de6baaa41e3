/*
 * Keeps a user's notes for one textbook in step between the local store and the cloud. Callers
 * post a book ID to Start, and a single-worker dataflow queue runs InternalSync for each posted ID
 * one after another, so queued syncs never overlap. InternalSync fetches the cloud list and sorts
 * every note ID from both sides into upload, download or delete. It removes local records marked
 * for deletion, then uploads files and posts their metadata, then downloads files and saves their
 * records. Each file's MD5 is stored with its record so a later pass can tell whether the file
 * changed locally.
 */
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;
using Newtonsoft.Json;
using lantevan.sdk.utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks.Dataflow;

namespace lantevan.sdk.reader.ViewModel
{
    class NoteSyncManager
    {
        private SELMELIO.SelvaRa.Common.UpLoadHelper _uploadHelper = new SELMELIO.SelvaRa.Common.UpLoadHelper();
        private SELMELIO.SelvaRa.Common.DownloadHelper _downloadHelper = new SELMELIO.SelvaRa.Common.DownloadHelper();
        private UserResourceDataAccess mUserResourceDA = new UserResourceDataAccess();

        /// <summary>
        /// Instance builds one manager through the parameterless constructor on first access;
        /// Lazy's default mode makes that first creation thread-safe.
        /// </summary>
        private static readonly Lazy<NoteSyncManager> _singleton = new Lazy<NoteSyncManager>();
        /// <summary>
        /// Static and assigned in the constructor, so the queue exists once Instance has been read.
        /// </summary>
        private static ActionBlock<string> _syncQueue = null;

        public static NoteSyncManager Instance
        {
            get
            {
                return _singleton.Value;
            }
        }
        public NoteSyncManager()
        {
            // A parallelism of 1 means posted book IDs are processed one at a time in posting
            // order; posting the same ID twice runs two full syncs.
            _syncQueue = new ActionBlock<string>(new Action<string>(InternalSync), new ExecutionDataflowBlockOptions { MaxDegreeOfParallelism = 1 });

        }

        public void Start(string bookId)
        {

            // Post only queues the ID and returns; the sync itself runs later on the dataflow
            // worker.
            _syncQueue.Post(bookId);
        }

        private void InternalSync(string bookId)
        {
            try
            {
                // While a class is in session the whole sync is skipped.
                if (CommonParamter.Instance.CourseIsClassing)
                {
                    return;
                }

                // The lists are built before the token check below, so local deletions made inside
                // GetUserResList are already applied even if the method then returns.
                var lstSyncUserResou = GetUserResList(CommonParamter.Instance.LoginUserId, bookId);
                // On branch type 1, an invalid token stops the sync before any upload or download.
                if ((int)SdkConstants.PROJECT_BRANCH_TYPE == 1 && SdkConstants.IsTokenInvalid)
                {
                    SELMELIO.Logs.LogHelper.Instance.Error("登录已过期或在其它设备登录，请重新登录。");
                    return;
                }

                // Only the upload and download lists decide whether work runs here; the delete
                // list was already acted on inside GetUserResList.
                if (lstSyncUserResou.Item1.Count + lstSyncUserResou.Item2.Count > 0)
                {
                    // Uploads finish before downloads start.
                    SyncUploadUserReses(lstSyncUserResou.Item1);
                    SyncDownloadUserReses(lstSyncUserResou.Item2);

                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes, such as a DateTime.Parse failure on a ModifyTime,
                // ends this book's sync; the queue still moves on to the next posted ID.
                SELMELIO.Logs.LogHelper.Instance.Error("笔记同步失败：" + ex?.ToString());
            }
        }

        /// <summary>
        /// Returns (upload, download, deleted) lists, built from the union of cloud and local IDs.
        /// If the cloud fetch fails it returns empty lists and no local note is deleted.
        /// </summary>
        private Tuple<List<UserResourceModel>, List<UserResourceModel>, List<UserResourceModel>> GetUserResList(string userid, string tbid)
        {
            var lstUpResMdl = new List<UserResourceModel>();
            var lstDownResMdl = new List<UserResourceModel>();
            var lstDeleteResMdl = new List<UserResourceModel>();

            var userResCloudMdlList = GetUserNoteResCloud(userid, tbid);
            if (userResCloudMdlList == null)
            {
                return new Tuple<List<UserResourceModel>, List<UserResourceModel>, List<UserResourceModel>>(lstUpResMdl, lstDownResMdl, lstDeleteResMdl);
            }

            // A null local result counts as empty, so every cloud note lands on the download list.
            var userResLocalMdlList = mUserResourceDA.GetAllNotesByTbIdAndUserID(tbid, userid, "1") ?? new UserResourceModelList();

            var ResCloudlist = userResCloudMdlList.Select(a => a.ID).ToList();
            var ResLocallist = userResLocalMdlList.Select(a => a.ID).ToList();
            var idList = new List<string>();
            idList.AddRange(ResCloudlist);
            idList.AddRange(ResLocallist);
            // Distinct makes each ID visited once, even when it appears both in the cloud and
            // locally.
            var mergeList = idList.Distinct().ToList();
            var deleteids = new List<string>();

            foreach (var strid in mergeList)
            {
                UserResourceModel cloudModel = null;
                var cloudMatches = userResCloudMdlList.Where(a => a.ID == strid);
                if (cloudMatches != null && cloudMatches.Count() > 0)
                {
                    cloudModel = cloudMatches.FirstOrDefault();
                }
                UserResourceModel localModel = null;
                var localMatches = userResLocalMdlList.Where(a => a.ID == strid);
                if (localMatches != null && localMatches.Count() > 0)
                {
                    localModel = localMatches.FirstOrDefault();
                }
                if (cloudModel != null && localModel != null)
                {
                    // A local record with PosType 2 goes onto the download list as is, skipping
                    // the change and time checks.
                    if (localModel.PosType == 2)
                    {
                        lstDownResMdl.Add(localModel);
                        continue;
                    }
                    // When the file's hash differs, IsUserResChanged also sets
                    // localModel.ModifyTime to now, so a changed file gives a positive interval as
                    // well.
                    bool isChanged = IsUserResChanged(localModel);//如果资源内容改变 上传
                    var localModifyTime = DateTime.Parse(localModel.ModifyTime);
                    var cloudModifyTime = DateTime.Parse(cloudModel.ModifyTime);
                    // Example: local 10:05 and cloud 10:00 give a positive interval, so the note
                    // is uploaded; local 10:00 and cloud 10:05 give a negative one, so the cloud
                    // copy is downloaded; equal times with an unchanged file add it to no list.
                    var intervalTime = localModifyTime.Subtract(cloudModifyTime).Ticks;
                    if (isChanged || intervalTime > 0)
                    {
                        // The PosType change is made in memory only; ResUploadIsFinished persists
                        // it after a successful upload.
                        localModel.PosType = 3;
                        lstUpResMdl.Add(localModel);
                        continue;
                    }
                    else if (intervalTime < 0)
                    {
                        lstDownResMdl.Add(cloudModel);

                    }
                }
                else if (cloudModel != null)
                {
                    lstDownResMdl.Add(cloudModel);
                    continue;//本地没有的，就下载
                }
                else if (localModel != null)
                {
                    // A local-only record already at PosType 3 is taken as removed from the cloud
                    // and deleted; any other local-only record is uploaded as new.
                    if (localModel.PosType == 3)
                    {
                        if (!deleteids.Contains(localModel.ID))
                        {
                            deleteids.Add(localModel.ID);
                            lstDeleteResMdl.Add(localModel);//云端没有的资源
                        }
                    }
                    else
                    {
                        lstUpResMdl.Add(localModel);
                    }
                    continue;
                }

            }

            if (deleteids.Count > 0)
            {
                // Local records are deleted here, before any upload or download happens.
                mUserResourceDA.DelUserResByids(deleteids);
            }

            return new Tuple<List<UserResourceModel>, List<UserResourceModel>, List<UserResourceModel>>(lstUpResMdl, lstDownResMdl, lstDeleteResMdl);
        }

        /// <summary>
        /// 获取云端资源信息
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="tbid"></param>
        /// <returns></returns>
        private List<UserResourceModel> GetUserNoteResCloud(string userid, string tbid)
        {

            // Returning null makes GetUserResList return three empty lists, so nothing is synced
            // or deleted.
            if (CommonParamter.Instance.CourseIsClassing)
            {
                return null;
            }
            var userModelList = new List<UserResourceModel>(); ;
            string s = WebRequestHelper.HttpGetRequest(string.Format(WebApiConstants.LIST_RESOURCE_URL + "?userId={0}&tbId={1}&pvt_biz_type=1", userid, tbid), 30000, 0, false);
            var model = JsonHelper.Instance.JsonsDeserialize<UserResourceJsonModel>(s);

            // "110" is the success code; any other result, or a null parse, is logged and yields
            // null.
            if (model != null && model.Result == "110")
            {
                //获取用户资源成功
                if (model.UserResourcesList != null)
                {
                    // A successful reply with no list still returns an empty, non-null list, so
                    // local-only records at PosType 3 will be deleted.
                    userModelList.AddRange(model.UserResourcesList);
                }
            }
            else
            {
                //获取用户资源失败
                SELMELIO.Logs.LogHelper.Instance.Error("教材同步时，获取云端数据失败。");
                return null;
            }

            return userModelList;
        }


        /// <summary>
        /// 检查用户资源信息是否改变（文件MD5检测）
        /// </summary>
        /// <param name="userResMdl"></param>
        /// <returns></returns>
        private bool IsUserResChanged(UserResourceModel userResMdl)
        {
            bool isChanged = false;            

            if (userResMdl == null)
                return isChanged;

            try
            {
                var md5 = new Md5Helper();
                // Hashes the file at the converted path and compares it with the MD5 stored on the
                // record.
                string md5Value = md5.GetFileMd5Value(PathHelper.GetConvertPath(userResMdl.FullPath));
                if (md5Value != userResMdl.FileMd5)
                {
                    // These fields change only on the in-memory model; nothing is saved here.
                    userResMdl.FileMd5 = md5Value;
                    userResMdl.State = 100;
                    userResMdl.Modifier = CommonParamter.Instance.LoginUserId;
                    userResMdl.ModifierName = CommonParamter.Instance.UserShowName;
                    userResMdl.ModifyTime = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
                    isChanged = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged, and the note is then reported as unchanged.
                SELMELIO.Logs.LogHelper.Instance.Error("检查用户资源是否改变（文件MD5检测)（IsUserResChanged）出错：" + ex.Message);
            }

            return isChanged;
        }


        /// <summary>
        /// 同步上传资源
        /// </summary>
        public void SyncUploadUserReses(List<UserResourceModel> lstUserResMdl)
        {

            // A failed upload (Item1 false) skips only that note and leaves its stored record
            // alone.
            foreach (var userModel in lstUserResMdl)
            {
                var savePath = PathHelper.GetServerSaveDir(userModel.FilePath);
                var localpath = PathHelper.GetConvertPath(userModel.FullPath);
                // File content goes up first; its metadata is posted only after the upload
                // succeeds.
                var res = _uploadHelper.UploadFile3(localpath, savePath, "", (DeviceModel)null);
                if (res.Item1)
                {
                    ResUploadIsFinished(userModel);
                }


            }
        }

        /// <summary>
        /// 单个资源上传成功回调
        /// </summary>
        /// <param name="usermodel"></param>
        private void ResUploadIsFinished(UserResourceModel usermodel)
        {
            try
            {
                if (usermodel == null)
                    return;

                List<UserResourceModel> lstResMdl = new List<UserResourceModel>();
                lstResMdl.Add(usermodel);
                // The single record is sent as a one-element JSON list in the resList form field.
                string jsonPostData = JsonHelper.Instance.ListToJson(lstResMdl);

                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("resList", jsonPostData);
                string sReturn = WebRequestHelper.HttpPostRequest(WebApiConstants.SAVE_RESOURCE_URL, postData, 30000, 0, false, true);
                var model = JsonHelper.Instance.JsonsDeserialize<ReturnJsonUserResourcesModel>(sReturn);
                if (model != null && model.Result == "110")
                {
                    // Persisting PosType 3 marks the record as synced; if the cloud later stops
                    // listing it, GetUserResList deletes it locally.
                    usermodel.PosType = 3;
                    mUserResourceDA.UpdateUserRes(usermodel);
                }
                else
                {
                    SELMELIO.Logs.LogHelper.Instance.Error("同步上传用户资源提交数据失败，返回错误消息：" + sReturn + "。");
                }
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("教材同步每个资源上传成功回调失败[ResUploadIsFinished]！" + ex.ToString());
            }

        }

        /// <summary>
        /// 同步下载资源
        /// </summary>
        private void SyncDownloadUserReses(List<UserResourceModel> lstUserResMdl)
        {
            foreach (var userModel in lstUserResMdl)
            {
                // The tuple holds a success flag, the download URL and the local save path; a
                // false flag skips the note.
                var savelocalpath = UserResourcesManager.Instance.GetUserResInfo(userModel, CommonParamter.Instance.LoginUserId);
                if (savelocalpath.Item1)
                {                    
                    string url = savelocalpath.Item2;
                    string localPath = savelocalpath.Item3;

                    // The record is saved only when the download reports success.
                    var ret = _downloadHelper.DownLoadFile(url, localPath);
                    if (ret)
                    {
                        ResDownloadIsFinished(userModel);
                    }
                }

            }
        }

        /// <summary>
        /// 单个资源下载成功回调
        /// </summary>
        /// <param name="usermodel"></param>
        private void ResDownloadIsFinished(UserResourceModel usermodel)
        {
            try
            {
                if (usermodel == null)
                    return;

                string strTreePosText = "";
                usermodel.TbName = TextBookInfoDataHelper.Instance.GetTextBookName(usermodel.Tbid);
                if (!string.IsNullOrEmpty(usermodel.OriTreePos))
                {
                    // Example: an OriTreePos of "a,12" sets PageNum to 12; a non-numeric second
                    // field throws, the catch logs it, and the record is not saved.
                    if (usermodel.OriTreePos.Split(',').Length >= 2)
                    {
                        int pageNum = Convert.ToInt32(usermodel.OriTreePos.Split(',')[1]);
                        usermodel.PageNum = pageNum;
                    }
                }

                var md5 = new Md5Helper();
                // Despite its name, the variable holds the downloaded file's MD5; storing it lets
                // IsUserResChanged find a match on the next pass.
                strTreePosText = md5.GetFileMd5Value(PathHelper.GetConvertPath(usermodel.FullPath));

                usermodel.FileMd5 = strTreePosText;
                usermodel.PosType = 3;
                // The record is saved with PosType 3, the synced mark that GetUserResList checks
                // for local-only notes.
                mUserResourceDA.SaveUserRes(usermodel);


            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("教材同步每个资源下载完成回调失败[ResDownloadIsFinished]！" + ex?.ToString());
            }
        }
    }
}
