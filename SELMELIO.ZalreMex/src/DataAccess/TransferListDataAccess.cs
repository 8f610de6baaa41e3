/*
 * Works out, for one user and one textbook, which user resources, annotation file info and
 * bookmarks must go up to the server or come down from it, by comparing the local copies with what
 * the web servers return. GetSyncBookData runs three comparisons in order (resources, the FDF
 * annotation file, bookmarks) and bundles their results with one flag saying whether any work
 * exists. Resources are merged by ID, using position type, a content hash check and modify time.
 * The FDF file's last-write time is compared with the server's Annot.json entry. Bookmarks are
 * merged newest-wins and the merged list replaces the local bookmark table. Annot.json and
 * BookMark.json files are written into the local annotation folder only when something is to be
 * uploaded.
 */
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.DataAccess
{
    /// <summary>
    /// 存放等待上传/下载的资料的数据的列表
    /// </summary>
    public class TransferListDataAccess
    {
        /// <summary>
        /// Http 辅助类
        /// </summary>
        private HttpHelper httpHelper;

        /// <summary>
        /// json 辅助类
        /// </summary>
        private JsonHelper jsonHelper;

        /// <summary>
        /// 文件上传
        /// </summary>
        private UpLoadHelper uploadhelper;

        /// <summary>
        /// 文件下载
        /// </summary>
        private DownloadHelper downloadhelper;

        /// <summary>
        /// MD5计算类
        /// </summary>
        private Md5Helper mMd5Oper = null;

        /// <summary>
        /// 课本标注文件名
        /// </summary>
        private string mTextBookAnnotFileName;

        /// <summary>
        /// 课本书签文件名
        /// </summary>
        private string mTextBookMarkFileName;

        /// <summary>
        /// 课本笔记文件名
        /// </summary>
        private string mTextBookNoteFileName;

        /// <summary>
        /// 用户资料数据类
        /// </summary>
        private UserResourceDataAccess userResDA;

        /// <summary>
        /// 标注Json文件下载完成事件
        /// </summary>
        public event EventHandler FinishSyncAnnotAndNote;

        /// <summary>
        /// 书签下载完成事件
        /// </summary>
        public event EventHandler FinishSyncBookmark;

        /// <summary>
        /// 需要同步的用户资料列表
        /// </summary>
        private List<UserResourceModel> mUpdataUserResourcesList;

        /// <summary>
        /// 需要同步的用户资料列表
        /// </summary>
        public List<UserResourceModel> UpdataUserResourcesList
        {
            get
            {
                return mUpdataUserResourcesList;
            }
            set
            {
                mUpdataUserResourcesList = value;
            }
        }

        /// <summary>
        /// 需要同步的用户资料列表
        /// </summary>
        private List<UserResourceModel> mDownLoadUserResourcesList;

        /// <summary>
        /// 需要同步的用户资料列表
        /// </summary>
        public List<UserResourceModel> DownLoadUserResourcesList
        {
            get
            {
                return mDownLoadUserResourcesList;
            }
            set
            {
                mDownLoadUserResourcesList = value;
            }
        }

        /// <summary>
        /// 上传的批注痕迹列表
        /// </summary>
        private List<AnnotInfoModel> mUpLoadFdfList;

        /// <summary>
        /// 上传的批注痕迹列表
        /// </summary>
        public List<AnnotInfoModel> UpLoadFdfList
        {
            get { return mUpLoadFdfList; }
            set { mUpLoadFdfList = value; }
        }

        /// <summary>
        /// 下载的批注痕迹列表
        /// </summary>
        private List<AnnotInfoModel> mDownLoadFdfList;

        /// <summary>
        /// 下载的批注痕迹列表
        /// </summary>
        public List<AnnotInfoModel> DownLoadFdfList
        {
            get { return mDownLoadFdfList; }
            set { mDownLoadFdfList = value; }
        }

        /// <summary>
        /// 需要同步的批注信息
        /// </summary>
        private List<AnnotInfoModel> mSyncAnnotList;

        /// <summary>
        /// 需要同步的批注信息
        /// </summary>
        public List<AnnotInfoModel> SyncAnnotList
        {
            get
            {
                return mSyncAnnotList;
            }
            set
            {
                mSyncAnnotList = value;
            }
        }

        /// <summary>
        /// 需要同步的书签列表
        /// </summary>
        private List<BookMarkModel> mSyncBookMarkList;

        /// <summary>
        /// 需要同步的书签列表
        /// </summary>
        public List<BookMarkModel> SyncBookMarkList
        {
            get
            {
                return mSyncBookMarkList;
            }
            set
            {
                mSyncBookMarkList = value;
            }
        }

        /// <summary>
        /// 需要同步的笔记列表
        /// </summary>
        private List<NoteModel> mSyncNoteList;

        /// <summary>
        /// 需要同步的笔记列表
        /// </summary>
        public List<NoteModel> SyncNoteList
        {
            get
            {
                return mSyncNoteList;
            }
            set
            {
                mSyncNoteList = value;
            }
        }

        /// <summary>
        /// 对比本地和云端数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="userid"></param>
        /// <param name="tbid"></param>
        /// <returns>需要同步后返回true,不需要返回false</returns>
        public Tuple<bool, List<UserResourceModel>, List<UserResourceModel>,
            FDFInfoTransferModel, BookmarkTransferModel>
            GetSyncBookData(string url, string userid, string tbid)
        {
            // A null resource ID makes both sides list every resource of the textbook. An
            // exception from the server lookup is not caught here, so it ends this whole call
            // before the FDF and bookmark steps run. The resource step can also delete local
            // records, and the bookmark step rewrites the local bookmark table, so this call is
            // not read-only.
            var userResTuple = GetUserResList(userid, tbid, null);

            // Null means either that nothing needs syncing or that a server reply could not be
            // read; both cases count as no FDF work below.
            FDFInfoTransferModel fDFInfoTransferModel =
                GetSyncFDFData(url, tbid, userid);

            BookmarkTransferModel bookMarkTransferModel =
                GetSyncBookmarkData(url, tbid, userid);

            // The flag is true when any of the four parts has work; for example, empty upload and
            // download lists with a null FDF result but a non-null bookmark result still give
            // true.
            bool syncFalg = false;
            if (userResTuple.Item1.Count > 0
                || userResTuple.Item2.Count > 0
                || fDFInfoTransferModel != null
                || bookMarkTransferModel != null)
            {
                syncFalg = true;
            }

            // The resource tuple is read in its own order: Item1 is the upload list and Item2 the
            // download list.
            return Tuple.Create(syncFalg,
                userResTuple.Item1,
                userResTuple.Item2,
                fDFInfoTransferModel,
                bookMarkTransferModel);
        }

        /// <summary>
        /// 获取用户资料列表
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="tbid"></param>
        /// <returns></returns>
        public Tuple<List<UserResourceModel>, List<UserResourceModel>> GetUserResList(string userid, string tbid, string strUserResID = null)
        {
            // Filled by the merge below and returned as (upload, download).
            List<UserResourceModel> lstDownloadUserRes = new List<UserResourceModel>();
            List<UserResourceModel> lstUploadUserRes = new List<UserResourceModel>();

            //云端用户资料列表
            List<UserResourceModel> userResCloudList = null;

            // With a resource ID only that single resource is fetched from the server and from the
            // local store; otherwise the whole textbook is listed for the user.
            if (!string.IsNullOrEmpty(strUserResID))
            {
                userResCloudList = GetUserResCloudByResID(userid, strUserResID);
            }
            else
            {
                userResCloudList = GetUserResCloud(userid, tbid);
            }

            // A null list is replaced by an empty one, so every local record is then treated as
            // local-only.
            if (null == userResCloudList)
            {
                userResCloudList = new List<UserResourceModel>();
            }

            //客户端用户资料列表
            UserResourceModelList userResLocalList = null;

            if (!string.IsNullOrEmpty(strUserResID))
            {
                // A missing local record leaves the local list null, which becomes empty below.
                var userRes = userResDA.GetUserResourcesById(strUserResID);
                if (null != userRes)
                {
                    userResLocalList = new UserResourceModelList();
                    userResLocalList.Add(userRes);
                }
            }
            else
            {
                userResLocalList = userResDA.GetAllUserResourcesByTbIdAndUserID(tbid, userid);
            }

            if (null == userResLocalList)
            {
                userResLocalList = new UserResourceModelList();
            }

            //把两个表的资料id放进一个列表里
            var cloudResIDs = userResCloudList.Select(t => t.ID).ToList();
            var localResIDs = userResLocalList.Select(t => t.ID).ToList();
            // Both ID sets are joined and made distinct so each ID is decided once; for example,
            // server IDs {A, B} and local IDs {B, C} give A, B and C, with B compared on both
            // sides.
            List<string> allUserResIDs = new List<string>();
            allUserResIDs.AddRange(cloudResIDs);
            allUserResIDs.AddRange(localResIDs);

            //去重
            var distinctList = allUserResIDs.Distinct().ToList();

            //保存本地丢失文件路径、需要删除的资料ID
            List<string> delUserResIDs = new List<string>();

            //对比本地与云端资料内容
            foreach (var strid in distinctList)
            {
                // Only the first record with a given ID on each side is used; any further record
                // with the same ID is ignored.
                UserResourceModel userResCloudMdl = null;

                //取云端同一ID的资料列表
                var userResCloudMdlLst = userResCloudList.Where(t => t.ID == strid);
                if (null != userResCloudMdlLst
                    && userResCloudMdlLst.Count() > 0)
                {
                    userResCloudMdl = userResCloudMdlLst.FirstOrDefault();
                }

                //取本地同一ID的资料列表
                UserResourceModel userResClientMdl = null;

                var userResClientMdlLst = userResLocalList.Where(t => t.ID == strid);
                if (null != userResClientMdlLst
                    && userResClientMdlLst.Count() > 0)
                {
                    userResClientMdl = userResClientMdlLst.FirstOrDefault();
                }

                // Present on both sides: the choice depends on the local record's position type,
                // its content hash and the two modify times.
                if (null != userResClientMdl && null != userResCloudMdl)
                {
                    // For PosType 2 the local record, not the server one, goes to the download
                    // list whatever the times say.
                    if (userResClientMdl.PosType == 2)
                    {
                        lstDownloadUserRes.Add(userResClientMdl);
                    }
                    else
                    {
                        //判断本地资料是否被修改过(电脑端资料删除时，平板端可能没有打开，但是修改时间即删除时间
                        //云端的时间会被当成服务器时间，所以需要修改本地资料修改时间进行比较。)
                        bool ischange = IsUserResChanged(userResClientMdl);

                        // IsUserResChanged has already run and, when the file hash differs, has
                        // reset the local ModifyTime to now, so this comparison sees the new time.
                        // ModifyTime is compared as text, so it follows time order only when both
                        // sides use the same fixed-width format.
                        int llCompareTime = userResClientMdl.ModifyTime.CompareTo(userResCloudMdl.ModifyTime);

                        // A changed file or a later local time uploads the local record; an
                        // earlier local time downloads the server record; equal times with no
                        // change put the resource in neither list.
                        if (ischange || llCompareTime > 0)
                        {
                            lstUploadUserRes.Add(userResClientMdl);
                        }
                        else if (llCompareTime < 0)
                        {
                            lstDownloadUserRes.Add(userResCloudMdl);
                        }
                    }
                }
                else if (null != userResCloudMdl)
                {
                    // Only on the server: downloaded.
                    lstDownloadUserRes.Add(userResCloudMdl);
                }
                else if (null != userResClientMdl)
                {
                    if (userResClientMdl.PosType == 3) //删除丢失文件路径的资料
                    {
                        // The check keeps each ID in the delete list at most once.
                        if (!delUserResIDs.Contains(userResClientMdl.ID))
                        {
                            delUserResIDs.Add(userResClientMdl.ID);
                        }
                    }
                    else
                    {
                        // Only local with any other position type: uploaded.
                        lstUploadUserRes.Add(userResClientMdl);
                    }
                }
            }

            //删除丢失文件路径资料
            if (delUserResIDs.Count > 0)
            {
                // All queued IDs are deleted in one call after every ID has been decided; these
                // records appear in neither returned list.
                userResDA.DelUserResByids(delUserResIDs);
            }

            // Upload comes first and download second; callers rely on this order.
            return Tuple.Create<List<UserResourceModel>, List<UserResourceModel>>(lstUploadUserRes, lstDownloadUserRes);
        }

        /// <summary>
        /// 获取同步Fdf信息的Json文件的路径
        /// </summary>
        /// <param name="url"></param>
        /// <param name="tbid"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public FDFInfoTransferModel GetSyncFDFData(string url, string tbid, string userid)
        {
            // Filled step by step and returned only when the file needs to move one way or the
            // other.
            FDFInfoTransferModel fDFInfoTransferModel = new FDFInfoTransferModel();

            //平板目录下Fdf文件目录
            string localBaseFolder
                    = SELMELIO.ZaldeNix.UtilityHelper.GetAnnotFolderPath(
                        userid,
                        tbid);

            // The FDF file is named after the textbook id, so tbid "T1" gives "T1.fdf" inside the
            // user's annotation folder for that textbook.
            string strFDFName = tbid + ".fdf";

            //本地Fdf文件路径
            string strLocalFDF = Path.Combine(localBaseFolder, strFDFName);

            //获取本地Fdf文件信息
            List<AnnotInfoModel> localList = GetLocalFdfInfo(strLocalFDF);

            // GetLocalFdfInfo gives null for a missing file and otherwise a one-entry list, so
            // localmodel stays null only when there is no local file.
            AnnotInfoModel localmodel = null;
            if (null != localList && localList.Count > 0)
            {
                localmodel = localList[0];
            }

            AnnotInfoModel webmodel = null;

            //取云端获取Fdf文件信息
            foreach (string strUri in RequestUrls.GetWebSrvUrls(SELMELIO.Models.DeviceFlags.FlgZj, true))
            {
                // Each server address is tried in turn and webmodel is overwritten on every
                // success, so the last server's answer wins; an exception from any server ends the
                // method at once with null, even after earlier servers answered.
                try
                {
                    // The address is server + url + "/" + "Annot.json"; for example, url "a/b"
                    // asks for ".../a/b/Annot.json" on each server.
                    string strJsoninfo = httpHelper.HttpGet(strUri + url + "/" + mTextBookAnnotFileName);
                    List<AnnotInfoModel> infoModelList = jsonHelper.JSONStringToList<AnnotInfoModel>(strJsoninfo);
                    // The entry is picked by FDF name, ignoring case under the current culture; no
                    // matching entry, or a null parsed list, leaves webmodel null.
                    webmodel = infoModelList?.Where(t => strFDFName.Equals(t.FDFName, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
                }
                catch (Exception ex)
                {
                    // A reply that cannot be read leaves the FDF out of this sync.
                    LogHelper.Instance.Error(ex);
                    return null;
                }
            }

            //平板Json文件路径
            string localJsonPath = Path.Combine(localBaseFolder, mTextBookAnnotFileName);

            // Set before the branches so every non-null result carries the file name and local
            // folder.
            fDFInfoTransferModel.FDFName = strFDFName;
            fDFInfoTransferModel.LocalFolder = localBaseFolder;

            if (null != localmodel && null != webmodel)
            {
                // The times are compared as text: the local one comes from the file's last-write
                // time in the application's date format, the server one as stored in Annot.json.
                int i = localmodel.LastModifyTime.CompareTo(webmodel.LastModifyTime);
                if (i > 0) //平板修改时间更为晚
                {
                    // Local file is newer: its info is saved as a one-element list to Annot.json
                    // in the local folder, replacing any old file, and that path is handed on for
                    // upload.
                    fDFInfoTransferModel.UploadFlg = true;
                    fDFInfoTransferModel.UrlFloder = url;

                    List<AnnotInfoModel> lstAInfo = new List<AnnotInfoModel>();
                    lstAInfo.Add(localmodel);
                    string strJson = jsonHelper.ListToJson(lstAInfo);
                    WriteJsonFiles(strJson, localJsonPath);
                    fDFInfoTransferModel.FDFJsonFilePath = localJsonPath;

                    return fDFInfoTransferModel;
                }
                else if (i < 0) //电脑修改时间晚
                {
                    // Server copy is newer: the result marks a download and carries the server's
                    // modify time in LastWriteTime.
                    fDFInfoTransferModel.UploadFlg = false;
                    fDFInfoTransferModel.UrlFloder = url;
                    fDFInfoTransferModel.LastWriteTime = webmodel.LastModifyTime;
                    return fDFInfoTransferModel;
                }
                else
                {
                    // Equal times: nothing to move, so null.
                    return null;
                }
            }
            else if (null != localmodel) //本地含有Fdf文件，而云端没有
            {
                // Only the local file exists: handled like the newer-local case, writing
                // Annot.json for upload.
                fDFInfoTransferModel.UploadFlg = true;
                fDFInfoTransferModel.UrlFloder = url;

                List<AnnotInfoModel> lstAInfo = new List<AnnotInfoModel>();
                lstAInfo.Add(localmodel);
                string strJson = jsonHelper.ListToJson(lstAInfo);
                WriteJsonFiles(strJson, localJsonPath);
                fDFInfoTransferModel.FDFJsonFilePath = localJsonPath;

                return fDFInfoTransferModel;
            }
            else if (null != webmodel) //本地没有Fdf文件，而云端有
            {
                // Only the server has the file: a download is marked, and LastWriteTime is left at
                // its default because no local time is compared.
                fDFInfoTransferModel.UploadFlg = false;
                fDFInfoTransferModel.UrlFloder = url;
                return fDFInfoTransferModel;
            }
            else //都没有的话不需要同步
            {
                return null;
            }
        }

        /// <summary>
        /// 获取书签同步数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="tbid"></param>
        /// <param name="userid"></param>
        /// <returns></returns>
        public BookmarkTransferModel GetSyncBookmarkData(string url, string tbid, string userid)
        {
            // A new data-access object is made for each call; it both reads and rewrites the local
            // bookmarks.
            BookmarkDataAccess bookMarkDA = new BookmarkDataAccess();

            //平板用户书签列表
            List<BookMarkModel> localBookMarkList = null;
            // Local bookmarks for this textbook and user; a null result becomes an empty list
            // below.
            BookMarkModelList bookMarkLst = bookMarkDA.GetBookMarkByTbid(tbid, userid);
            if (null != bookMarkLst)
            {
                localBookMarkList = bookMarkLst.ToList();
            }

            //平板Json文件目录
            string localJsonPath =
                Path.Combine(
                    SELMELIO.ZaldeNix.UtilityHelper.GetAnnotFolderPath(
                    userid,
                    tbid),
                     mTextBookMarkFileName);

            //云端用户书签列表
            List<BookMarkModel> cloudBookMarkList = null;

            // As with the annotations, the last server that answers supplies the cloud list. If
            // every server fails, the cloud list is empty and the local bookmarks are kept as they
            // are. A reply that cannot be read leaves the bookmarks out of this sync.
            foreach (string strUri in RequestUrls.GetWebSrvUrls(SELMELIO.Models.DeviceFlags.FlgZj, true))
            {
                try
                {
                    // The address is server + url + "/BookMark.json"; each successful answer
                    // replaces the list from the previous server.
                    string strClJsonMark = httpHelper.HttpGet(strUri + url + "/" + mTextBookMarkFileName);
                    cloudBookMarkList = jsonHelper.JSONStringToList<BookMarkModel>(strClJsonMark);
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                    return null;
                }
            }

            // Null lists are replaced by empty ones so the merge below needs no null checks.
            if (null == localBookMarkList)
            {
                localBookMarkList = new List<BookMarkModel>();
            }

            if (null == cloudBookMarkList)
            {
                cloudBookMarkList = new List<BookMarkModel>();
            }

            //把两个表的资料id放进一个列表里
            var localBookMarkIDs = localBookMarkList.Select(t => t.ID).ToList();
            var cloudBookMarkIDs = cloudBookMarkList.Select(t => t.ID).ToList();
            // Local and server IDs are joined and made distinct so each bookmark is decided once.
            List<string> allBookMarkIDs = new List<string>();
            allBookMarkIDs.AddRange(localBookMarkIDs);
            allBookMarkIDs.AddRange(cloudBookMarkIDs);

            //同步后的书签列表
            List<BookMarkModel> syncedBookmarkList = new List<BookMarkModel>();

            //去重
            var distinctList = allBookMarkIDs.Distinct().ToList();

            // Becomes true only when a local bookmark wins or exists only locally, that is, when
            // the server lacks something the merged list holds.
            bool synced = false;

            //对比本地与云端资料内容
            foreach (var strID in distinctList)
            {
                //取本地同一ID的书签列表
                BookMarkModel localBookMark = localBookMarkList.Where(t => t.ID == strID)?.FirstOrDefault();

                //取云端同一ID的书签列表
                BookMarkModel cloudBookMark = cloudBookMarkList.Where(t => t.ID == strID)?.FirstOrDefault();

                // Present on both sides: the later LastModifyTime wins, compared as text. A local
                // win sets synced; a server win or equal times do not, and equal times keep the
                // local copy.
                if (null != localBookMark && null != cloudBookMark)
                {
                    int llCompareTime = localBookMark.LastModifyTime.CompareTo(cloudBookMark.LastModifyTime);
                    if (llCompareTime > 0)
                    {
                        syncedBookmarkList.Add(localBookMark);
                        synced = true;
                    }
                    else if (llCompareTime < 0)
                    {
                        syncedBookmarkList.Add(cloudBookMark);
                    }
                    else
                    {
                        syncedBookmarkList.Add(localBookMark);
                    }
                }
                else if (null != localBookMark)
                {
                    // Local-only bookmarks are kept and force an upload.
                    syncedBookmarkList.Add(localBookMark);
                    synced = true;
                }
                else if (null != cloudBookMark)
                {
                    // Server-only bookmarks are kept without forcing an upload.
                    syncedBookmarkList.Add(cloudBookMark);
                }
            }

            // The local bookmarks of this textbook and user are all deleted and then replaced by
            // the merged list, so server winners reach the local store even when nothing is
            // uploaded.
            bookMarkDA.DelBookMarks(tbid, userid);
            bookMarkDA.InsertBookMarks(syncedBookmarkList);

            // When an upload is needed, the whole merged list, not only the local winners, is
            // written to BookMark.json and its path returned.
            if (synced)
            {
                string syncedJson = jsonHelper.ListToJson(syncedBookmarkList);
                WriteJsonFiles(syncedJson, localJsonPath);
                return new BookmarkTransferModel()
                {
                    UrlFloder = url,
                    BookmarkJsonFilePath = localJsonPath,
                };
            }

            // Null means nothing to upload, though the local table has already been rewritten
            // above.
            return null;
        }

        /// <summary>
        /// 获取指定书本的用户资料云端接口
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="tbid"></param>
        /// <returns></returns>
        private List<UserResourceModel> GetUserResCloud(string userid, string tbid)
        {
            // Collects the answers of both requests below, in request order.
            List<UserResourceModel> userResourcesClouldList = new List<UserResourceModel>();

            #region 云端教师资料

            string strUrl = ConfigHelper.WebServerUrl;

            // The first request ends in "t" and the second in "s"; both use the same user and
            // textbook ids.
            string strUrlOper = string.Format("data/userresources/appgetuserresources/{0}/{1}/t", userid, tbid);

            //教师资料
            string downloadurl = Path.Combine(strUrl, strUrlOper);

            string jsonResult = httpHelper.HttpGet(downloadurl);

            UserResourceJsonModel uResJM = jsonHelper.JsonsDeserialize<UserResourceJsonModel>(jsonResult);

            // Only a parsed reply whose Result is exactly "true" is accepted; a "true" reply with
            // a null list adds nothing. Any other reply throws, and nothing in GetUserResList
            // catches it.
            if (null != uResJM && uResJM.Result == "true")
            {
                if (null != uResJM.UserResourcesList)
                {
                    userResourcesClouldList.AddRange(uResJM.UserResourcesList);
                }
            }
            else
            {
                throw new Exception("XYGetTeacherResUrl网址解析出错");
            }

            #endregion

            #region 云端学生资料

            // The second request reuses the base address and the result variables from the first.
            strUrlOper = string.Format("data/userresources/appgetuserresources/{0}/{1}/s", userid, tbid);

            //学生资料数
            downloadurl = Path.Combine(strUrl, strUrlOper);

            jsonResult = httpHelper.HttpGet(downloadurl);

            uResJM = jsonHelper.JsonsDeserialize<UserResourceJsonModel>(jsonResult);

            if (null != uResJM && uResJM.Result == "true")
            {
                if (null != uResJM.UserResourcesList)
                {
                    userResourcesClouldList.AddRange(uResJM.UserResourcesList);
                }
            }
            else
            {
                throw new Exception("XYGetTeacherResUrl网址解析出错");
            }
            #endregion

            // The same ID may come back from both requests; the merge in GetUserResList then uses
            // the first one, from the "t" request.
            return userResourcesClouldList;
        }

        /// <summary>
        /// 获取指定ID的用户资料云端接口
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="strUserResID"></param>
        /// <returns></returns>
        private List<UserResourceModel> GetUserResCloudByResID(string userid, string strUserResID)
        {
            List<UserResourceModel> userResourcesClouldList = new List<UserResourceModel>();

            #region 云端教师资料

            string strUrl = ConfigHelper.WebServerUrl;

            // Asks the server for a single resource by its ID for this user.
            string strUrlOper = string.Format("data/userresources/GetSingleUserRes/{0}/{1}", userid, strUserResID);

            //教师资料
            string downloadurl = Path.Combine(strUrl, strUrlOper);

            string jsonResult = httpHelper.HttpGet(downloadurl);

            UserResourceJsonModel uResJM = jsonHelper.JsonsDeserialize<UserResourceJsonModel>(jsonResult);

            // Same rule as the textbook lists: anything but a "true" result throws.
            if (null != uResJM && uResJM.Result == "true")
            {
                if (null != uResJM.UserResourcesList)
                {
                    userResourcesClouldList.AddRange(uResJM.UserResourcesList);
                }
            }
            else
            {
                throw new Exception("XYGetTeacherResUrl网址解析出错");
            }

            #endregion

            return userResourcesClouldList;
        }

        /// <summary>
        /// 判断资料是否被修改
        /// </summary>
        /// <param name="userResMdl"></param>
        /// <returns></returns>
        private bool IsUserResChanged(UserResourceModel userResMdl)
        {
            bool ischange = false;

            // A null record counts as unchanged.
            if (null == userResMdl)
            {
                return ischange;
            }

            // The file's MD5 hash is compared with the stored FileMd5. On a mismatch this method
            // only changes the object in memory: new hash, State 100, the logged-in user as
            // modifier and the current time as ModifyTime. Any exception, such as an unreadable
            // file, is logged and the record counts as unchanged.
            try
            {
                //获取资料md5
                string resmd5 = mMd5Oper.GetFileMd5Value(PathHelper.GetConvertPath(userResMdl.FullPath));

                //比较是否相同
                if (resmd5 != userResMdl.FileMd5)
                {
                    //修改md5
                    userResMdl.FileMd5 = resmd5;

                    //更新状态为待同步上传
                    userResMdl.State = 100;

                    //更新修改用户
                    userResMdl.Modifier = CommonParamter.Instance.LoginUserId;

                    //更新修改用户名
                    userResMdl.ModifierName = CommonParamter.Instance.UserShowName;

                    //修改修改时间
                    userResMdl.ModifyTime = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);

                    // Makes GetUserResList upload this record whatever the time comparison says.
                    ischange = true;
                }
            }
            catch (Exception er)
            {
                // Only the message is logged; the result stays false.
                SELMELIO.Logs.LogHelper.Instance.Error("获取本地资料MD5出错,原因：" + er.Message);
            }

            return ischange;
        }

        /// <summary>
        /// 获取本地Fdf信息
        /// </summary>
        /// <param name="strFDFFilePath">Fdf文件路径</param>
        /// <returns></returns>
        public List<AnnotInfoModel> GetLocalFdfInfo(string strFDFFilePath)
        {
            // A missing file gives null, not an empty list, which GetSyncFDFData reads as no local
            // FDF.
            if (!File.Exists(strFDFFilePath))
            {
                return null;
            }

            //文件信息的模型列表
            List<AnnotInfoModel> fileInfoList = new List<AnnotInfoModel>();

            // The result holds one entry: the file name and its local last-write time in the
            // application's date format.
            FileInfo fileinfo = new FileInfo(strFDFFilePath);

            AnnotInfoModel annotInfoModel = new AnnotInfoModel();

            annotInfoModel.FDFName = fileinfo.Name;

            // This text is compared with the server's Annot.json time, so both must share this
            // format for the comparison to follow time order.
            annotInfoModel.LastModifyTime = fileinfo.LastWriteTime.ToString(ApplicationConsts.DATE_TIME_FORMATE);

            fileInfoList.Add(annotInfoModel);

            return fileInfoList;
        }

        /// <summary>
        /// 清理Json，替换为新的Json文件内容
        /// </summary>
        /// <param name="jsoncontent"></param>
        /// <param name="jsonpath"></param>
        private void WriteJsonFiles(string jsoncontent, string jsonpath)
        {
            // Any old file is deleted first and its directory created if needed, so the new
            // content fully replaces the old.
            FileInfo fi = new FileInfo(jsonpath);

            if (fi.Exists)
            {
                fi.Delete();
            }

            DirectoryInfo newDir = fi.Directory;

            if (!newDir.Exists)
            {
                newDir.Create();
            }

            // CreateText writes a new UTF-8 text file; the content is flushed and the writer
            // closed before returning.
            StreamWriter sw = fi.CreateText();
            sw.Write(jsoncontent);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TransferListDataAccess()
        {
            httpHelper = new HttpHelper();
            jsonHelper = new JsonHelper();
            uploadhelper = new UpLoadHelper();
            downloadhelper = new DownloadHelper();
            mMd5Oper = new Md5Helper();
            // These names are used both as the server file names in request addresses and as the
            // local file names in the annotation folder.
            mTextBookAnnotFileName = "Annot.json";
            mTextBookMarkFileName = "BookMark.json";
            mTextBookNoteFileName = "Note.json";
            userResDA = new UserResourceDataAccess();
            // All lists start empty, so the properties return non-null lists unless a caller sets
            // them to null.
            mUpdataUserResourcesList = new List<UserResourceModel>();
            mDownLoadUserResourcesList = new List<UserResourceModel>();
            mUpLoadFdfList = new List<AnnotInfoModel>();
            mDownLoadFdfList = new List<AnnotInfoModel>();
            mSyncAnnotList = new List<AnnotInfoModel>();
            mSyncBookMarkList = new List<BookMarkModel>();
            mSyncNoteList = new List<NoteModel>();
        }
    }
}
