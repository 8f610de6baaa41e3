/*
 * Handles downloads started in a CEF browser by asking the user for a save path and handing the
 * file to a Downloader window. OnBeforeDownload shows a save dialog and makes the chosen name
 * unique with avoidDuplicate. For blob: URLs, which exist only inside the browser, it lets CEF
 * save to that path itself. OnDownloadUpdated forwards CEF progress for blob downloads to the same
 * Downloader and cancels every other CEF download. The dl and isBlobSave fields carry state from
 * one callback to the other.
 */
using System;
using System.IO;
using Xilium.CefGlue;
using Xilium.CefGlue.WindowsForms;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Threading;

namespace DesktopTool
{
    class GepCefDownloadHandler : CefDownloadHandler
    {
        readonly CefWebBrowser _core;
        SynchronizationContext m_SyncContext;
        /// <summary>
        /// Suffix number last used by avoidDuplicate; set back to 0 before each accepted dialog.
        /// </summary>
        int duplicateIndicator = 0;  //同名文件下载重复序列号
        bool isBlobSave = false;
        Downloader dl;

        public GepCefDownloadHandler(CefWebBrowser core)
        {
            _core = core;
            m_SyncContext = SynchronizationContext.Current;
        }

        //上下文菜单选择的另存为
        protected override void OnBeforeDownload(CefBrowser browser, CefDownloadItem downloadItem, string suggestedName, CefBeforeDownloadCallback callback)
        {
            //第一个参数，指定了另存为的文件路径，如果它为空，就会弹出另存为的对话框
            //如果不为空，会直接保存，不会弹出对话框

            SaveFileDialog sfd = new SaveFileDialog();

            // GetExtension includes the dot, e.g. ".pdf"; the dot is stripped below, leaving "pdf"
            // for DefaultExt and the filter.
            string suffix = Path.GetExtension(suggestedName);
            //后缀名
            if (!string.IsNullOrEmpty(suffix))
            {
                if (suffix.StartsWith(".")) suffix = suffix.Substring(1);
                if (!string.IsNullOrEmpty(suffix))
                {
                    sfd.DefaultExt = suffix;
                    sfd.AddExtension = true;
                    string filter = suffix + " files(*." + suffix + ")|";
                    sfd.Filter = filter;
                }
            }
            sfd.RestoreDirectory = true;
            // Overwrite prompting is off because avoidDuplicate picks a new name instead of
            // overwriting.
            sfd.OverwritePrompt = false;
            sfd.Title = "文件下载";
            sfd.FileName = suggestedName;
            if (sfd.ShowDialog() == DialogResult.OK)
            {
                duplicateIndicator = 0;
                string selectedPath = avoidDuplicate(sfd.FileName);

                // For blob: URLs the browser saves into the chosen path; the second argument false
                // stops CEF from showing its own dialog.
                if (downloadItem.Url.StartsWith("blob:"))
                {
                    isBlobSave = true;

                    callback.Continue(selectedPath, false);
                }
                else
                {
                    isBlobSave = false;
                }

                // The window is created in both cases, and isBlobSave tells StartDownload which
                // case applies.
                dl = new Downloader(downloadItem.Url, selectedPath);
                dl.Show();
                dl.StartDownload(isBlobSave);
            }
        }

        //下载更新
        protected override void OnDownloadUpdated(CefBrowser browser, CefDownloadItem downloadItem, CefDownloadItemCallback callback)
        {
            Console.WriteLine(string.Format("当前进度：{0} 速度：{1}", downloadItem.PercentComplete, downloadItem.CurrentSpeed));

            // Only blob downloads were continued in OnBeforeDownload, so only they report progress
            // here; any other item is cancelled.
            if (downloadItem.Url.StartsWith("blob:"))
            {
                dl?.showProgress(downloadItem.PercentComplete);

                // At 100 percent SaveComplete is called. dl is null when no dialog has been
                // accepted yet, which is why both calls use the null check.
                if (downloadItem.PercentComplete==100)
                {
                    dl?.SaveComplete();
                }
            }
            else
            {
                callback.Cancel();
            }

            base.OnDownloadUpdated(browser, downloadItem, callback);
        }

        //避免下载时同名文件覆盖
        string avoidDuplicate(string fileName)
        {
            // Example: if "a.txt" exists and the counter is 0, the name becomes "a(1).txt". If
            // that also exists, the recursive call sees the "(1)" ending and replaces it with
            // "(2)", and so on until a free name is found.
            if (File.Exists(fileName))
            {
                int newIndicator = duplicateIndicator + 1;

                FileInfo fileInfo = new FileInfo(fileName);
                if (Path.GetFileNameWithoutExtension(fileName).EndsWith("(" + duplicateIndicator.ToString() + ")"))
                    fileName = fileInfo.DirectoryName + "\\" + Path.GetFileNameWithoutExtension(fileName).Replace("(" + duplicateIndicator.ToString() + ")", "(" + newIndicator.ToString() + ")") + fileInfo.Extension;
                else
                    fileName = fileInfo.DirectoryName + "\\" + Path.GetFileNameWithoutExtension(fileName) + "(" + newIndicator.ToString() + ")" + fileInfo.Extension;

                duplicateIndicator = newIndicator;

                if (File.Exists(fileName))
                {
                    return avoidDuplicate(fileName);
                }
            }

            return fileName;
        }

    }
}
