/*
 * Opens audio, video, picture, HTML, Flash and GeoGebra resources in player windows, fetching
 * remote files into the temp folder and decrypting encrypted ones first. Each public entry first
 * closes any open window of the same player type, so one of each is shown at a time. Windows start
 * topmost and Win_Rendered drops that after the first render, bringing them to the front without
 * pinning them there. When a player closes, NotifyLantevanClassClosedPlayer tells other clients
 * over the pipe if a class is in progress.
 */
using SELMELIO.HttpProxy.Files;
using SELMELIO.Networks;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Utilities;
using SELMELIO.Windows;
using AudioPlayer = SELMELIO.ZalreMex.View.AudioPlayer;
using lantevan.Brivenex.Extensions;
using HttpHelper = lantevan.Brivenex.Extensions.HttpHelper;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.reader.View;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace lantevan.Brivenex.Commands
{
    public class PlayMultiMediaCommand
    {
        public static void PlayAudio(string url, string title, Window owner, bool encryptorFlg = false)
        {
            // The player is centred horizontally in the work area, with its centre 50 pixels above
            // the work area's bottom; the lines below subtract half the window size to turn this
            // centre into a top-left corner.
            var bottomPoint = new Point((int)(SystemParameters.WorkArea.Left + SystemParameters.WorkArea.Width / 2), (int)(SystemParameters.WorkArea.Bottom - 50));

            //这个音频播放窗体只打开一个（2016-01-05）
            Application.Current.Windows.OfType<AudioPlayer>().ToList().ForEach(p => p.Close());
            // Encrypted audio is played through the URL returned by the decrypting proxy rather
            // than the raw URL.
            var win = new AudioPlayer(encryptorFlg ? CreateDecryptedProxy(url) : url, title, null);
            win.ContentRendered += Win_Rendered;
            win.Closed += Player_Closed;
            win.Owner = owner;
            win.Left = bottomPoint.X - win.Width / 2;
            win.Top = bottomPoint.Y - win.Height / 2;
            win.Activate();
            win.Topmost = true;
            // Show returns at once, unlike the video and picture players, which block in
            // ShowDialog until closed.
            win.Show();
        }

        public static void PlayVideo(string url, string title, Window owner, bool encryptorFlg = false)
        {
            Application.Current.Windows.OfType<WpfVideoPlayer>().ToList().ForEach(p => p.Close());
            Window win = new WpfVideoPlayer(encryptorFlg ? CreateDecryptedProxy(url) : url, title);
            win.ContentRendered += Win_Rendered;
            win.Closed += Player_Closed;
            win.Owner = owner;
            win.Activate();
            win.Topmost = true;
            win.ShowDialog();
        }

        /// <summary>
        /// Dispatches on the exact, case-sensitive extension: .ggb goes to the GeoGebra viewer and
        /// both .html and .swf to the HTML viewer; any other extension opens nothing.
        /// </summary>
        public static void PlayFlash(string url, string title, Window onwer, bool isEncrypt)
        {
            if (Path.GetExtension(url) == ".ggb")
                PlayGgb(url, title, onwer, isEncrypt);
            if (Path.GetExtension(url) == ".html")
            {
                PlayHtml(url, title, onwer, isEncrypt);
            }
            if (Path.GetExtension(url) == ".swf")
            {
                PlayHtml(url, title, onwer, isEncrypt);
            }
        }

        public static void PlayPicture(string url, string title, Window owner, bool encryptorFlg = false)
        {
            var files = new List<string>();
            // A remote file is cached in the temp folder under the name taken from the URL; an
            // existing local path is used as is, and a download happens only when neither file
            // exists.
            var filePath = Path.Combine(Path.GetTempPath(), url.GetFileName());
            filePath = File.Exists(url) ? url : filePath;
            if (!File.Exists(filePath))
            {
                HttpHelper.Download(url, filePath);
            }

            Application.Current.Windows.OfType<PicturePreview>().ToList().ForEach(p => p.Close());

            // For example temp/book.images is decrypted and unpacked into temp/images5 and the
            // pictures are read from temp/images5/book; if that folder already exists the
            // unpacking is skipped.
            if (filePath.EndsWith(".images")) // 美术绘本资源
            {
                var folder = Path.Combine(Path.GetDirectoryName(filePath), "images5");
                var toPath = Path.Combine(folder, Path.GetFileNameWithoutExtension(filePath));
                if (!Directory.Exists(toPath))
                {
                    using (var fileStream = new FileDecryptedStream(File.OpenRead(filePath)))
                    {
                        DotZipHelper.Decompression(fileStream, folder);
                    }
                }
                files.AddRange(Directory.GetFiles(toPath));
            }
            else
            {
                // An encrypted picture is shown from its decrypted copy.
                files.Add(PlayerRealFile(filePath, encryptorFlg));
            }

            var view = new PicturePreview();
            view.ContentRendered += Win_Rendered;
            view.Closed += Player_Closed;
            view.InitData(files, true, true);
            view.Owner = owner;
            view.Activate();
            view.Topmost = true;
            view.Left = 0;
            view.Top = 0;
            view.ShowDialog();
        }

        /// <summary> 开始打开Html教材 </summary>
        private static void PlayHtml(string url, string title, Window onwer, bool isEncrypt)
        {
            //这个flash播放窗体只打开一个（2016-01-05）
            Application.Current.Windows.OfType<H5ViewPlayer>().ToList().ForEach(p => p.Close());

            // Closing the HTML viewer reports to the class through the same notification as the
            // other players.
            var bookRes = new BookResHelper(onwer) { CloseExMehtod = NotifyLantevanClassClosedPlayer };

            if (isEncrypt)
            {
                // This holds the page's file name, not its extension. For an encrypted page such
                // as .../lesson/index.html the package URL becomes .../lesson.ppub; saved as
                // lesson.ppub in the temp folder, it is unpacked into temp/ppub5 and the page is
                // expected at temp/ppub5/lesson/index.html.
                var fileExtension = Path.GetFileName(url);
                var extensionPackageUrl = url.Replace("/" + fileExtension, ".ppub");
                var fullPackageFileName = Path.Combine(Path.GetTempPath(), extensionPackageUrl.GetFileName());
                var toPath = Path.Combine(Path.GetDirectoryName(fullPackageFileName), "ppub5");
                var htmlFullPath = Path.Combine(toPath, Path.GetFileNameWithoutExtension(fullPackageFileName), fileExtension);

                // The download and the unpacking are each skipped when their result is already on
                // disk, so a second open works from the cache.
                if (!File.Exists(fullPackageFileName))
                {
                    HttpHelper.Download(extensionPackageUrl, fullPackageFileName);
                }
                if (!File.Exists(htmlFullPath))
                {
                    using (var fileStream = new FileDecryptedStream(File.OpenRead(fullPackageFileName)))
                    {
                        DotZipHelper.Decompression(fileStream, toPath);
                    }
                }
                bookRes.OpenH5Resource(htmlFullPath, title, Path.GetDirectoryName(htmlFullPath));
            }
            else
            {
                bookRes.OpenOnlineH5Resource(url, title);
            }
        }

        /// <summary> 开始打开Geogebra教材 </summary>
        private static void PlayGgb(string url, string title, Window onwer, bool isEncrypt)
        {
            //这个ggb播放窗体只打开一个（2014-04-01）
            Application.Current.Windows.OfType<GGBToolWindow>().ToList().ForEach(p => p.Close());

            var filePath = Path.Combine(Path.GetTempPath(), url.GetFileName());
            filePath = File.Exists(url) ? url : filePath;
            if (!File.Exists(filePath))
            {
                HttpHelper.Download(url, filePath);
            }

            // Encrypted .ggb files are decrypted to a sibling copy before being handed to the
            // viewer.
            filePath = PlayerRealFile(filePath, isEncrypt);

            var ggbHtmlPath = Path.Combine(LantevanPathHelper.GetAppToolPath(SdkConstants.GGB_APP_ID), "ggb_index.html");

            // The viewer page comes from a separately installed GGB tool; without it the user is
            // told to install it and nothing opens.
            if (!File.Exists(ggbHtmlPath))
            {
                CustomMessageBox.Info("该资源需要GGB插件支持，请到应用中心下载GGB插件使用", "确定", "", onwer);
                return;
            }


            new BookResHelper(onwer) { CloseExMehtod = NotifyLantevanClassClosedPlayer }.OpenGGB(ggbHtmlPath, filePath);
        }

        /// <summary>
        /// Runs once per window: it unsubscribes itself and clears the Topmost flag set before
        /// showing.
        /// </summary>
        private static void Win_Rendered(object sender, System.EventArgs e)
        {
            (sender as Window).ContentRendered -= Win_Rendered;
            (sender as Window).Topmost = false;
        }

        private static void Player_Closed(object sender, EventArgs e)
        {
            (sender as Window).Closed -= Player_Closed;
            NotifyLantevanClassClosedPlayer();
        }

        private static string PlayerRealFile(string filePath, bool isEncrypt)
        {
            if (!isEncrypt) return filePath;
            // The decrypted copy sits next to the source with 2 added before the extension, e.g.
            // temp/pic.png gives temp/pic2.png; an existing copy is reused, so each file is
            // decrypted once.
            var newFilePath = Path.Combine(Path.GetDirectoryName(filePath), Path.GetFileNameWithoutExtension(filePath) + "2" + Path.GetExtension(filePath));
            if (File.Exists(newFilePath))
            {
                return newFilePath;
            }
            var encryptorHelper = new EncryptorHelper();
            encryptorHelper.FileDecrypt(filePath, newFilePath);
            return newFilePath;
        }

        /// <summary>
        /// 创建教材解密代理URI
        /// </summary>
        /// <param name="url">无教材解密的URI</param>
        /// <returns>返回指向教材解密的Proxy代理URI</returns>
        static string CreateDecryptedProxy(string url)
        {
            return MediaPlayerHelper.GetDecryptedUrl(url);
        }

        /// <summary>
        /// Only during a class is a courseplayerclosed message sent to the other clients; otherwise
        /// closing a player sends nothing.
        /// </summary>
        private static void NotifyLantevanClassClosedPlayer()
        {
            if (CommonParamter.Instance.IsInClass)
            {
                NetManager.Instance.SendPipeDataToClient(new PipeMessagePacket
                {
                    Command = "courseplayerclosed",
                }, "");  //发送命令给其他客户端，通知播放完毕
            }
        }
    }
}
