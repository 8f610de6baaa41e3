/*
 * Turns a listen-and-read view model into a PlayListModel for the player. ToPlayList needs a
 * logged-in user, takes an ID from the folder of the resource that matches Flag, and reuses the
 * play history entry with that ID if there is one. Otherwise Online dispatches on Flag to methods
 * that store file names on the new model and fetch each file with FtpDownloadTemp. FtpDownloadTemp
 * tries the devices from RequestUrls.GetWebDevices in turn until one download succeeds. Errors
 * while finding the ID or filling resources are caught, so a partly filled model can still be
 * returned.
 */
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model.BRecite;
using SELMELIO.ZalreMex.ViewModel.BRecite;
using MusicPlayer.Models;
using System;
using System.Linq;
using System.Windows;
using System.Runtime.CompilerServices;

namespace SELMELIO.ZalreMex.Extensions
{
    /// <summary>
    /// 听读展示扩展方法
    /// </summary>
    public static class BResViewModelExtensions
    {
        /// <summary>
        /// 转换成播放对象
        /// </summary>
        /// <param name="model"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayListModel ToPlayList(this BResViewModel model)
        {
            // Without a logged-in user, null is returned before any lookup or download.
            var userid = Paramter.CommonParamter.Instance.LoginUserId;

            if (string.IsNullOrEmpty(userid))
                return null;
            string searchOnlineId = Id(model);
            var result = new PlayListModel()
            {
                Id = searchOnlineId,
                Flag=model.Flag,
                Title = model.ResName
            };
            // A history entry with the same ID is reused, so Online and its downloads run only
            // when none matches; an empty ID matches any history entry whose ID is also empty.
            return ViewModel.Player.PlayHistoryViewModel.Instance.PlayListSource.FirstOrDefault(p => p.Id == result.Id)
                ??
              Online(result, model);
        }

        /// <summary>
        /// 标记识别，歌曲、唱片、广播
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string Id(BResViewModel model) 
        {
            string id;
            try
            {
                // Flags "1" and "51" both read the folder from model.Ys, "3" from model.Kc and "5"
                // from model.Ac; any other flag gives an empty ID.
                switch (model.Flag)
                {
                    case "1":
                        id = model.Ys.FloderId;
                        break;
                    case "3"://唱片会带有自己的资源
                        id = model.Kc.FloderId;
                        break;
                    case "5"://广播会带有自己的资源
                        id = model.Ac.FloderId;
                        break;
                    case "51"://专题跟歌曲一致
                        id = model.Ys.FloderId;
                        break;
                    default:
                        id = string.Empty;
                        break;
                }
            }
            catch (Exception)
            {
                // A missing sub-resource throws while FloderId is read, and this becomes an empty
                // ID rather than an error.
                id = string.Empty;
            }
            return id;

        }

        /// <summary>
        /// 在线音频对象封装
        /// </summary>
        /// <param name="result"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static PlayListModel Online(this PlayListModel result, BResViewModel model)
        {
            // At most one branch matches a given flag; for any other flag the result keeps only
            // the Id, Flag and Title set by ToPlayList.
            try
            {
                if (model.Flag == "1")
                    result.SDResource(model);

                if (model.Flag == "3")
                    result.WKCResource(model);

                if (model.Flag == "5")
                    result.HDResource(model);

                if (model.Flag == "51")
                    result.TopicResource(model);

                return result;
            }
            catch (Exception)
            {
                // If a resource method throws, for example on a null resource, the steps after it
                // are skipped and the partly filled model is returned.
                return result;
            }
           
        }

        /// <summary>
        /// 声动资源
        /// </summary>
        /// <param name="result"></param>
        /// <param name="model"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SDResource(this PlayListModel result, BResViewModel model)
        {
            // Five files are handled in turn (poster, read, read lyric, song and song lyric); each
            // name is stored on the model before the file is downloaded to that slot's FileName
            // path.
            result.PosterName = System.IO.Path.GetFileName(model.Img.FilePath);
            FtpDownloadTemp(model.Img.FilePath, result.PosterFileName);

            result.ReadName = System.IO.Path.GetFileName(model.Sd.FilePath);
            FtpDownloadTemp(model.Sd.FilePath, result.ReadFileName);

            result.ReadLrcName = System.IO.Path.GetFileName(model.SdIrc.FilePath);
            FtpDownloadTemp(model.SdIrc.FilePath, result.ReadLrcFileName);

            result.SongName = System.IO.Path.GetFileName(model.Ys.FilePath);
            FtpDownloadTemp(model.Ys.FilePath, result.SongFileName);

            result.SongLrcName = System.IO.Path.GetFileName(model.YsIrc.FilePath);
            FtpDownloadTemp(model.YsIrc.FilePath, result.SongLrcFileName);
        }

