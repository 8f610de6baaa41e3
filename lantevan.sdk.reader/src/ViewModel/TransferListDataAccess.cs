/*
 * Works out what a textbook sync has to move between the local store and the cloud for three kinds
 * of data: user resources, the textbook's annotation FDF file, and bookmarks. GetSyncBookData runs
 * the three steps in turn and reports whether any of them has work. User resources and bookmarks
 * are matched by ID, and the FDF file is matched by name. In every case the side with the later
 * parsed modify time wins. The steps also change local state: some local resource records are
 * deleted, the local bookmark table is rewritten, and JSON index files for upload are written into
 * the textbook's annotation folder.
 */
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.Utilities;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Paramter;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// Keeps no per-sync state between calls apart from its helper instances; each Get method
    /// builds its lists from scratch.
    /// </summary>
    public class TransferListDataAccess
    {
        private JsonHelper jsonHelper = new JsonHelper();
        private UpLoadHelper uploadhelper = new UpLoadHelper();
        private DownloadHelper downloadhelper = new DownloadHelper();
        /// <summary>
        /// Used here only by IsUserResChanged to hash resource files on disk.
        /// </summary>
        private Md5Helper mMd5Oper = new Md5Helper();
        /// <summary>
        /// Each of these names is used both as a file name inside the textbook's annotation folder
        /// and as the last segment of the cloud URL. A local index file written here therefore
        /// carries the same name as the cloud file it is compared against.
        /// </summary>
        private string mTextBookAnnotFileName = "TextBookAnnot.json";
        private string mTextBookMarkFileName = "TextBookmarkList.json";
        private string mTextBookNoteFileName = "TextBookNoteList.json";

        /// <summary>
        /// Local store of user resource records. GetUserResList reads from it and may also delete
        /// from it.
        /// </summary>
        private UserResourceDataAccess userResDA = new UserResourceDataAccess();

        private List<UserResourceModel> mUpdataUserResourcesList = new List<UserResourceModel>();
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
        private List<UserResourceModel> mDownLoadUserResourcesList = new List<UserResourceModel>();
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
        private List<AnnotInfoModel> mUpLoadFdfList = new List<AnnotInfoModel>();
        public List<AnnotInfoModel> UpLoadFdfList
        {
            get
            {
                return mUpLoadFdfList;
            }
            set
            {
                mUpLoadFdfList = value;
            }
        }
        private List<AnnotInfoModel> mDownLoadFdfList = new List<AnnotInfoModel>();
        public List<AnnotInfoModel> DownLoadFdfList
        {
            get
            {
                return mDownLoadFdfList;
            }
            set
            {
                mDownLoadFdfList = value;
            }
        }
        private List<AnnotInfoModel> mSyncAnnotList = new List<AnnotInfoModel>();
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
        private List<BookMarkModel> mSyncBookMarkList = new List<BookMarkModel>();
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
        private List<NoteModel> mSyncNoteList = new List<NoteModel>();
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
        public event EventHandler FinishSyncAnnotAndNote;
        public event EventHandler FinishSyncBookmark;

        /// <summary>
        /// 获取教材同步必要数据
        /// </summary>
        /// <param name="url"></param>
        /// <param name="userid"></param>
        /// <param name="tbid"></param>
        /// <returns></returns>
        public Tuple<bool, List<UserResourceModel>, List<UserResourceModel>, List<UserResourceModel>, FDFInfoTransferModel, BookmarkTransferModel> GetSyncBookData(string url, string userid, string tbid)
        {
            //1.获取需要更新的资源、需要重新下载的资源、需要删除的用户资源
            var tupleUserRes = GetUserResList(userid, tbid);

            //2.获取FDF文件的下载\上传信息
            FDFInfoTransferModel fdfinfomodel = GetSyncFDFData(url, tbid, userid);

            //3.获取书签信息的下载\上传信息
            BookmarkTransferModel bookmarkinfomodel = null;
            // A bookmark failure, such as an unreadable time string or a store error, loses only
            // the bookmark part. The resource step above runs unguarded, so an error from fetching
            // the cloud resource lists reaches the caller.
            try
            {
                bookmarkinfomodel = GetSyncBookmarkData(url, tbid, userid);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
            }

            bool hasWork = false;
            // hasWork is true when there is something to upload or download. The removal list
            // (Item3) is left out on purpose, because those deletions were already applied locally
            // inside GetUserResList.
            if (tupleUserRes.Item1.Count > 0 || tupleUserRes.Item2.Count > 0 || fdfinfomodel != null || bookmarkinfomodel != null)
            {
                hasWork = true;
            }

            // Tuple order is hasWork, then GetUserResList's lists in its own order
            // (updateDataList, addDataList, removeDataList), then the FDF and bookmark plans.
            // Either plan is null when it needs no transfer or could not be worked out.
            return Tuple.Create<bool, List<UserResourceModel>, List<UserResourceModel>, List<UserResourceModel>, FDFInfoTransferModel, BookmarkTransferModel>(hasWork, tupleUserRes.Item1, tupleUserRes.Item2, tupleUserRes.Item3, fdfinfomodel, bookmarkinfomodel);
        }

        /// <summary>
        /// Compares cloud and local user resources by ID for one textbook, or for one resource when
        /// strUserResID is given. Each ID is sorted into at most one list. Local records that land
        /// in the removal list are deleted from the store before the method returns.
        /// </summary>
        public Tuple<List<UserResourceModel>, List<UserResourceModel>, List<UserResourceModel>> GetUserResList(string userid, string tbid, string strUserResID = null)
        {
            // In practice addDataList receives cloud records that are newer or missing locally,
            // plus local records tagged InFeatureConfig. updateDataList receives local records
            // that changed or are newer (retagged Upload), and local-only records not tagged
            // Upload.
            List<UserResourceModel> addDataList = new List<UserResourceModel>();//需要增加和更新的
            List<UserResourceModel> updateDataList = new List<UserResourceModel>();//需要重新下载的   待更新的
            List<UserResourceModel> removeDataList = new List<UserResourceModel>();//需要删除的
            //获取云端用户资源
            List<UserResourceModel> cloudUserResList = null;
            // The single-resource path queries both sides by resource ID, so tbid plays no part on
            // it.
            if (!string.IsNullOrEmpty(strUserResID))//用户资源ID不为空，则为同步单个资源
            {
                cloudUserResList = GetUserResCloudByResID(userid, strUserResID);
            }
            else
            {
                cloudUserResList = GetUserResCloud(userid, tbid);
            }
            // A null list from either side is treated as empty, so every ID then falls into a
            // one-sided branch below.
            if (cloudUserResList == null)
            {
                cloudUserResList = new List<UserResourceModel>();
            }
            //获取本地用户资源
            UserResourceModelList localUserResLsit = null;
            if (!string.IsNullOrEmpty(strUserResID))//用户资源ID不为空，则为同步单个资源
            {
                UserResourceModel userResMdl = userResDA.GetUserResourcesById(strUserResID);
                if (userResMdl != null)
                {
                    localUserResLsit = new UserResourceModelList();
                    localUserResLsit.Add(userResMdl);
                }
            }
            else
            {
                localUserResLsit = userResDA.GetAllUserResourcesByTbIdAndUserID(tbid, userid);
            }
            if (localUserResLsit == null)
            {
                localUserResLsit = new UserResourceModelList();
            }

            List<string> cloudResIDs = cloudUserResList.Select(a => a.ID)?.ToList();
            List<string> localResIDs = localUserResLsit.Select(a => a.ID)?.ToList();
            List<string> allResIDs = new List<string>();
            allResIDs.AddRange(cloudResIDs);
            allResIDs.AddRange(localResIDs);
            // Distinct makes each ID visit the loop once, even when it exists on both sides. If
            // one side holds the same ID twice, only its first record is used.
            List<string> allResIDs_Distinct = allResIDs?.Distinct()?.ToList();
            List<string> delDataList = new List<string>();
            foreach (var strid in allResIDs_Distinct)
            {
                UserResourceModel cloudResModel = null;
                var cloudres = cloudUserResList.Where(a => a.ID == strid);
                if (cloudres != null && cloudres.Count() > 0)
                {
                    cloudResModel = cloudres.FirstOrDefault();
                }

                UserResourceModel localResModel = null;
                var localres = localUserResLsit.Where(a => a.ID == strid);
                if (localres != null && localres.Count() > 0)
                {
                    localResModel = localres.FirstOrDefault();
                }

                if (cloudResModel != null && localResModel != null)
                {
                    // Resources tagged InFeatureConfig are not compared; the local copy is passed
                    // into addDataList unchanged, whatever the cloud copy holds.
                    if (localResModel.PosType == UserResourcePosType.InFeatureConfig)
                    {
                        //不同步特性类用户资源
                        addDataList.Add(localResModel);
                        continue;
                    }
                    // This call must come before the local time is parsed. When the file's MD5
                    // differs it stamps ModifyTime with the current time, so an edited file then
                    // compares as newer unless the cloud time lies in the future.
                    bool isChange = IsUserResChanged(localResModel);
                    // Both ModifyTime strings must parse as dates. A FormatException here is not
                    // caught anywhere on the way out of GetSyncBookData.
                    DateTime datetimeLocal = DateTime.Parse(localResModel.ModifyTime);
                    DateTime datetimedDloud = DateTime.Parse(cloudResModel.ModifyTime);
                    // Example: a local time ten minutes after the cloud time gives positive ticks,
                    // so the local record is retagged Upload and goes to updateDataList. A cloud
                    // time ten minutes later gives negative ticks, so the cloud record goes to
                    // addDataList. Equal times with an unchanged file put the ID in no list.
                    long value = datetimeLocal.Subtract(datetimedDloud).Ticks;

                    if (isChange || value > 0)
                    {
                        localResModel.PosType = UserResourcePosType.Upload;
                        updateDataList.Add(localResModel);
                    }
                    else if (value < 0)
                    {
                        addDataList.Add(cloudResModel);
                    }
                }
                else if (cloudResModel != null)
                {
                    addDataList.Add(cloudResModel);

                }
                else if (localResModel != null)
                {
                    if (localResModel.PosType == UserResourcePosType.Upload)
                    {
                        if (!delDataList.Contains(localResModel.ID))
                        {
                            delDataList.Add(localResModel.ID);
                            removeDataList.Add(localResModel);
                        }
                    }
                    else
                    {
                        updateDataList.Add(localResModel);
                    }
                }
            }

            // Deletion happens before the lists are returned, so the caller gets removeDataList
            // for records already gone from the store. A second call will not list them again.
            if (delDataList.Count > 0)
            {
                userResDA.DelUserResByids(delDataList);
            }

            return Tuple.Create(updateDataList, addDataList, removeDataList);
        }

        /// <summary>
        /// Decides whether the textbook's FDF file goes up, comes down or stays. It compares the
        /// local file's last write time with the matching entry of the cloud annotation index.
        /// Returns null when the times are equal, when neither side has the file, or when the cloud
        /// index cannot be parsed.
        /// </summary>
        public FDFInfoTransferModel GetSyncFDFData(string url, string tbid, string userid)
        {
            FDFInfoTransferModel fdfmodel = new FDFInfoTransferModel();
            //1.获取云端FDF文件信息
            string localAnnotFoldPath = SELMELIO.LantevanUtility.LantevanPathHelper.GetAnnotFolderPath(userid, tbid);
            // The FDF file is named after the textbook ID; for example, tbid "abc" gives abc.fdf.
            // The cloud index is searched for that name, ignoring case.
            string strFDFName = tbid + ".fdf";
            string strLocalFDFPath = Path.Combine(localAnnotFoldPath, strFDFName);
            //获取本地FDF文件信息
            List<AnnotInfoModel> localFdfInfoList = GetLocalFdfInfo(strLocalFDFPath);
            AnnotInfoModel localFdfInfo = null;
            if (localFdfInfoList != null && localFdfInfoList.Count > 0)
            {
                localFdfInfo = localFdfInfoList[0];
            }

            //获取批注相关文件
            AnnotInfoModel cloudFdfInfo = null;
            // When GetResUrl resolves to an empty string the request is skipped and cloudFdfInfo
            // stays null, so an existing local file is then planned for upload.
            string strAnnotinfourl = url + "/" + mTextBookAnnotFileName;
            string resUrl = TransFileCommonHelper.GetResUrl(SELMELIO.Models.DeviceFlags.WebViewer, strAnnotinfourl);
            if (!String.IsNullOrEmpty(resUrl))
            {
                // A cloud list that fails to parse is logged and the FDF is left out of this sync,
                // so nothing is uploaded or downloaded for it. A failed request gives an empty
                // reply, which counts as no cloud file.
                try
                {
                    string txtjsonFdf = SELMELIO.SelvaRa.Common.HttpHelper.HttpGet(resUrl, null, false, SecurityConst.SecurityKey);

                    var fdfinfolist = jsonHelper.JSONStringToList<AnnotInfoModel>(txtjsonFdf);
                    // Only the entry whose FDFName matches this textbook's file counts; other
                    // entries in the cloud index are ignored.
                    cloudFdfInfo = fdfinfolist?.Where(a => strFDFName.Equals(a.FDFName, StringComparison.CurrentCultureIgnoreCase))?.FirstOrDefault();
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                    return null;
                }
            }


            // The upload index sits beside the FDF file under the same name as the cloud index. It
            // is written only on the upload branches.
            string strTxtjsonFilePath = Path.Combine(localAnnotFoldPath, mTextBookAnnotFileName);

            fdfmodel.FDFName = strFDFName;
            fdfmodel.LocalFolder = localAnnotFoldPath;
            if (localFdfInfo != null && cloudFdfInfo != null)
            {
                // The local time is the file's LastWriteTime passed through the same format
                // string, so only the precision that format keeps takes part in the comparison.
                DateTime datetimeLocal = DateTime.Parse(localFdfInfo.LastModifyTime);
                DateTime datetimedDloud = DateTime.Parse(cloudFdfInfo.LastModifyTime);
                long value = datetimeLocal.Subtract(datetimedDloud).Ticks;
                // Local newer: the index written for upload holds just the local entry, and
                // FDFJsonFilePath points at it.
                if (value > 0)
                {
                    fdfmodel.UploadFlg = true;
                    fdfmodel.UrlFloder = url;
                    List<AnnotInfoModel> modelList = new List<AnnotInfoModel>();
                    modelList.Add(localFdfInfo);
                    string strjsoncontent = jsonHelper.ListToJson<AnnotInfoModel>(modelList);
                    WriteJsonFiles(strjsoncontent, strTxtjsonFilePath);

                    fdfmodel.FDFJsonFilePath = strTxtjsonFilePath;
                }
                else if (value < 0)
                {
                    fdfmodel.UploadFlg = false;
                    fdfmodel.UrlFloder = url;
                    fdfmodel.LastWriteTime = cloudFdfInfo.LastModifyTime;
                }
                else//相同
                {
                    return null;
                }
            }
            else if (localFdfInfo != null)
            {
                fdfmodel.UploadFlg = true;
                fdfmodel.UrlFloder = url;
                List<AnnotInfoModel> modelList = new List<AnnotInfoModel>();
                modelList.Add(localFdfInfo);
                string strjsoncontent = jsonHelper.ListToJson<AnnotInfoModel>(modelList);
                WriteJsonFiles(strjsoncontent, strTxtjsonFilePath);

                fdfmodel.FDFJsonFilePath = strTxtjsonFilePath;
            }
            else if (cloudFdfInfo != null)
            {
                fdfmodel.UploadFlg = false;
                fdfmodel.UrlFloder = url;
                fdfmodel.LastWriteTime = cloudFdfInfo.LastModifyTime;
            }
            else
            {
                // Neither side has the file, so there is nothing to transfer.
                return null;
            }

            return fdfmodel;
        }

        /// <summary>
        /// Merges local and cloud bookmarks of one textbook by ID, keeping the newer copy of each.
        /// It rewrites the local bookmark table with the merged set. An upload plan is returned
        /// only when some local bookmark was newer than its cloud copy or missing from the cloud.
        /// </summary>
        public BookmarkTransferModel GetSyncBookmarkData(string url, string tbid, string userid)
        {
            BookmarkDataAccess bookmarkDA = new BookmarkDataAccess();
            List<BookMarkModel> localBookmarkList = null;
            BookMarkModelList localBookMdlList = bookmarkDA.GetBookMarkByTbid(tbid, userid);
            if (localBookMdlList != null)
            {
                localBookmarkList = localBookMdlList.ToList();
            }
            // The upload file goes to TextBookmarkList.json in the textbook's annotation folder,
            // the same name the cloud list is read from.
            string localFullPath = Path.Combine(SELMELIO.LantevanUtility.LantevanPathHelper.GetAnnotFolderPath(userid, tbid), mTextBookMarkFileName);//本地SDK书签文件
            List<BookMarkModel> cloudBookmarkList = null;
            string strBookmarkUrl = url + "/" + mTextBookMarkFileName;
            string resUrl = TransFileCommonHelper.GetResUrl(SELMELIO.Models.DeviceFlags.WebViewer, strBookmarkUrl);
            if (!String.IsNullOrEmpty(resUrl))
            {
                try
                {
                    string result = SELMELIO.SelvaRa.Common.HttpHelper.HttpGet(resUrl, null, false, SecurityConst.SecurityKey);
                    // A parse failure is logged and the bookmarks are left out of this sync, so
                    // the local table is not rewritten and nothing is uploaded. A failed request
                    // gives an empty reply, which counts as an empty cloud list.
                    cloudBookmarkList = jsonHelper.JSONStringToList<BookMarkModel>(result);
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error(ex);
                    return null;
                }
            }
            // With a missing or unreachable cloud list every local bookmark becomes local-only, so
            // all of them are queued for upload.
            if (localBookmarkList == null)
            {
                localBookmarkList = new List<BookMarkModel>();
            }
            if (cloudBookmarkList == null)
            {
                cloudBookmarkList = new List<BookMarkModel>();
            }

            List<string> localIDList = localBookmarkList.Select(a => a.ID).ToList();
            List<string> cloudIDList = cloudBookmarkList.Select(a => a.ID).ToList();
            List<string> allIDs = new List<string>();
            allIDs.AddRange(localIDList);
            allIDs.AddRange(cloudIDList);
            // Each ID is visited once; if one side repeats an ID, only its first record is used.
            List<string> allIDs_Distinct = allIDs.Distinct().ToList();
            List<BookMarkModel> resultTransList = new List<BookMarkModel>();
            // isDown turns true when a local copy wins, either because it is newer or because the
            // cloud lacks it. A tie keeps the local copy but does not require an upload on its
            // own.
            bool isDown = false;
            DateTime localTime = DateTime.Now;
            DateTime cloudTime = DateTime.Now;
            foreach (var strID in allIDs_Distinct)
            {
                BookMarkModel localmodel = localBookmarkList.Where(a => a.ID == strID)?.FirstOrDefault();
                BookMarkModel cloudmodel = cloudBookmarkList.Where(a => a.ID == strID)?.FirstOrDefault();
                // An unreadable LastModifyTime throws here, before the local table is touched, and
                // the catch in GetSyncBookData drops the whole bookmark step.
                if (localmodel != null && cloudmodel != null)
                {
                    //根据书签修改的时间char(23)的String来进行判断
                    localTime = DateTime.Parse(localmodel.LastModifyTime);
                    cloudTime = DateTime.Parse(cloudmodel.LastModifyTime);
                    long value = localTime.Subtract(cloudTime).Ticks;
                    // Example: a local copy edited after the cloud copy gives positive ticks, so
                    // it is kept and marks an upload. A later cloud copy is kept instead and
                    // changes nothing upstream.
                    if (value > 0)
                    {
                        resultTransList.Add(localmodel);
                        isDown = true;
                    }
                    else if (value < 0)
                    {
                        resultTransList.Add(cloudmodel);
                    }
                    else
                    {
                        resultTransList.Add(localmodel);
                    }
                }
                else if (localmodel != null)
                {
                    resultTransList.Add(localmodel);
                    isDown = true;
                }
                else if (cloudmodel != null)
                {
                    resultTransList.Add(cloudmodel);
                }
            }

            // The local table is replaced after every completed merge, whether or not anything is
            // uploaded, so cloud-only and cloud-newer bookmarks reach the local store here.
            // Nothing records deletions: an ID present on either side survives the merge.
            bookmarkDA.DelBookMarks(tbid, userid);
            bookmarkDA.InsertBookMarks(resultTransList);

            //如果判定结果是以云端数据为主，则不上传；如果有本地数据为准的书签，则写出书签文件以供上传
            if (isDown)
            {
                // The written file holds the whole merged list, cloud-won entries included, not
                // only the local winners.
                string jsoncontent = jsonHelper.ListToJson<BookMarkModel>(resultTransList);
                WriteJsonFiles(jsoncontent, localFullPath);

                return new BookmarkTransferModel()
                {
                    UrlFloder = url,
                    BookmarkJsonFilePath = localFullPath
                };
            }

            // Null means no upload is needed; cloud-side changes were already saved to the local
            // table above.
            return null;
        }

        /// <summary>
        /// Fetches the user's cloud resources for one textbook with two list requests, pvt_biz_type
        /// 0 and 1, and concatenates the results. The first request also sends the first chapter ID
        /// of the current collection as ori_tree_code, or an empty value when no chapter info is
        /// loaded.
        /// </summary>
        private List<UserResourceModel> GetUserResCloud(string userid, string tbid)
        {
            //返回对应的用户资源列表
            List<UserResourceModel> cloudUserResList = new List<UserResourceModel>();

            //暂时只考虑用户在同一本教材之间进行切换的情况，未考虑多本教材之间进行添加和切换的情况
            var mCodeTree = MyCollectionViewModel.Instance.ChapterInfo == null ? "" : MyCollectionViewModel.Instance.ChapterInfo.ChaptersId.FirstOrDefault();

            //查询文件
            string returndetails = WebRequestHelper.HttpGetRequest(string.Format(WebApiConstants.LIST_RESOURCE_URL + "?userId={0}&tbId={1}&pvt_biz_type=0&ori_tree_code={2}", userid, tbid, mCodeTree), 30000, 0, false);
            // A reply is accepted only when it deserializes to a non-null model whose Result
            // equals "110". Otherwise an exception is thrown, which also discards anything
            // gathered so far.
            var userResMdl = jsonHelper.JsonsDeserialize<UserResourceJsonModel>(returndetails);
            if (userResMdl != null && userResMdl.Result == "110")
            {
                if (userResMdl.UserResourcesList != null)
                {
                    cloudUserResList.AddRange(userResMdl.UserResourcesList);
                }
            }
            else
            {
                throw new Exception("教材同步时，获取云端数据失败。");
            }

            // A record returned by both requests appears twice in the list. GetUserResList then
            // uses the first copy, which comes from the pvt_biz_type 0 request.
            returndetails = WebRequestHelper.HttpGetRequest(string.Format(WebApiConstants.LIST_RESOURCE_URL + "?userId={0}&tbId={1}&pvt_biz_type=1", userid, tbid), 30000, 0, false);
            userResMdl = jsonHelper.JsonsDeserialize<UserResourceJsonModel>(returndetails);
            if (userResMdl != null && userResMdl.Result == "110")
            {
                if (userResMdl.UserResourcesList != null)
                {
                    cloudUserResList.AddRange(userResMdl.UserResourcesList);
                }

            }
            else
            {
                throw new Exception("教材同步时，获取云端数据失败。");
            }
            return cloudUserResList;
        }

        /// <summary>
        /// Fetches one resource by its ID with a single list request. It applies the same Result
        /// check and throws on failure.
        /// </summary>
        private List<UserResourceModel> GetUserResCloudByResID(string userid, string strUserResID)
        {
            //返回对应的用户资源列表
            List<UserResourceModel> cloudUserResList = new List<UserResourceModel>();

            //查询文件
            string returndetails = WebRequestHelper.HttpGetRequest(string.Format(WebApiConstants.LIST_RESOURCE_URL + "?userId={0}&resId={1}", userid, strUserResID), 30000, 0, false);
            var userResMdl = jsonHelper.JsonsDeserialize<UserResourceJsonModel>(returndetails);
            if (userResMdl != null && userResMdl.Result == "110")
            {
                if (userResMdl.UserResourcesList != null)
                {
                    cloudUserResList.AddRange(userResMdl.UserResourcesList);
                }
            }
            else
            {
                throw new Exception("单个资源同步时，获取云端数据失败。");
            }

            return cloudUserResList;
        }

        /// <summary>
        /// Reports whether the resource's file on disk no longer matches the stored MD5. On a
        /// mismatch it updates the record in memory: the new MD5, State Added, the current user as
        /// modifier and ModifyTime set to now. The record is not saved here.
        /// </summary>
        private bool IsUserResChanged(UserResourceModel userResMdl)
        {
            bool isChanged = false;
            if (userResMdl == null)
            {
                return isChanged;
            }
            // Any failure to hash, such as a missing file, is logged and reported as unchanged, so
            // the resource is then judged on its ModifyTime alone.
            try
            {
                string strFileMd5 = mMd5Oper.GetFileMd5Value(SELMELIO.LantevanUtility.PathHelper.GetConvertPath(userResMdl.FullPath));
                if (strFileMd5 != userResMdl.FileMd5)
                {
                    userResMdl.FileMd5 = strFileMd5;
                    userResMdl.State = UserResourceDataStatus.Added;
                    userResMdl.Modifier = SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId;
                    userResMdl.ModifierName = SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.UserShowName;
                    // The new ModifyTime uses the same format that GetUserResList parses back
                    // right after this call.
                    userResMdl.ModifyTime = DateTime.Now.ToString(SELMELIO.LantevanUtility.SdkConstants.DATE_TIME_FORMATE);
                    isChanged = true;
                }

            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("检查用户资源是否改变（文件MD5检测)（IsUserResChanged）出错：" + e.Message);
            }

            return isChanged;
        }

        /// <summary>
        /// Describes the local FDF file as a one-entry list holding its file name and formatted
        /// last write time, or returns null when the file does not exist. The list has the same
        /// shape as the parsed cloud index, so the entry can be serialized directly as an upload
        /// index.
        /// </summary>
        public List<AnnotInfoModel> GetLocalFdfInfo(string strFDFFilePath)
        {
            if (!File.Exists(strFDFFilePath))
            {
                return null;
            }
            List<AnnotInfoModel> annotList = new List<AnnotInfoModel>();
            FileInfo fdfFileInfo = new FileInfo(strFDFFilePath);
            AnnotInfoModel model = new AnnotInfoModel();
            model.FDFName = fdfFileInfo.Name;
            model.LastModifyTime = fdfFileInfo.LastWriteTime.ToString(SELMELIO.LantevanUtility.SdkConstants.DATE_TIME_FORMATE);
            annotList.Add(model);
            return annotList;
        }

        /// <summary>
        /// Replaces the file at jsonpath with jsoncontent, first creating the parent folder when it
        /// is missing. FileInfo.CreateText writes the text as UTF-8.
        /// </summary>
        private void WriteJsonFiles(string jsoncontent, string jsonpath)
        {
            FileInfo jsonInfo = new FileInfo(jsonpath);
            if (jsonInfo.Exists)
            {
                jsonInfo.Delete();
            }
            DirectoryInfo directoryInfo = jsonInfo.Directory;
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }
            StreamWriter sw = jsonInfo.CreateText();
            sw.Write(jsoncontent);
            sw.Flush();
            sw.Close();
        }
    }
}
