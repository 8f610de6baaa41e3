using System;
using lantevan.Brivenex.Models;
using SELMELIO.SelvaRa.Common;

namespace lantevan.Brivenex.Extensions
{
    /// <summary>
    /// The play addresses the courseware page receives for a resource list's items.
    /// </summary>
    public static class UserResourceModelExtensions
    {
        /// <summary>
        /// A protected resource (pep, embedded): played through the local proxy that decrypts it.
        /// </summary>
        public static void EncryptPlayUrl(this OnlineResource res, string tbid, string schResFlag, string uPath, bool replaceDzwjlx = false)
        {
            res.UnEncryptPlayUrl(tbid, schResFlag, uPath, replaceDzwjlx);
            res.PlayerUrl = MediaPlayerHelper.GetDecryptedUrl(res.PlayerUrl);
        }

        /// <summary>
        /// An open resource: played from its address under the list's base address. On the WeiJia
        /// branch the type codes go back to the courseware's own.
        /// </summary>
        public static void UnEncryptPlayUrl(this OnlineResource res, string tbid, string schResFlag, string uPath, bool replaceDzwjlx = false)
        {
            res.Tbid = string.IsNullOrEmpty(res.Tbid) ? tbid : res.Tbid;
            res.ResSourceType = schResFlag;
            res.PlayerUrl = JoinUrl(uPath, res.FilePath);
            if (replaceDzwjlx && !string.IsNullOrEmpty(res.Dzwjlx))
            {
                res.Dzwjlx = WeiJiaConstValue.GetLantevanDzwjlx(res.Dzwjlx) ?? res.Dzwjlx;
            }
        }

        /// <summary>
        /// A WeiJia resource: its file address is absolute and protected.
        /// </summary>
        public static void WeiJiaEncryptPlayUrl(this OnlineResource res, string filePath)
        {
            res.PlayerUrl = MediaPlayerHelper.GetDecryptedUrl(filePath);
        }

        /// <summary>
        /// A relative avatar path is joined to the list's base address.
        /// </summary>
        public static void ReplaceUserImageUrl(this OnlineResource res, string uPath)
        {
            res.UserImage = JoinUrl(uPath, res.UserImage);
        }

        private static string JoinUrl(string uPath, string path)
        {
            if (string.IsNullOrEmpty(path) || Uri.IsWellFormedUriString(path, UriKind.Absolute) || string.IsNullOrEmpty(uPath))
            {
                return path;
            }
            return uPath.TrimEnd('/') + "/" + path.TrimStart('/');
        }
    }
}
