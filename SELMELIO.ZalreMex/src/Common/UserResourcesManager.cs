/*
 * Manages a user's personal resources: it resolves where a resource is downloaded from and saved
 * to, starts downloads through a shared download helper, and saves each finished download as a new
 * user resource record. GetUserResInfo feeds DownloadUserResFromResCenter, whose completion
 * callback runs DownloadUserResFromCenterResFinish, then SaveNewUserRes and
 * CreateNewUserResByUserRes, which copy the model, stamp it with the logged-in user and time,
 * optionally copy the file, and compute its MD5 before the database insert. It also numbers titles
 * for dragged local resources and merges local database rows with the server list, marking each
 * row's sync action and deleting stale local rows.
 */
using SELMELIO.DataAnalytics.Activity;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.View;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using SELMELIO.ZaldeNix;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// One process-wide instance, reached through Instance, owns the download helper, data access,
    /// JSON and MD5 helpers used by all members below.
    /// </summary>
    public class UserResourcesManager
    {
        private DownloadHelper downloadhelper;

        /// <summary>
        /// Every download started here goes through this single helper, so its finish callback is
        /// shared by all downloads.
        /// </summary>
        public DownloadHelper CenterDownloadUserRes
        {
            get
            {
                return downloadhelper;
            }
        }

        /// <summary>
        ///  数据库操作
        /// </summary>
        private SELMELIO.CalveNix.UserResourceDataAccess mUserResDAOper;

        /// <summary>
        ///  Json
        /// </summary>
        private JsonHelper mJsonOper;

        /// <summary>
        ///  MD5操作
        /// </summary>
        private Md5Helper md5;

        /// <summary>
        ///  单一实例
        /// </summary>
        private static UserResourcesManager uniqueInstance;

        /// <summary>
        ///  锁
        /// </summary>
        private static object _lock = new object();

        /// <summary>
        ///  单例模式
        /// </summary>
        public static UserResourcesManager Instance
        {
            get
            {
                // Double-checked locking: the outer check skips the lock once the instance exists,
                // and the inner check stops two threads that both passed the outer check from each
                // creating an instance.
                if (uniqueInstance == null)
                {   //线程锁定
                    lock (_lock)
                    {
                        if (uniqueInstance == null)
                        {
                            uniqueInstance = new UserResourcesManager();
                        }
                    }
                }
                return uniqueInstance;
            }
        }

        private UserResourcesManager()
        {
            downloadhelper = new DownloadHelper();
            mUserResDAOper = new UserResourceDataAccess();
            mJsonOper = new JsonHelper();
            md5 = new Md5Helper();
        }

        /// <summary>
        /// Returns (success, download path, save folder, device flag). Item1 is false only for a
        /// null model, and then the other items are null or the default flag. The model is changed
        /// in place: SourcePath is cleared and FullPath and TbName are filled.
        /// </summary>
        public Tuple<bool, string, string, DeviceFlags> GetUserResInfo(UserResourceModel userResMdl, string userId)
        {
            if (userResMdl == null)
            {
                return Tuple.Create<bool, string, string, DeviceFlags>(false, null, null, DeviceFlags.DVTOrOther);
            }
            string strDownloadPath = string.Empty;
            // SourcePath wins over FilePath and is emptied once used, so a second call on the same
            // model falls back to FilePath.
            if (!string.IsNullOrEmpty(userResMdl.SourcePath))
            {
                strDownloadPath = PathHelper.GetConvertPath(userResMdl.SourcePath);
                userResMdl.SourcePath = string.Empty;
            }
            else
            {
                strDownloadPath = PathHelper.GetConvertPath(userResMdl.FilePath);
            }

            //本地磁盘调度V3.2.3.9版本错误http资源的问题
            if (strDownloadPath.StartsWith(@"/http://") || strDownloadPath.StartsWith(@"/https://"))
            {
                strDownloadPath = strDownloadPath.Substring(1);
            }

            //资源存储目录
            string resSaveDir = string.Empty;
            // Any non-empty EcryType sends the file to the user's AES folder; an empty or null
            // value uses the plain user folder.
            if (!string.IsNullOrEmpty(userResMdl.EcryType))
            {
                resSaveDir = UtilityHelper.GetResUserAesEncFolder(userId);
            }
            else
            {
                resSaveDir = UtilityHelper.GetResUserFolder(userId);
            }

            //设备类型
            DeviceFlags deviceFlg = DeviceFlags.DVTOrOther;
            //SourcePath存储rj云，或下载路径以 webdav 资源地址开头
            if (userResMdl.ResSourceType == ApplicationConsts.RJ_CLOUD_RES_TYPE
                || strDownloadPath.StartsWith(@"webdav/files/", StringComparison.CurrentCultureIgnoreCase)
                || strDownloadPath.StartsWith(@"webdav/app/", StringComparison.CurrentCultureIgnoreCase)
                    || strDownloadPath.StartsWith(@"http://app.imag-g.com/lantevan-api/webdav/books/", StringComparison.CurrentCultureIgnoreCase)
                    || strDownloadPath.StartsWith(@"http://app.imag-g.com/lantevan-api/webdav/files/", StringComparison.CurrentCultureIgnoreCase))
            {
                // Set when the source type equals the constant or the path starts with any listed
                // prefix, compared ignoring case under the current culture; otherwise it stays
                // DVTOrOther.
                deviceFlg = DeviceFlags.DTOrRJ;
            }

            //只保存相对路径到DB里，相对路径就是取绝对路径后面三级目录
            string strRelFilePath = PathHelper.GetRelativeFileName(userResMdl.FilePath);
            // FullPath is the save folder joined with the relative name taken from FilePath, not
            // from the download path chosen above.
            string fullPathName = Path.Combine(resSaveDir, strRelFilePath);
            userResMdl.FullPath = fullPathName;

            // An existing TbName is kept; only an empty or null one is looked up from Tbid.
            userResMdl.TbName = string.IsNullOrEmpty(userResMdl.TbName) ? TextBookInfoDataHelper.GetTextBookName(userResMdl.Tbid) : userResMdl.TbName;

            return Tuple.Create<bool, string, string, DeviceFlags>(true, strDownloadPath, resSaveDir, deviceFlg);
        }

        /// <summary>
        ///  下载订阅用户下的外研社资源
        /// </summary>
        public void DownloadSubscriberUserRes()
        {
        }

        #region 内图资源下载

        /// <summary>
        ///  单个资源下载
        /// </summary>
        /// <param name="userResMdl"></param>
        public void DownloadUserResFromResCenter(UserResourceModel userResMdl, Window owner = null)
        {
            // The resource is resolved for the logged-in user, not for any user id passed in.
            var resInfo = GetUserResInfo(userResMdl, CommonParamter.Instance.LoginUserId);
            if(!resInfo.Item1)
            {
                return;
            }
            var strDownloadPath = resInfo.Item2;
            var resSaveDir = resInfo.Item3;
            var deviceFlg = resInfo.Item4;

            //判断是否正在下载
            if (CommonHandle.CheckIsDownloading(Path.Combine(resSaveDir, Path.GetFileName(PathHelper.GetConvertPath(userResMdl.FilePath)))))
            {
                return;
            }

            // Window and download calls are queued onto the UI dispatcher and run later, so the
            // code after this block, including the tracking event, can run before the download
            // starts.
            Application.Current.Dispatcher.BeginInvoke(new Action(
                delegate
                {
                    DownloadResourcesWindow.GetInstance().ShowTranslateWindow(owner);
                    DownloadResourcesWindow.GetInstance().downloadrbtn.IsChecked = true;

                    // The finish callback is set before the download is queued so completion
                    // reaches DownloadUserResFromCenterResFinish. Because the helper is shared,
                    // this replaces any callback set earlier.
                    UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.SingleIsFinishedCallBack = this.DownloadUserResFromCenterResFinish;
                    UserResourcesManager.Instance.CenterDownloadUserRes.DownLoadFile2Path(strDownloadPath, resSaveDir, userResMdl, true, deviceFlg);
                    DownloadResourcesWindow.GetInstance().LoadDownloadData();
                }
            ));

            //7.埋点代码
            TrackerManager.Tracker.OnEvent(new EventActivity()
            {
                ActionId = "{0}:5",
                Passive = userResMdl.ID,
                FromPos = LogEventConst.DirectDownload,
                Params = string.Format(LogEventConst.JMDownloadUrlParam, strDownloadPath),
            });
        }

        /// <summary>
        /// 在资源中心资源一个完成后调用
        /// </summary>
        /// <param name="tranfilemodel"></param>
        private void DownloadUserResFromCenterResFinish(TransferFileModel tranfilemodel)
        {
            //数据库更新下载失败还是成功状态
            Application.Current.Dispatcher.BeginInvoke(new Action(
                delegate
                {
                    // Only the window notification is marshalled to the UI thread; the database
                    // save below runs on the thread that invoked the callback.
                    DownloadResourcesWindow.GetInstance().NotifyDownloadIsFinished1(tranfilemodel);
                }
            ));

            // A finished transfer without a user resource model is only reported to the window and
            // never saved.
            if (tranfilemodel != null && tranfilemodel.UserRm != null)
            {
                // Saved without copying the file, with position info cleared and a new ID, so the
                // downloaded file stays where GetUserResInfo placed it.
                SaveNewUserRes(tranfilemodel.UserRm, false, true, true);
            }
        }

        /// <summary>
        /// 新建个人资源
        /// </summary>
        /// <param name="userRes">个人资源</param>
        /// <param name="IsCopyFile">是否复制文件（备课库批量插入资源时为false，内图管理器资源插入复制为true）</param>
        /// <param name="IsClearPosInfo">true：需要将userres数据中的定位信息清空（内图管理器入口的需要为true，网页推送的也为true），false：备课库批量插入资源时不需要清空，因为提供定位）</param>
        /// <param name="IsCreateNewId">true：创建新的ID保存数据库(如果是外研新授资源复制进去，则必须为true)，false：直接使用原来的Id保存数据库（更新的时候使用）</param>
        /// <returns>个人资源</returns>
        private UserResourceModel CreateNewUserResByUserRes(UserResourceModel userRes, bool IsCopyFile = false, bool IsClearPosInfo = false, bool IsCreateNewId = true)
        {
            try
            {
                if (userRes == null)
                {
                    return null;
                }

                UserResourceModel newUserRes = new UserResourceModel();

                //这里需要使用类复制，而不能直接重新赋值，，因为防止使用 newUserRes 和 userRes 都被更新；
                UtilityHelper.CopyTo(userRes, newUserRes);

                // Both creator and modifier get the same user and the same timestamp string, so a
                // new record looks created and modified at one moment.
                string loginUserId = SELMELIO.ZalreMex.Paramter.CommonParamter.Instance.LoginUserId;
                string loginUserName = SELMELIO.ZalreMex.Paramter.CommonParamter.Instance.UserShowName;
                string dtNow = DateTime.Now.ToString(ApplicationConsts.DATE_TIME_FORMATE);

                newUserRes.TbName = TextBookInfoDataHelper.GetTextBookName(newUserRes.Tbid);

                newUserRes.Creator = loginUserId;
                newUserRes.CreatorName = loginUserName;
                newUserRes.CreateTime = dtNow;

                newUserRes.Modifier = loginUserId;
                newUserRes.ModifierName = loginUserName;
                newUserRes.ModifyTime = dtNow;

                newUserRes.PosType = 1;
                if(IsCreateNewId)
                {
                    // New IDs join the original tree code with a number from the current time, so
                    // two copies made at the same instant from the same tree code would get the
                    // same ID.
                    newUserRes.ID = userRes.OriTreeCode + ApplicationConsts.ConvertDateTimeToInt(DateTime.Now);
                }
                newUserRes.State = 100;
                newUserRes.GroupIds = "";

                //3.4.2备例的需求改版,有精确，按用户，全局三种选项，以前默认都是是精确
                newUserRes.RangeType = "1";

                // Clearing empties OriTreePos and resets PageNum to 0; when it is false, the
                // copied position values are kept.
                if (IsClearPosInfo == true)
                {
                    newUserRes.OriTreePos = "";
                    newUserRes.PageNum = 0;
                }

                //由于资源的目录不一样，所以需要计算相对路径
                string strRelFilePath = PathHelper.GetRelativeFileName(newUserRes.FilePath);
                // Rebuilds FilePath under the logged-in user from the relative name, turning
                // backslashes into the configured slash, e.g. "a\b\c.pdf" becomes "a" + slash +
                // "b" + slash + "c.pdf".
                newUserRes.FilePath = string.Format(ApplicationConsts.LocalAbsolutePath, CommonParamter.Instance.OrgsPath, loginUserId, strRelFilePath.Replace(@"\", ApplicationConsts.Regular_Slash));

                //保存新的用户资源信息
                string strAbsFilePath = PathHelper.GetConvertPath(newUserRes.FullPath);
                // With no file on disk, the model is returned without a copy and without a fresh
                // MD5, so FileMd5 keeps the value copied from the source.
                if (string.IsNullOrEmpty(strAbsFilePath) || !File.Exists(strAbsFilePath))
                {
                    return newUserRes;
                }

                if (IsCopyFile == true)
                {
                    string resSaveDir = string.Empty;
                    if (!string.IsNullOrEmpty(newUserRes.EcryType))
                    {
                        resSaveDir = UtilityHelper.GetResUserAesEncFolder(loginUserId);
                    }
                    else
                    {
                        resSaveDir = UtilityHelper.GetResUserFolder(loginUserId);
                    }

                    // A new relative name is made for the copy, and FilePath is rebuilt again so
                    // the record points at the copied file, not the source file.
                    string strRelFilePathTmp = PathHelper.CreateRelativeFileName(strRelFilePath);              
                    newUserRes.FilePath = string.Format(ApplicationConsts.LocalAbsolutePath, CommonParamter.Instance.OrgsPath, loginUserId, strRelFilePathTmp.Replace(@"\", ApplicationConsts.Regular_Slash));

                    string strRelFilePath1 = PathHelper.GetConvertPath(strRelFilePathTmp);
                    string strTargetFileName = Path.Combine(resSaveDir, strRelFilePath1);
                    // Overwrite is on, so an existing file at the target name is replaced instead
                    // of throwing.
                    File.Copy(strAbsFilePath, strTargetFileName, true);

                    newUserRes.FullPath = Path.Combine(resSaveDir, strRelFilePathTmp);
                }

                // The MD5 is taken from FullPath, which is the copied file when IsCopyFile is true
                // and the source file otherwise.
                string fileMd5Value = md5.GetFileMd5Value(PathHelper.GetConvertPath(newUserRes.FullPath));
                newUserRes.FileMd5 = fileMd5Value;

                return newUserRes;
            }
            catch (Exception ex)
            {
                // Any failure, including the file copy or MD5 step, is logged with the source ID
                // and the copy flag, and null is returned.
                LogHelper.Instance.Error(string.Format("内图资源下载插入入库时错误：资源原本ID：{0}  IsCopyFile：{1}", userRes.ID, IsCopyFile) + ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// 新建个人资源
        /// </summary>
        /// <param name="userRes">个人资源</param>
        /// <param name="IsCopyFile">是否复制文件（备课库批量插入资源时为false，内图管理器资源插入复制为true）</param>
        /// <param name="IsClearPosInfo">true：需要将userres数据中的定位信息清空（内图管理器入口的需要为true，网页推送的也为true），false：备课库批量插入资源时不需要清空，因为提供定位）</param>
        /// <param name="IsCreateNewId">true：创建新的ID保存数据库(如果是外研新授资源复制进去，则必须为true)，false：直接使用原来的Id保存数据库（更新的时候使用）</param>
        public void SaveNewUserRes(UserResourceModel userRes, bool IsCopyFile, bool IsClearPosInfo, bool IsCreateNewId)
        {
            // The insert runs even when the builder returned null; failures from either step are
            // only logged and never reach the caller.
            try
            {
                //新建个人资源
                UserResourceModel newUserRes = CreateNewUserResByUserRes(userRes, IsCopyFile, IsClearPosInfo, IsCreateNewId);

                //插入DB
                mUserResDAOper.SaveUserRes(newUserRes);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("新建个人资源时错误：" + ex.ToString());
            }
        }

        #endregion 内图资源下载

        #region 内图资源拖拽

        /// <summary>
        ///  拖拽本机资源时，设置资源标题
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="userResTitle"></param>
        /// <returns></returns>
        public string GetDragLocalUserResourceTitle(string userId, string bookId, string userResTitle)
        {
            // On any exception the title is returned unchanged, without the numbered suffix.
            try
            {
                int maxNum = 0;
                // The database is searched for titles that start with "title-", and the numbers
                // are read from "title-N)".
                string splitTitle = userResTitle + "-";

                //查询数据库，判断是否存在相同标题，若存在取其最大值
                UserResourceModelList lstUserRes = mUserResDAOper.GetUserResourcesByUBTitle(userId, bookId, splitTitle);
                if (lstUserRes == null || lstUserRes.Count == 0)
                {
                    // No matching titles gives suffix 1, e.g. "Notes" becomes "Notes-1)".
                    maxNum = 1;
                }
                else //集合中取最大序号
                {
                    string splitResTitle = userResTitle + "-";
                    int iRtn = GetUserResourceMaxNum(splitResTitle, lstUserRes);
                    if (iRtn > 0)
                    {
                        // With existing "Notes-2)" and "Notes-5)" the maximum is 5 and the result
                        // is "Notes-6)". If titles match the prefix but none yields a positive
                        // number, maxNum stays 0 and the result is "Notes-0)".
                        maxNum = iRtn + 1;
                    }
                }

                userResTitle = userResTitle + "-" + maxNum + ")";
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("拼装资源标题时异常：" + ex.Message);
            }

            return userResTitle;
        }

        /// <summary>
        /// Reads the number between the first occurrence of the prefix and the next ')' in each
        /// title and returns the largest, or 0 when none parse.
        /// </summary>
        private int GetUserResourceMaxNum(string splitResTitle, UserResourceModelList lstUserRes)
        {
            int maxNum = 0;
            string[] arrSplit = new string[] { splitResTitle };
            foreach (UserResourceModel item in lstUserRes)
            {
                // For prefix "Notes-", "Notes-12)" splits into "" and "12)", and the second part
                // gives 12. Only the text after the first occurrence is read.
                string[] arr = item.Title.Split(arrSplit, StringSplitOptions.None);
                if (arr.Length > 1)
                {
                    int iSrl = 0;
                    string[] arrSrl = arr[1].Split(new char[] { ')' });
                    // Non-numeric parts such as "Notes-a)" are skipped. A missing ')' still works:
                    // "Notes-7" yields 7.
                    if (arrSrl.Length != 0 && int.TryParse(arrSrl[0], out iSrl) && iSrl > maxNum)
                    {
                        maxNum = iSrl;
                    }
                }
            }
            return maxNum;
        }

        #endregion 内图资源拖拽

        #region 私有云资源获取和保存

        /// <summary>
        ///  获取非相关结点获取
        /// </summary>
        /// <param name="strUserID"></param>
        /// <param name="strBookid"></param>
        /// <returns></returns>
        public List<UserResourceModel> GetUserResList(bool isOnline, string strUserID, string strBookid, bool isContainsLocalNoteRes)
        {
            // The result list is always a new list that items are added to, never the query result
            // itself; online, rows found only on the server come first, then the local rows.
            List<UserResourceModel> lstResList = new List<UserResourceModel>();
            List<UserResourceModel> lstNviewRes = null;

            // The book id decides between per-book and per-user queries, and the flag decides
            // whether note resources are included.
            if (!string.IsNullOrEmpty(strBookid))
            {
                if (isContainsLocalNoteRes)
                {
                    lstNviewRes = mUserResDAOper.GetUserResourcesList(strUserID, strBookid);
                }
                else
                {
                    lstNviewRes = mUserResDAOper.GetUserResExceptNoteRes(strUserID, strBookid);
                }
            }
            else
            {
                if (isContainsLocalNoteRes)
                {
                    lstNviewRes = mUserResDAOper.GetUserResourcesByUserID(strUserID);
                }
                else
                {
                    lstNviewRes = mUserResDAOper.GetUserResExceptNoteRes(strUserID);
                }
            }

            List<string> lstDelete = new List<string>();
            if (!isOnline)
            {
                // Offline, only local rows whose PosType is not ADD are returned, with their sync
                // state untouched.
                var enResList = lstNviewRes?.Where(a => a.PosType != (int)SyncActionEnum.ADD);
                if (enResList != null && enResList.Count() > 0)
                {
                    //NOTE：sqlite的查询结果类型为list类型，add添加的是列表。add的结果和 直接赋值的结果不一样，直接赋值会导致数据在另外内存区域再分配，使得下次在操作数据后被覆盖
                    lstResList.AddRange(enResList);
                }
                return lstResList;
            }

            // 联网获取数据
            string requestURL = string.Format(ApplicationConsts.UR_QUERY_BOOK_RES + @"/{0}/{1}?isFilter=1", strUserID, strBookid);
            string jsonData = WebRequestHelper.HttpGetRequest(requestURL);
            var userResJson = mJsonOper.JsonsDeserialize<UserResourceJsonModel>(jsonData);
            // A missing response or any result other than OK returns null, not an empty list, so
            // callers must handle both.
            if (userResJson?.Result != ApplicationConsts.RESULT_OK)
            {
                LogHelper.Instance.Error(string.Format("在线获取资源信息失败：URL：{0} error message：{1}", requestURL, userResJson?.Result));
                return null;
            }
            List<UserResourceModel> lstNetUserRes = userResJson?.UserResourcesList;
            if (lstNetUserRes != null && lstNetUserRes.Count > 0)
            {
                foreach (UserResourceModel item in lstNetUserRes)
                {
                    //oritreePos格式： 目录结点ID,页码,非定位来源的备份位置4,播放位置5(mp3视频相关),播放文件6(视频是替身文档中的文件名,5,6,7新增)
                    //拷贝资源移动到当前定位目录: oritreePos存储复制的资源对应的目录，目前只能从课文目录粘贴到条件列表目录已有的下属
                    int iPageNum;
                    string[] arrPos = item.OriTreePos?.Split(new char[] { ',' });
                    // Only the second comma field is read as the page: "node42,7" sets PageNum to
                    // 7, while "node42" or "node42,x" leaves PageNum as the server sent it.
                    if (arrPos != null && arrPos.Length >= 2 && int.TryParse(arrPos[1], out iPageNum)) // 获取网络上page的值
                    {
                        item.PageNum = iPageNum;
                    }
                }
            }

            if (lstNetUserRes != null)
            {
                foreach (var item in lstNetUserRes)
                {
                    //本地不存在则更新为新增
                    if (lstNviewRes?.Where(t => t.ID == item.ID).FirstOrDefault() == null)
                    {
                        item.PosType = (int)SyncActionEnum.ADD;
                        lstResList.Add(item);
                    }
                }
            }

            // 本地Sqlite中存在的ID属性。过滤掉网络数据有被删除或被更新的。
            if (lstNviewRes != null)
            {
                foreach (var item in lstNviewRes)
                {
                    var userRes = lstNetUserRes?.Where(t => t.ID == item.ID).FirstOrDefault();
                    if (userRes == null)
                    {
                        // A local row missing on the server and marked UPDATE or ADD is dropped
                        // and queued for deletion unless its PvtbizType is the local type;
                        // local-type rows and rows in any other state are kept as NORMAL.
                        if ((item.PosType == (int)SyncActionEnum.UPDATE || item.PosType == (int)SyncActionEnum.ADD))
                        {
                            //本地是直接放置的文件也会存储；外研社下载的资源如果出错也会存储成新增和移除动作
                            if (item.PvtbizType != ApplicationConsts.PVTBIZ_TYPE_LOCAL)
                            {
                                // The check stops a duplicated local ID from being queued for
                                // deletion twice.
                                if (lstDelete.Contains(item.ID))
                                {
                                    continue;
                                }

                                lstDelete.Add(item.ID);
                                continue;//DB有，网络没有，但本地无（P3和P2状态）要删除DB数据，如果系统创建资源则保留（P1）
                            }
                        }
                        item.PosType = (int)SyncActionEnum.NORMAL;
                        lstResList.Add(item);
                    }
                    else
                    {
                        // For rows on both sides only State is taken from the server; all other
                        // fields keep the local values.
                        item.State = userRes.State;

                        //只有新增但没有修改的，如果存在更新为修改
                        if (item.PosType == (int)SyncActionEnum.NORMAL)
                        {
                            // NORMAL becomes UPDATE; rows already ADD or UPDATE keep their action.
                            item.PosType = (int)SyncActionEnum.UPDATE;
                        }
                        lstResList.Add(item);
                    }
                }
            }

            if (lstDelete.Count > 0)
            {
                // Deletion happens only in online mode and only after the whole list has been
                // built, in one call for all queued IDs.
                mUserResDAOper.DelUserResByids(lstDelete);
            }

            return lstResList;
        }
        #endregion 私有云资源获取保存
    }
}
