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
                return new UpLoadHelper().UploadFile2(model.FullPath, PathHelper.GetServerSaveDir(model.FilePath), Path.GetFileName(model.FilePath));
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
    

        /// <summary>
        /// Stores a copy of a user resource as a new one of the logged-in user: new id when
        /// <paramref name="isCreateNewId"/>, its place in the book cleared when
        /// <paramref name="isClearPosInfo"/>, its file copied into the user's resource folder when
        /// <paramref name="isCopyFile"/>.
        /// </summary>
        public void SaveNewUserRes(UserResourceModel userRes, bool isCopyFile, bool isClearPosInfo, bool isCreateNewId)
        {
            try
            {
                if (userRes == null)
                {
                    return;
                }
                // A copy, so the caller's model keeps its values.
                UserResourceModel newUserRes = userRes.Clone();
                string loginUserId = SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId;
                string loginUserName = SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.UserShowName;
                string now = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
                newUserRes.Creator = newUserRes.Modifier = loginUserId;
                newUserRes.CreatorName = newUserRes.ModifierName = loginUserName;
                newUserRes.CreateTime = newUserRes.ModifyTime = now;
                newUserRes.PosType = 1;
                if (isCreateNewId)
                {
                    newUserRes.ID = userRes.OriTreeCode + SdkConstants.ConvertDateTimeToInt(DateTime.Now);
                }
                newUserRes.State = 100;
                newUserRes.GroupIds = string.Empty;
                newUserRes.RangeType = "1";
                if (isClearPosInfo)
                {
                    newUserRes.OriTreePos = string.Empty;
                    newUserRes.PageNum = 0;
                }
                if (!string.IsNullOrEmpty(newUserRes.FullPath) && File.Exists(newUserRes.FullPath))
                {
                    if (isCopyFile)
                    {
                        // The copy gets a new name, so it does not overwrite the source; the server
                        // path keeps its folder and takes the new name.
                        string folder = LantevanPathHelper.GetResUserFolder(loginUserId);
                        Directory.CreateDirectory(folder);
                        string newName = Guid.NewGuid().ToString("N") + Path.GetExtension(newUserRes.FullPath);
                        string target = Path.Combine(folder, newName);
                        File.Copy(newUserRes.FullPath, target, true);
                        newUserRes.FullPath = target;
                        if (!string.IsNullOrEmpty(newUserRes.FilePath))
                        {
                            int slash = newUserRes.FilePath.Replace('\\', '/').LastIndexOf('/');
                            newUserRes.FilePath = (slash < 0 ? string.Empty : newUserRes.FilePath.Substring(0, slash + 1)) + newName;
                        }
                    }
                    newUserRes.FileMd5 = new SELMELIO.Utilities.Md5Helper().GetFileMd5Value(newUserRes.FullPath);
                }
                mUserResDAOper.SaveUserRes(newUserRes);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("新建个人资源时错误：" + ex);
            }
        }

        /// <summary>Saves a user resource's record on the server (resuser/save.json); true when the server took it.</summary>
        public bool UpdSvrUserData(UserResourceModel model)
        {
            if (model == null)
            {
                return false;
            }
            var parameters = new Dictionary<string, string>
            {
                { "resList", JsonConvert.SerializeObject(new List<UserResourceModel> { model }) }
            };
            var reply = WebRequestHelper.HttpPostRequest(WebApiConstants.SAVE_RESOURCE_URL, parameters, 30000, 0, false, true);
            if (string.IsNullOrEmpty(reply))
            {
                return false;
            }
            try
            {
                return JsonConvert.DeserializeObject<ReturnJsonUserResourcesModel>(reply)?.Result == "110";
            }
            catch (JsonException)
            {
                return false;
            }
        }

        /// <summary>
        /// A new user resource of the logged-in user made from a book's resource (same book,
        /// chapter, page, title and kind); its file keeps the resource's file name under the
        /// user's resource folder on the server.
        /// </summary>
        public UserResourceModel CloudResToUserRes(ResourcesModel res)
        {
            string loginUserId = SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.LoginUserId;
            string loginUserName = SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.UserShowName;
            string now = DateTime.Now.ToString(SdkConstants.DATE_TIME_FORMATE);
            string fileName = Path.GetFileName((res.FilePath ?? string.Empty).Replace('\\', '/'));
            if (string.IsNullOrEmpty(fileName))
            {
                fileName = Guid.NewGuid().ToString("N") + res.FileFormat;
            }
            return new UserResourceModel
            {
                ID = res.OriTreeCode + SdkConstants.ConvertDateTimeToInt(DateTime.Now),
                Tbid = res.TbId,
                OriTreeCode = res.OriTreeCode,
                OriTreeName = res.OriTreeName,
                OriTreePos = res.OriTreePos,
                PageNum = res.PageNum,
                Title = res.Title,
                Keywords = res.Keywords,
                Resume = res.Resume,
                Dzwjlx = res.Dzwjlx,
                DzwjlxName = res.DzwjlxName,
                Zylx = res.Zylx,
                ZylxName = res.ZylxName,
                Yhlx = res.Yhlx,
                Mtgslx = res.Mtgslx,
                SourceApp = res.SourceApp,
                SourceId = res.ResID,
                FileFormat = string.IsNullOrEmpty(res.FileFormat) ? Path.GetExtension(fileName) : res.FileFormat,
                FilePath = string.Format("{0}/{1}/lantevan/data/app/reader/resuser/{2}", (SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.OrgsPath ?? string.Empty).TrimEnd('/'), loginUserId, fileName),
                State = 100,
                PosType = 1,
                RangeType = "1",
                Creator = loginUserId,
                CreatorName = loginUserName,
                CreateTime = now,
                Modifier = loginUserId,
                ModifierName = loginUserName,
                ModifyTime = now
            };
        }
    }
}
