using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Windows;
using GalaSoft.MvvmLight;

namespace Student
{
    /// <summary>
    /// Updates the program: asks the version service for the newest installer, and on the user's
    /// yes downloads it into the temp folder, starts it and ends the program.
    /// </summary>
    public class VersionUpdateModel : ViewModelBase
    {
        private readonly Window window;
        private string message = "正在下载新版本...";
        private double progress;

        public VersionUpdateModel(Window window)
        {
            this.window = window;
        }

        public string Message
        {
            get { return message; }
            set { Set(ref message, value); }
        }

        public double Progress
        {
            get { return progress; }
            set { Set(ref progress, value); }
        }

        /// <summary>
        /// showLatest also tells the user when there is nothing newer.
        /// </summary>
        public void CheckUpdateExNew(Window owner, bool showLatest)
        {
            // Refreshes NewVersionDownloadLink; an empty link means there is nothing newer.
            AppViewModel.Login.CheckUpdateExNew();
            string link = AppViewModel.Login.NewVersionDownloadLink;
            var box = new MsgBoxWinN { Owner = owner };
            if (string.IsNullOrEmpty(link))
            {
                if (showLatest)
                {
                    box.ShowInformation("当前程序已是最新版本");
                    box.ShowDialog();
                }
                return;
            }
            box.ShowConfirm("发现新版本，是否立即更新？");
            box.ShowDialog();
            if (box.result != MessageBoxResult.Yes)
                return;

            string file = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(link).AbsolutePath));
            var client = new WebClient();
            // Both handlers are attached before DownloadFileAsync starts, so no progress or
            // completion is missed.
            client.DownloadProgressChanged += (s, e) => Progress = e.ProgressPercentage;
            client.DownloadFileCompleted += (s, e) =>
            {
                // The client is disposed here, once the download has ended.
                client.Dispose();
                // On error or cancel the progress window stays open and shows the failure text.
                // The program keeps running.
                if (e.Error != null || e.Cancelled)
                {
                    AppViewModel.SaveErrorLog("下载更新失败：" + e.Error?.Message);
                    Message = "下载失败，请稍后再试";
                    return;
                }
                // The installer is started before the program shuts down.
                Process.Start(file);
                Application.Current.Shutdown();
            };
            window.Owner = owner;
            // The progress window is shown before the download begins, so it can receive the first
            // progress update.
            window.Show();
            client.DownloadFileAsync(new Uri(link), file);
        }
    }
}
