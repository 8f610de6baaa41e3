using System;
using System.IO;
using System.Windows;
using lantevan.sdk.reader.TextbookUtils;
using SELMELIO.CalveNix;
using SELMELIO.SelvaRa.Common;

namespace lantevan.Course.Commons
{
    /// <summary>
    /// The two ways an online course resource opens: a user's resource (from its copy on this
    /// machine through the host's local player, else previewed online) and a published
    /// (名卷/official) resource, previewed online.
    /// </summary>
    public partial class PlayOnlineRes
    {
        /// <summary>
        /// 资源预览类型 of the online preview page: a user's (own or shared) resource, a published one
        /// </summary>
        internal const string USER_RES_TYPE = "00";
        internal const string PUBLISHED_RES_TYPE = "11";

        /// <summary>
        /// 打开用户资源: localPath, or the local copy of the user's own resource, opens through
        /// openLocalUserRes (path, id, format, owner); without one the resource is previewed online.
        /// </summary>
        private static void OpenOnlineUserResInfo(string localPath, string resId, string fileFormat, bool isMyRes, Window owner, Action<string, string, string, Window> openLocalUserRes)
        {
            if (string.IsNullOrEmpty(localPath) && isMyRes)
            {
                localPath = new UserResourceDataAccess().GetUserResByID(resId)?.FullPath;
            }
            if (!string.IsNullOrEmpty(localPath) && File.Exists(localPath) && openLocalUserRes != null)
            {
                openLocalUserRes(localPath, resId, fileFormat, owner);
                return;
            }
            OpenPreview(resId, USER_RES_TYPE, fileFormat, owner);
        }

        /// <summary>
        /// 打开名卷/官方资源: previewed online.
        /// </summary>
        private static void OpenNqResInfo(string resId, string fileFormat, Window owner)
        {
            OpenPreview(resId, PUBLISHED_RES_TYPE, fileFormat, owner);
        }

        private static void OpenPreview(string resId, string resType, string fileFormat, Window owner)
        {
            new BookResHelper(owner).OpenOnlineRes(ExplorerHelper.ResPreviewPath,
                "id=" + resId + "&res_type=" + resType + "&format=" + (fileFormat ?? string.Empty).TrimStart('.'), owner);
        }
    }
}
