using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// Network state, the local constants (drop-down lists), transfer checks and input checks the
    /// client's windows share.
    /// </summary>
    public static class CommonHandle
    {
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int description, int reserved);

        /// <summary>
        /// Internet when the web API answers, Not when there is no connection or it does not answer.
        /// </summary>
        public static ConnectedState GetInternetConnectedState()
        {
            try
            {
                bool connected;
                try
                {
                    connected = InternetGetConnectedState(out _, 0);
                }
                catch (DllNotFoundException)
                {
                    connected = true;
                }
                catch (EntryPointNotFoundException)
                {
                    connected = true;
                }
                if (!connected || string.IsNullOrEmpty(ConfigHelper.WebServerUrl))
                {
                    return ConnectedState.Not;
                }
                var request = (HttpWebRequest)WebRequest.Create(ConfigHelper.WebServerUrl);
                request.Method = "HEAD";
                request.Timeout = 3000;
                using (request.GetResponse())
                {
                }
                return ConnectedState.Internet;
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // The server answered (with an error status): it is reachable.
                return ConnectedState.Internet;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("当前网络连接状态，ex:" + ex.Message);
                return ConnectedState.Not;
            }
        }

        /// <summary>A constant's list ("[id-name|id-name]" in the constants table), headed by an "all" entry named <paramref name="strName"/>.</summary>
        public static MetaList GetConstData(int id, string strName)
        {
            var list = GetConstDataReal(id, strName);
            list.Insert(0, new MetaModel { Id = "0", Value = strName });
            return list;
        }

        /// <summary>A constant's list ("[id-name|id-name]" in the constants table).</summary>
        public static MetaList GetConstDataReal(int id, string strName)
        {
            var constCol = new MetaList();
            var constData = new ConstantsDataAccess().GetConstantsByID(id);
            if (constData == null || string.IsNullOrEmpty(constData.Content))
            {
                return constCol;
            }
            foreach (string s in constData.Content.TrimStart('[').TrimEnd(']').Split('|'))
            {
                var parts = s.Split('-');
                if (parts.Length < 2)
                {
                    continue;
                }
                constCol.Add(new MetaModel { Id = parts[0], Value = parts[1] });
            }
            return constCol;
        }

        /// <summary>Whether a download to <paramref name="strLocalPath"/> is queued or running.</summary>
        public static bool CheckIsDownloading(string strLocalPath)
        {
            return InList(SyncResourcesManager.Instance.LstDownloadUserRes.TransferOperList, a => !string.IsNullOrEmpty(a.DestPath) && Path.Combine(a.DestPath, a.NewName ?? string.Empty).Equals(strLocalPath, StringComparison.CurrentCultureIgnoreCase))
                || InList(UserResourcesManager.Instance.CenterDownloadUserRes.TransferOperList, a => !string.IsNullOrEmpty(a.DestPath) && Path.Combine(a.DestPath, a.NewName ?? string.Empty).Equals(strLocalPath, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>Whether the user resource <paramref name="id"/> is queued or uploading.</summary>
        public static bool CheckIsUploading(string id)
        {
            return InList(SyncResourcesManager.Instance.LstUploadUserRes.TransferList, a => a.UserRm != null && a.UserRm.ID == id);
        }

        private static bool InList(TransferListHelper list, Func<TransferFileModel, bool> match)
        {
            return list.WaitTransList.ToList().Any(a => match(a) && a.TransState != TransferState.Cancel && a.TransState != TransferState.Cancelling);
        }

        /// <summary>Whether a name holds a character a file name may not (\ / : * ? " &lt; &gt; | ').</summary>
        public static bool CheckIsCoontainSpecialChar(string text)
        {
            return !string.IsNullOrEmpty(text) && text.IndexOfAny(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|', '\'' }) >= 0;
        }

        /// <summary>The time now in the client's stored format.</summary>
        public static string GetCurTime()
        {
            return DateTime.Now.ToString(SELMELIO.LantevanUtility.SdkConstants.DATE_TIME_FORMATE);
        }
    }
}