        /// <summary>
        /// 唱片资源
        /// </summary>
        /// <param name="result"></param>
        /// <param name="model"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WKCResource(this PlayListModel result, BResViewModel model)
        {
            // Maps model.Ki, model.Kc and model.Kt to the picture, sound and lyric slots, in that
            // order.
            result.SingleResource(model.Ki, model.Kc, model.Kt);
        }

        /// <summary>
        /// 广播资源
        /// </summary>
        /// <param name="result"></param>
        /// <param name="model"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void HDResource(this PlayListModel result, BResViewModel model)
        {
            result.SingleResource(model.Ai, model.Ac, model.At);
        }

        /// <summary>
        /// 专题资源
        /// </summary>
        /// <param name="result"></param>
        /// <param name="model"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void TopicResource(this PlayListModel result, BResViewModel model)
        {
            // Uses the same three resources that flag "1" uses for poster, song and song lyric,
            // but fills the single-resource slots.
            result.SingleResource(model.Img, model.Ys, model.YsIrc);
        }

        /// <summary>
        /// 单资源复制到播放资源
        /// </summary>
        /// <param name="result"></param>
        /// <param name="picture"></param>
        /// <param name="sound"></param>
        /// <param name="lrc"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SingleResource(this PlayListModel result, BReciteResModel picture, BReciteResModel sound, BReciteResModel lrc)
        {
            // Each slot gets the bare file name from Path.GetFileName, and then the file is
            // fetched to the path the model gives for that slot.
            result.PosterName = System.IO.Path.GetFileName(picture.FilePath);
            FtpDownloadTemp(picture.FilePath, result.PosterFileName);
            
            result.SingleName = System.IO.Path.GetFileName(sound.FilePath);
            FtpDownloadTemp(sound.FilePath, result.SingleFileName);
            
            result.SingleLrcName=System.IO.Path.GetFileName(lrc.FilePath);
            FtpDownloadTemp(lrc.FilePath, result.SingleLrcFileName);
        }

        /// <summary>
        /// 拷贝文件到特定文件夹
        /// </summary>
        /// <param name="path"></param>
        /// <param name="saveAs"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void FtpDownloadTemp(string path, string saveAs)
        {
            // Devices are tried in the order returned. Service types 0 and 2 download over HTTP,
            // types 1 and 3 only log, and other types do nothing.
            var list = RequestUrls.GetWebDevices(SELMELIO.Models.DeviceFlags.播放历史, false);
            bool success = false;
            foreach (var item in list)
            { 
                switch (item.ServiceType)
                {
                    case 0://应用类型
                        var webSrvUrl = ExplorerHelper.CreateWebSrvUrlByDev(item);
                        // One leading slash or backslash is removed so the path joins the base URL
                        // as a relative part; path itself changes, so later devices see the
                        // trimmed value.
                        if (path.StartsWith("/") || path.StartsWith("\\"))
                        {
                            path = path.Substring(1);
                        }
                        webSrvUrl = System.IO.Path.Combine(webSrvUrl, path);
                        try
                        {
                            success = new HttpHelper().HttpDownFile(webSrvUrl, saveAs, false, "", true);
                        }
                        catch (Exception ex)
                        {
                            SELMELIO.Logs.LogHelper.Instance.Error("播放历史->" + ex.Message);
                        }
                        break;
                    case 1://webdav服务器暂时不支持此类型
                        SELMELIO.Logs.LogHelper.Instance.Error("播放历史->Web Dav服务器该类型暂时不支持");
                        break;
                    case 2://阿里云存储
                        string ossFilePath = path;
                        if (ossFilePath.StartsWith("/") || ossFilePath.StartsWith("\\"))
                        {
                            ossFilePath = ossFilePath.Substring(1);
                        }
                        string acl = item.BucketAcl;
                        // A private bucket needs a request URL built for the device by
                        // CreateRequestAliyunUrl; other buckets use the public base URL plus the
                        // path.
                        if (acl == SELMELIO.Models.AliyunObjectBucketAcl.Bucket私有)
                        {
                            string method = "1";
                            ossFilePath = ExplorerHelper.CreateRequestAliyunUrl(item.Id, ossFilePath, method);
                        }
                        else
                        {
                            ossFilePath = ExplorerHelper.CreateAliyunWebSrvUrl(item) + "/" + ossFilePath;
                        }
                        try
                        {
                            success = new HttpHelper().HttpDownFile(ossFilePath, saveAs, false, "", true);
                        }
                        catch (Exception ex)
                        {
                            SELMELIO.Logs.LogHelper.Instance.Error("播放历史->" + ex.Message);
                        }
                        break;
                    case 3://自建云暂时不支持此类型
                        SELMELIO.Logs.LogHelper.Instance.Error("播放历史->自建云该类型暂时不支持");
                        break;
                }
                // The first successful download ends the loop. With devices of types 1, 0 and 2,
                // the type 1 entry logs, the type 0 download runs, and the type 2 download runs
                // only if that one failed; if none succeeds the method just returns.
                if (success)
                {
                    break;
                }
            }
        }
    }
}
