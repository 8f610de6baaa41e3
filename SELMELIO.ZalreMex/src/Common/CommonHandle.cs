/*
 * Gives the client shared checks: whether the network is really usable, a parse of a constant
 * record from the database into an id/value list, and whether a local file or resource id is still
 * waiting in a transfer queue. The connectivity check asks Windows first and only then makes a
 * request to the configured server. The two constant readers parse the same bracketed,
 * pipe-separated text and differ only in a leading entry. The queue checks read the transfer lists
 * held by the resource managers' singleton instances and do not change them.
 */
using SELMELIO.Models;
using System.Linq;
using System.IO;
using SELMELIO.ZalreMex.Model;
using System;
using SELMELIO.Logs;
using SELMELIO.CalveNix;
using System.Runtime.InteropServices;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 一些公用的方法
    /// </summary>
    public class CommonHandle
    {
        /// <summary>
        /// 获取当前计算机的网络连接状态
        /// </summary>
        [DllImport("wininet.dll")]
        private extern static bool InternetGetConnectedState(out int connectionDescription, int reservedValue);

        /// <summary>
        /// 判断网络是否良好，双重判断是基于有IP等信息但其实是不通的
        /// </summary>
        /// <returns></returns>
        public static bool GetInternetConnectedState()
        {
            //检测网络的连接状态
            try
            {
                int connectionDescription;
                const int Goodconnection = 0;     //保留参数，必须为0
                // A false result from Windows skips the request and falls through to the log line
                // and the final return false.
                if (InternetGetConnectedState(out connectionDescription, Goodconnection))
                {
                    //双重判断，当有连接信息以后访问配置的远程服务器地址ConfigHelper.WebServerUrl
                    var http = new HttpHelper();
                    string strUrl = ConfigHelper.WebServerUrl;
                    // WebServerUrl always ends in a slash, so the relative path is joined with
                    // exactly one separator.
                    string connectUrl = string.Format("{0}servicenotice/connect/", strUrl);
                    // The response is not examined: once the call returns, the method reports
                    // true, and a throw from it lands in the catch, which logs and returns false.
                    http.HttpGetTimeout(connectUrl, 3000);
                    return true;
                }
                LogHelper.Instance.Error("当前网络连接状态，InternetGetConnectedState【Fail】");
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("当前网络连接状态，ex:" + ex.ToString());
                return false;
            }
            return false;
        }

        /// <summary>
        /// 从数据库拿常量数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static MetaList GetConstData(int id, string strName)
        {
            var constCol = new MetaList();
            // Entry "0" carrying strName is always first, even when the record is missing or
            // empty, so callers get at least one item.
            constCol.Add(new MetaModel() { Id = "0", Value = strName });
            var constData = new ConstantsDataAccess().GetConstantsByID(id);
            if (constData == null || string.IsNullOrEmpty(constData.Content)) return constCol;
            // Content is read as bracketed pairs, e.g. "[1-A|2-B]": the brackets are trimmed, '|'
            // splits the pairs and '-' splits id from value, giving (0,strName),(1,A),(2,B).
            var constDataArrs = constData.Content.TrimStart('[').TrimEnd(']').Split('|');
            foreach (string s in constDataArrs)
            {
                if (string.IsNullOrEmpty(s)) continue;
                // Only the first two parts are kept, so "3-a-b" yields value "a"; an empty piece
                // or one with no '-' is skipped.
                var sArr = s.Split('-');
                if (sArr == null || sArr.Length < 2) continue;
                constCol.Add(new MetaModel() { Id = sArr[0], Value = sArr[1] });
            }
            return constCol;
        }

        /// <summary>
        /// 获取常量数据真实数据【不增加更多年级】
        /// </summary>
        /// <param name="id"></param>
        /// <param name="strName"></param>
        /// <returns></returns>
        public static MetaList GetConstDataReal(int id, string strName)
        {
            // Same parsing as GetConstData but without the leading strName entry, so a missing or
            // empty record gives an empty list.
            var constCol = new MetaList();
            var constData = new ConstantsDataAccess().GetConstantsByID(id);
            if (constData == null || string.IsNullOrEmpty(constData.Content)) return constCol;
            var constDataArrs = constData.Content.TrimStart('[').TrimEnd(']').Split('|');
            foreach (string s in constDataArrs)
            {
                if (string.IsNullOrEmpty(s)) continue;
                var sArr = s.Split('-');
                if (sArr == null || sArr.Length < 2) continue;
                constCol.Add(new MetaModel() { Id = sArr[0], Value = sArr[1] });
            }
            return constCol;
        }

        /// <summary>
        /// 验证该文件是否处于下载队列正在进行下载中
        /// </summary>
        /// <param name="strLocalPath">文件名如：D:\UserFiles\ZalreMexFiles\我的资源\Bot\本地\互动反馈词库.bot</param>
        /// <returns>true：正在下载中；false：不在下载队列</returns>
        public static bool CheckIsDownloading(string strLocalPath)
        {
            //下载线程
            if (UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList.WaitTransList.Any(
                        a =>
                            !string.IsNullOrEmpty(a.DestPath) &&
                            Path.Combine(a.DestPath, a.NewName).Equals(strLocalPath, StringComparison.CurrentCultureIgnoreCase) &&
                            a.TransState != TransferState.Canceled && a.TransState != TransferState.Abort))
            {
                // A queued item matches when its DestPath joined with NewName equals strLocalPath,
                // ignoring case under the current culture; items with no DestPath, or in the
                // Canceled or Abort state, never match.
                return true;
            }

            //云同步下载队列
            if (SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList.WaitTransList.Any(
                        a =>
                            !string.IsNullOrEmpty(a.DestPath) &&
                            Path.Combine(a.DestPath, a.NewName).Equals(strLocalPath, StringComparison.CurrentCultureIgnoreCase) &&
                            a.TransState != TransferState.Canceled && a.TransState != TransferState.Abort))
            {
                // The cloud-sync download list is checked with the same rule, so a file queued in
                // either list counts as downloading.
                return true;
            }
            return false;
        }

        /// <summary>
        /// 验证该资源是否处于上传队列正在进行上传中
        /// </summary>
        /// <param name="id">资源ID</param>
        /// <returns>true：正在上传中；false：不在上传队列</returns>
        public static bool CheckIsUploading(string id)
        {
            //同步上传队列
            if (SyncResourcesManager.Instance.LstUploadUserRes.TransferList.WaitTransList.Any(
                        a =>
                            a.UserRm != null &&
                            a.UserRm.ID == id &&
                            a.TransState != TransferState.Canceled && a.TransState != TransferState.Abort))
            {
                // The match compares UserRm.ID with ==, which is exact and case-sensitive; entries
                // without a UserRm or in the Canceled or Abort state are ignored.
                return true;
            }
            return false;
        }
    }
}
