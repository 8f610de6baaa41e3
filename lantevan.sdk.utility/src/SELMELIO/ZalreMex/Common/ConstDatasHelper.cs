/*
 * Keeps local reference data in step with the web server and reads the cascade JSON file that it
 * downloads. UpdateConstsAsync runs the work on a BackgroundWorker: the cascade file is refreshed
 * first, then server constant IDs that are new or have a changed ModifyTime are fetched and split
 * into inserts and updates. mNewCascadeVertion carries the version reply from the version check to
 * the download, so the check must run first. GetXDs and GetXDCascadeXK read the saved file through
 * the recursive key search in FindKeyValueFromHashtable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.CalveNix;
using SELMELIO.Models;
using System.Collections;
using System.ComponentModel;
using SELMELIO.Logs;
using System.IO;
using SELMELIO.ZaldeNix;
using SELMELIO.SelvaRa.Common;
using SELMELIO.Utilities;

namespace SELMELIO.ZalreMex.Common
{
    public class ConstDatasHelper
    {
        /// <summary>
        /// One worker per instance. UpdateConstsAsync skips the start while it is busy, so runs on
        /// one instance never overlap.
        /// </summary>
        private BackgroundWorker mWorkerUpdate;
        private SELMELIO.Utilities.JsonHelper json;

        private string mCascadeFileName;
        private string mCascadeVertionFileName;
        // The server's new version reply, written to the version file once the cascade file is saved.
        private string mNewCascadeVertion;

        public ConstDatasHelper()
        {
            json = new SELMELIO.Utilities.JsonHelper();

            // Both files live in the directory returned by GetAesEncDir, with the version file
            // beside the cascade file.
            mCascadeFileName = "LANTEVAN_PXXN_B_KA_A4_XD.JSON";
            mCascadeVertionFileName = "LANTEVAN_PXXN_B_KA_A4_XD_VERSION.JSON";
            mWorkerUpdate = new BackgroundWorker();
            mWorkerUpdate.DoWork += new DoWorkEventHandler(mWorkerUpdate_DoWork);
            mWorkerUpdate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mWorkerUpdate_RunWorkerCompleted);
        }

        /// <summary>
        /// Runs on a worker thread. An exception ends the run and reaches RunWorkerCompleted as
        /// e.Error, so a failed cascade download also skips the constants sync.
        /// </summary>
        private void mWorkerUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            //更新遴选需要使用的级联数据
            RefreshCascadeMetadata();

            ConstantsDataAccess localDataAccess = new ConstantsDataAccess();
            ConstantsModelList localConstants = localDataAccess.GetAllConstants();
            string strUpdateIds = this.GetUpdateConstantIDs(localConstants);

            // The string is empty when the server returned no IDs or when every local constant
            // already has the server's ModifyTime.
            if (string.IsNullOrEmpty(strUpdateIds))
                return;

            ConstantsModelList listInsert = new ConstantsModelList();
            ConstantsModelList listEdit = new ConstantsModelList();
            ConstantsModelResult remoteConsts = this.GetConstantByIds(strUpdateIds);

            if (remoteConsts == null)
                return;

            List<ConstantsModel> lstRemoteConst = remoteConsts.LstConsts;

            bool hasRemoteConst = false;

            if (lstRemoteConst != null && lstRemoteConst.Count > 0)
            {
                hasRemoteConst = true;

                foreach (ConstantsModel cst in lstRemoteConst)
                {
                    // localConstants may be null here, because GetUpdateConstantIDs only swaps its
                    // own copy of the reference. In that case every remote row goes to the insert
                    // list.
                    ConstantsModel exitsConsts = localConstants?.FirstOrDefault(f => f.ID == cst.ID);

                    if (exitsConsts == null)
                    {
                        //待新增
                        listInsert.Add(cst);
                    }
                    else
                    {
                        //待修改
                        listEdit.Add(cst);
                    }
                }
            }

            // Both calls run only when the server sent at least one row, and either list may still
            // be empty.
            if (hasRemoteConst)
            {
                localDataAccess.InsertLocalConstant(listInsert);
                localDataAccess.UpdateLocalConstant(listEdit);
            }
        }

        /// <summary>
        /// The version check runs even when the cascade file is missing, because it is also what
        /// gets the version that the download then writes to the version file.
        /// </summary>
        private void RefreshCascadeMetadata()
        {
            string strCascadeDir = UtilityHelper.GetAesEncDir();

            //级联数据版本配置文件
            string versionFullName = Path.Combine(strCascadeDir, mCascadeVertionFileName);

            //检查是否需要下载最新的级联数据文件
            bool isVerLower = IsCascadeVertionLower(versionFullName);

            // A download happens when the versions differ or the file is missing. If the file was
            // deleted but the version matches, it is downloaded again; mNewCascadeVertion then
            // stays null, so the version file is left as it is.
            string cascadeFullName = Path.Combine(strCascadeDir, mCascadeFileName);
            bool isCopyed = System.IO.File.Exists(cascadeFullName);

            //如果新版本级联数据发布或级联数据不存在，则加载级联教材数据，保存到缓存中
            if (isVerLower || (!isCopyed))
            {
                this.SaveCascadeMetadata2Local(cascadeFullName);
            }
        }

        private ConstantsModelResult GetConstantByIds(string strUpdateIds)
        {
            string strUrl = ConfigHelper.WebServerUrl;
            // Trim strips the comma that GetUpdateConstantIDs puts before each ID, so ",5,9"
            // becomes CstIds=5,9.
            string strRecUrl = string.Format("{0}/ResourcesManager/SYS_CONSTANTS_GET_LIST_BY_IDS?CstIds={1}", strUrl, strUpdateIds.Trim(new char[] { ',' }));
            string strRecRst = HttpHelper.HttpGet(strRecUrl);
            return json.JsonsDeserialize<ConstantsModelResult>(strRecRst);
        }

        private string GetUpdateConstantIDs(ConstantsModelList localConstants)
        {
            string strConstIds = string.Empty;

            string strUrl = ConfigHelper.WebServerUrl;
            string strRecUrl = string.Format("{0}/ResourcesManager/SYS_CONSTANTS_GET_IDS", strUrl);
            string strRecRst = HttpHelper.HttpGet(strRecUrl);

            ConstantsModelResult serverConstants = json.JsonsDeserialize<ConstantsModelResult>(strRecRst);

            if (serverConstants == null)
                return strConstIds;

            List<ConstantsModel> lstModel = serverConstants.LstConsts;
            if (lstModel == null || lstModel.Count == 0)
                return strConstIds;

            //按从服务器返回中查到的常量表ID，逐一查询本地数据库
            foreach (ConstantsModel cst in lstModel)
            {
                // With no local list, every server constant counts as new.
                if (localConstants == null)
                {
                    localConstants = new ConstantsModelList();
                }

                //判断服务器返回的常量，哪些是在本地需要变更的
                ConstantsModel localConst = localConstants.FirstOrDefault(f => f.ID == cst.ID);
                //截取需要获取的上传ID字符串
                if (localConst == null || localConst.ModifyTime != cst.ModifyTime)
                {
                    // Each ID gets a leading comma. For example, server IDs 3 and 7 where only 7
                    // has a different ModifyTime give ",7". An ID missing locally is always added.
                    strConstIds += "," + cst.ID;
                }
            }

            return strConstIds;
        }

        private bool IsCascadeVertionLower(string jsonFileFullName)
        {
            // Starts true, so a thrown error or a reply code other than 110 both report a newer
            // version and lead to a download attempt.
            bool bRet = true;
            try
            {
                //本地级联配置数据版本时间串(格式yyyyMMddhhmmss)
                string cascadeMetaVertionOld = this.GetCascadeVertion(jsonFileFullName);

                //服务端级联数据版本(格式yyyyMMddhhmmss)
                string strUrl = string.Format("{0}/ResourcesManager/SYS_CONSTANTS_GET_XD_CASCADE_VERTION", ConfigHelper.WebServerUrl);
                string strRecRst = HttpHelper.HttpGet(strUrl);
                StaticCascadeMetadataResult staticMetaModel = json.JsonsDeserialize<StaticCascadeMetadataResult>(strRecRst);
                if (staticMetaModel._APP_RESULT_OPT_CODE == 110)
                {
                    string cascadeMetaVertionNew = this.GetVersionTimestamp(strRecRst);

                    // A missing local version file gives an empty old version, which differs from
                    // any non-empty server timestamp.
                    if (cascadeMetaVertionOld == cascadeMetaVertionNew)
                    {
                        bRet = false;
                    }
                    else
                    {
                        bRet = true;
                        // The new version file is saved only after the cascade file is
                        // downloaded, so a failed download is tried again on the next run.
                        mNewCascadeVertion = strRecRst;
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged and swallowed, and the method returns true.
                LogHelper.Instance.Error("加载级联数据文件失败:" + ex.Message);
            }
            return bRet;
        }

        private void SaveCascadeMetadata2Local(string jsonFileFullName)
        {
            if (string.IsNullOrEmpty(jsonFileFullName))
                return;

            string strUrl = string.Format("{0}/ResourcesManager/SYS_CONSTANTS_GET_XD_CASCADE", ConfigHelper.WebServerUrl);
            string strRecRst = HttpHelper.HttpGet(strUrl);
            StaticCascadeMetadataResult staticMetaModel = json.JsonsDeserialize<StaticCascadeMetadataResult>(strRecRst);
            // Nothing is written unless the reply parses with code 110. The version file is
            // written only after the cascade file, and only when this run's check found a
            // different version.
            if (staticMetaModel?._APP_RESULT_OPT_CODE == 110)
            {
                ExplorerHelper.SaveContentToFile(strRecRst, jsonFileFullName);
                if (mNewCascadeVertion != null)
                    ExplorerHelper.SaveContentToFile(mNewCascadeVertion, Path.Combine(Path.GetDirectoryName(jsonFileFullName), mCascadeVertionFileName));
            }
        }

        private void mWorkerUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Exceptions from DoWork arrive here instead of being thrown, and they are only
            // logged.
            if ((e.Error) != null)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("更新静态级联数据及常量表异常:" + e.Error.ToString());
            }
        }

        #region 公有属性及方法

        /// <summary>
        /// The channel's file servers: asks the account server for the devices of channel
        /// <paramref name="clientId"/> and keeps each under its DeviceFlags in RequestUrls (the
        /// upload server under WebResUpload). A failed request keeps the devices known before.
        /// </summary>
        public void GetDeviceList(string clientId)
        {
            // A null clientId is sent as empty, and the value is URL-escaped before it is added to
            // the query.
            string strUrl = AppConstants.SERVER_PERSONAL_HOST + "app/saas/user/getDevice.json?client_id=" + Uri.EscapeDataString(clientId ?? string.Empty);
            var result = json.JsonsDeserialize<DeviceListResult>(HttpHelper.HttpGet(strUrl));
            if (result?.data == null)
            {
                return;
            }
            foreach (DeviceModel dev in result.data)
            {
                // ServiceType 2 uses CreateAliyunWebSrvUrl and every other type uses
                // CreateWebSrvUrlByDev. The URL and the device are both stored under the same
                // DevFlag.
                RequestUrls.AppendWebSrvUrl(dev.DevFlag, dev.ServiceType != 2 ? ExplorerHelper.CreateWebSrvUrlByDev(dev) : ExplorerHelper.CreateAliyunWebSrvUrl(dev));
                RequestUrls.AppendWebDevice(dev.DevFlag, dev);
            }
        }

        /// <summary>The account server's device list: data holds the devices, each with its DevFlag.</summary>
        private class DeviceListResult
        {
            public string statusCode { get; set; }
            public List<DeviceModel> data { get; set; }
        }

        public void UpdateConstsAsync()
        {
            // A call made while a run is in progress is ignored, not queued.
            if (mWorkerUpdate.IsBusy)
                return;

            mWorkerUpdate.RunWorkerAsync();
        }

        /// <summary>
        /// 从级联教材数据Json文件中，获取级联元数据版本时间串
        /// </summary>
        /// <param name="jsonFileFullName"></param>
        /// <returns></returns>
        public string GetCascadeVertion(string jsonFileFullName)
        {
            string cascadeVertion = string.Empty;
            // A missing or unnamed file gives an empty version, and callers treat that as
            // different from the server's.
            if (string.IsNullOrEmpty(jsonFileFullName) || (!File.Exists(jsonFileFullName)))
                return cascadeVertion;

            string strJson = ExplorerHelper.GetContentFromFile(jsonFileFullName);
            cascadeVertion = GetVersionTimestamp(strJson);
            return cascadeVertion;
        }

        /// <summary>
        /// 从级联数据版本Json文件反序列化字符串中，获取版本时间串
        /// </summary>
        /// <param name="vertionContent"></param>
        /// <returns></returns>
        private string GetVersionTimestamp(string vertionContent)
        {
            string vertionTimestamp = string.Empty;
            // Expects JSON shaped like {_APP_RESULT_RST:{ModifyTimeNew:...}}, and any other shape
            // gives an empty string. The same reader serves both the live server reply and the
            // saved version file, which holds that same reply.
            Hashtable hsTb = json.MapJson2Hashtable(vertionContent, true);
            //反序列化返回值到结果Model
            string strResult = "_APP_RESULT_RST";
            if (hsTb.ContainsKey(strResult))
            {
                Hashtable hsRstTb = hsTb[strResult] as Hashtable;
                string strData = "ModifyTimeNew";
                if ((hsRstTb != null) && hsRstTb.ContainsKey(strData))
                {
                    vertionTimestamp = hsRstTb[strData]?.ToString();
                }
            }
            return vertionTimestamp;
        }

        /// <summary>
        /// 从级联数据(遴选方式：按教材遴选)中，查找级联元数据的Key值
        /// </summary>
        /// <param name="lstCascadeKey"></param>
        /// <param name="parentHashtable"></param>
        /// <returns></returns>
        public Hashtable GetCascadeKeyHashtable(List<string> lstCascadeKey,Hashtable parentHashtable)
        {
            if (lstCascadeKey != null && lstCascadeKey.Count>0 && parentHashtable!=null && parentHashtable.Count>0)
            {
                string key = lstCascadeKey[0];
                lstCascadeKey.RemoveAt(0);
                this.FindKeyValueFromHashtable(key, parentHashtable);
            }

            return null;
        }

        public Dictionary<string,string> GetXDs()
        {
            Dictionary<string, string> xds = new Dictionary<string, string>();

            string strCascadeDir = UtilityHelper.GetAesEncDir();
            string cascadeFullName = Path.Combine(strCascadeDir, mCascadeFileName);
            if (string.IsNullOrEmpty(cascadeFullName) || (!File.Exists(cascadeFullName)))
                return xds;

            string strJson = ExplorerHelper.GetContentFromFile(cascadeFullName);
            Hashtable hsTb = json.MapJson2Hashtable(strJson,true);

            // The search goes into nested tables, so CascadeMetaData and the 教材版本 key are found at
            // any depth. A missing key gives null and the result stays empty.
            string strRuleName = "CascadeMetaData";  
            Hashtable hasRule = FindKeyValueFromHashtable(strRuleName, hsTb) as Hashtable;
            string keyXD = "教材版本";
            Hashtable hsXd = FindKeyValueFromHashtable(keyXD, hasRule) as Hashtable;
            if(hsXd != null && hsXd.Count>0)
            {
                foreach(object o in hsXd.Keys)
                {
                    Hashtable hs = hsXd[o] as Hashtable;
                    xds.Add(o.ToString(), hs["CstValue"].ToString());
                }
            }

            return xds;
        }

        public Dictionary<string,string> GetXDCascadeXK(string xdKey)
        {
            Dictionary<string, string> xks = new Dictionary<string, string>();

            string strCascadeDir = UtilityHelper.GetAesEncDir();
            string cascadeFullName = Path.Combine(strCascadeDir, mCascadeFileName);
            if (string.IsNullOrEmpty(cascadeFullName) || (!File.Exists(cascadeFullName)))
                return xks;

            string strJson = ExplorerHelper.GetContentFromFile(cascadeFullName);
            Hashtable hsTb = json.MapJson2Hashtable(strJson, true);

            string strRuleName = "CascadeMetaData";
            Hashtable hasRule = FindKeyValueFromHashtable(strRuleName, hsTb) as Hashtable;
            string keyXD = "教材版本";
            Hashtable hsXd = FindKeyValueFromHashtable(keyXD, hasRule) as Hashtable;
            // The lookup narrows step by step: the version table, then the entry for xdKey, then
            // its 学科 table. A null at any step makes the later lookups return null, and the result
            // stays empty.
            Hashtable hsXdVal = FindKeyValueFromHashtable(xdKey, hsXd) as Hashtable;
            string keyXk = "学科";
            Hashtable hsXk = FindKeyValueFromHashtable(keyXk, hsXdVal) as Hashtable;
            if (hsXk != null && hsXk.Count > 0)
            {
                foreach (object o in hsXk.Keys)
                {
                    Hashtable hs = hsXk[o] as Hashtable;
                    xks.Add(o.ToString(), hs["CstValue"].ToString());
                }
            }

            return xks;
        }

        public object FindKeyValueFromHashtable(string key,Hashtable hashtble)
        {
            object result = null;
            if (string.IsNullOrEmpty(key) || hashtble == null || hashtble.Count == 0)
                return result;

            // A direct match at this level wins before any nested search.
            if (hashtble.ContainsKey(key))
            {
                result = hashtble[key];
                return result;
            }

            //循环递归查找目标内容
            foreach (object subKey in hashtble.Keys)
            {
                // The search is depth-first over the children in Hashtable order. Values that are
                // not tables become null and return null at once, and the first non-null match
                // ends the loop. When the key appears in several branches, the one returned
                // depends on enumeration order.
                var tableItem = hashtble[subKey] as Hashtable;
                result = this.FindKeyValueFromHashtable(key, tableItem);
                if (result != null)
                    break;
            }
            return result;           
        }
        #endregion
    }

}
