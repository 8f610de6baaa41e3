using System;
using System.IO;
using System.Linq;
using System.Windows;
using lantevan.sdk.reader.TextbookUtils;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;

namespace lantevan.Brivenex.Commands
{
    /// <summary>
    /// 播放资源 the courseware page plays: the player for its kind (audio, video, picture,
    /// animation and page), or the online preview for a document.
    /// </summary>
    public class PlayResourceCommand
    {
        private static readonly string[] AudioFormats = { ".mp3", ".wav", ".wma", ".aac", ".m4a" };
        private static readonly string[] VideoFormats = { ".mp4", ".flv", ".avi", ".wmv", ".mov", ".mkv", ".m3u8" };
        private static readonly string[] PictureFormats = { ".jpg", ".jpeg", ".png", ".bmp", ".gif", ".images" };
        private static readonly string[] FlashFormats = { ".ggb", ".html", ".swf" };

        public Window Owner { get; set; }

        /// <summary>
        /// A protected resource of the cloud centre.
        /// </summary>
        public void PlayEncrypt(UserResourceModel res)
        {
            Play(res, TransFileCommonHelper.GetResUrl(DeviceFlags.CloudRes, res.FilePath), true, "11");
        }

        /// <summary>
        /// An open resource (embedded, school, platform).
        /// </summary>
        public void PlayUnEncrypt(UserResourceModel res)
        {
            Play(res, TransFileCommonHelper.GetResUrl(DeviceFlags.Res, res.FilePath), false, "00");
        }

        /// <summary>
        /// The user's own resource: its local copy when there is one, else from the user's cloud.
        /// </summary>
        public void PlayMyResource(UserResourceModel res, bool isEncry)
        {
            var url = !string.IsNullOrEmpty(res.FullPath) && File.Exists(res.FullPath)
                ? res.FullPath
                : TransFileCommonHelper.GetResUrl(DeviceFlags.MyCloundDisk, res.FilePath);
            Play(res, url, isEncry, "00");
        }

        private void Play(UserResourceModel res, string url, bool encrypt, string resType)
        {
            var format = string.IsNullOrEmpty(res.FileFormat) ? Path.GetExtension(url) : res.FileFormat;
            format = ("." + (format ?? string.Empty).TrimStart('.')).ToLowerInvariant();
            var title = res.Title ?? string.Empty;
            if (AudioFormats.Contains(format))
            {
                PlayMultiMediaCommand.PlayAudio(url, title, Owner, encrypt);
            }
            else if (VideoFormats.Contains(format))
            {
                PlayMultiMediaCommand.PlayVideo(url, title, Owner, encrypt);
            }
            else if (PictureFormats.Contains(format))
            {
                PlayMultiMediaCommand.PlayPicture(url, title, Owner, encrypt);
            }
            else if (FlashFormats.Contains(format))
            {
                PlayMultiMediaCommand.PlayFlash(url, title, Owner, encrypt);
            }
            else
            {
                new BookResHelper(Owner).OpenOnlineRes(ExplorerHelper.ResPreviewPath,
                    "id=" + res.ID + "&res_type=" + resType + "&format=" + format.TrimStart('.'), Owner);
            }
        }
    }
}
