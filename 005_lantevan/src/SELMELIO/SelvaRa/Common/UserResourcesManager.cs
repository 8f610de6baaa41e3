using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.LantevanUtility;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Model;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// A user's own resources on the personal cloud: where each is kept locally and on the server,
    /// the list of a book (the local rows merged with the server's), titles of dragged copies, and
    /// single uploads and downloads.
    /// </summary>
    public class UserResourcesManager
    {
        private static readonly object mLock = new object();
        private static UserResourcesManager mInstance;
        private readonly UserResourceDataAccess mUserResDAOper = new UserResourceDataAccess();

        public static UserResourcesManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    lock (mLock)
                    {
                        if (mInstance == null)
                        {
                            mInstance = new UserResourcesManager();
                        }
                    }
                }
                return mInstance;
            }
        }

        /// <summary>The queue of downloads started from the book (the resource centre's list).</summary>
        public DownloadHelper CenterDownloadUserRes { get; } = new DownloadHelper();

        /// <summary>
        /// Where a user resource is kept: Item1 whether it can be fetched, Item2 its server path,
        /// Item3 the local folder (the protected one for encrypted files), Item4 the server. Sets the
        /// model's FullPath.
        /// </summary>
        public Tuple<bool, string, string, DeviceFlags> GetUserResInfo(UserResourceModel userResMdl, string userId)
        {
            if (userResMdl == null)
            {
                return Tuple.Create(false, (string)null, (string)null, DeviceFlags.DVTOrOther);
            }
            string serverPath = PathHelper.GetConvertPath(!string.IsNullOrEmpty(userResMdl.SourcePath) ? userResMdl.SourcePath : userResMdl.FilePath);
            string saveDir = !string.IsNullOrEmpty(userResMdl.EcryType) ? LantevanPathHelper.GetResUserAesEncFolder(userId) : LantevanPathHelper.GetResUserFolder(userId);
            userResMdl.FullPath = Path.Combine(saveDir, PathHelper.GetRelativeFileName(userResMdl.FilePath));
            var device = serverPath.StartsWith("my_cloud/", StringComparison.OrdinalIgnoreCase) ? DeviceFlags.MyCloundDisk : DeviceFlags.CentralUserResource;
            return Tuple.Create(!string.IsNullOrEmpty(serverPath), serverPath, saveDir, device);
        }

        /// <summary>
        /// A title for a copy of a resource: "title(-n)" with n one more than the copies the user
        /// has of it in the book.
        /// </summary>
        public string GetDragLocalUserResourceTitle(string userId, string bookId, string userResTitle)
        {
            int maxNum = 0;
            string prefix = userResTitle + "(-";
            foreach (var item in mUserResDAOper.GetUserResourcesList(userId, bookId).Where(r => r.Title != null && r.Title.StartsWith(prefix)))
            {
                var rest = item.Title.Substring(prefix.Length).TrimEnd(')');
                if (int.TryParse(rest, out int n) && n > maxNum)
                {
                    maxNum = n;
                }
            }
            return userResTitle + "(-" + (maxNum + 1) + ")";
        }

        /// <summary>
        /// A book's resources of the user. Offline: the local rows. Online: the server's list
        /// (resuser/list.json), with rows only on the server marked to download (PosType 2), rows only
        /// here kept when they still wait to be uploaded (PosType 1) and dropped otherwise.
        /// </summary>
        public List<UserResourceModel> GetUserResList(bool isOnline, string strUserID, string strBookid, bool isContainsLocalNoteRes, bool isFilter)
        {
            var local = mUserResDAOper.GetUserResourcesList(strUserID, strBookid).ToList();
            if (!isContainsLocalNoteRes)
            {
                local = local.Where(r => r.PvtbizType != UserResourceDataAccess.NoteResType).ToList();
            }
            if (!isOnline)
            {
                return local;
            }
            var reply = WebRequestHelper.HttpGetRequest($"{WebApiConstants.LIST_RESOURCE_URL}?userId={strUserID}&tbId={strBookid}&isFilter={(isFilter ? 1 : 0)}", 30000, 0, false);
            var json = string.IsNullOrEmpty(reply) ? null : JsonConvert.DeserializeObject<UserResourceJsonModel>(reply);
            if (json == null || json.Result != WebRequestHelper.SuccessCode)
            {
                throw new InvalidOperationException("在线获取资源信息失败：" + reply);
            }
            var server = json.UserResourcesList ?? new List<UserResourceModel>();
            var result = new List<UserResourceModel>();
            var deleted = new List<string>();
            foreach (var item in server.Where(s => local.All(l => l.ID != s.ID)))
            {
                item.PosType = 2;
                result.Add(item);
            }
            foreach (var item in local)
            {
                var remote = server.FirstOrDefault(s => s.ID == item.ID);
                if (remote == null && item.PosType != 1)
                {
                    deleted.Add(item.ID);
                    continue;
                }
                if (remote != null)
                {
                    item.State = remote.State;
                }
                result.Add(item);
            }
            if (deleted.Count > 0)
            {
                mUserResDAOper.DelUserResByids(deleted);
            }
            return result;
        }

        /// <summary>Uploads a resource's local file to its folder on the server; true when it was sent.</summary>
        public bool UploadUserFile(UserResourceModel model)
        {
            if (model == null || string.IsNullOrEmpty(model.FullPath) || !File.Exists(model.FullPath))
            {
                return false;
            }
            try
            {
                var http = new HttpHelper();
                return http.HttpPostFile(TransFileCommonHelper.DataTransmissionUrl, model.FullPath, PathHelper.GetServerSaveDir(model.FilePath), Path.GetFileName(model.FilePath));
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("上传用户资源失败:" + ex);
                return false;
            }
        }

        /// <summary>Downloads a resource's file to where GetUserResInfo places it; true when the file arrived.</summary>
        public bool DownloadUserRes(UserResourceModel model)
        {
            var info = GetUserResInfo(model, model?.Creator);
            if (!info.Item1)
            {
                return false;
            }
            try
            {
                Directory.CreateDirectory(info.Item3);
                var url = TransFileCommonHelper.GetResUrl(info.Item4, info.Item2);
                return new HttpHelper().HttpDownFile(url, model.FullPath) && File.Exists(model.FullPath);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("下载用户资源失败:" + ex);
                return false;
            }
        }
    }
}
