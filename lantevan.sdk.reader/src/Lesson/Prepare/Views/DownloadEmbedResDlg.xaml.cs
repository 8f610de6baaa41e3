/*
 * Runs a resource download on a background worker while the dialog is shown modally, then closes
 * the dialog with true or false depending on what the worker produced. Start attaches the worker
 * handlers, starts the work with the resource id and then blocks in ShowDialog. The completion
 * handler runs back on the UI thread, stores Result and sets DialogResult, which ends ShowDialog.
 * The close button can end the dialog early with false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.Windows;
using lantevan.sdk.reader.Common.Package;
using lantevan.sdk.reader.Lesson.Services;
using lantevan.sdk.utility.View;

namespace lantevan.sdk.reader.Lesson.Prepare.Views
{
    public partial class DownloadEmbedResDlg 
    {
        private BackgroundWorker _exportWorker;
        /// <summary>
        /// Static, so one downloader is shared by every dialog instance.
        /// </summary>
        private static readonly PackageResDownloader _resDownloader = new PackageResDownloader();
        private readonly TextBookFileHelper _tbFileOper;
        private readonly TransFileCommonHelper _trnasHelper;
        public ResourcesModel Result;        
        public DownloadEmbedResDlg()
        {
            InitializeComponent();                        
            _exportWorker = new BackgroundWorker();
            _tbFileOper = new TextBookFileHelper();
            _trnasHelper = new TransFileCommonHelper();
            Result = null;
            
        }

        public bool? Start(string resId)
        {
            _exportWorker.DoWork += Download;
            _exportWorker.RunWorkerCompleted += ExportWorker_RunWorkerCompleted;
            _exportWorker.RunWorkerAsync(resId);
            return ShowDialog();
        }

        private void Download(object sender, DoWorkEventArgs e)
        {
            try
            {
                var resId = (string)e.Argument;
                // DoWork runs off the UI thread, so the status text is set through the dispatcher.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    tb_info.Text = "正在获取资源文件";
                }));
                var res = LantevanService.EmbedResInfo(resId, true).ResInfo;
                ResFileInfo nqResFileInfo;
                // A non-zero return from either download leaves e.Result unset (null), so
                // completion finds no ResourcesModel and closes with false.
                if (_resDownloader.DownloadNqRes(res, out nqResFileInfo) != 0) { return; }
                List<ResFileInfo> commonfileInfoLst;
                if (_resDownloader.DownloadCommonFiles(res.Relys, out commonfileInfoLst) != 0)
                {
                    return;
                }
                e.Result = res;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                e.Result = null;
            }
        }

        private void ExportWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                // Result stays null unless the worker's result is a ResourcesModel, so an early
                // return or a caught exception closes with false.
                Result = e.Result as ResourcesModel;
                if (Result == null)
                {
                    DialogResult = false;
                    return;
                }

                DialogResult = true;
            }
            catch
            {
                return;
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            var isClose = true;
            // Asks for confirmation only while the worker is busy. Unhooking completion stops a
            // later finish from setting DialogResult again, but the download itself keeps running.
            if (_exportWorker.IsBusy)
            {
                isClose = CustomMessageBox.Question("正在执行导出操作，退出后操作将中断，是否继续关闭？", "是", "否", this, WindowStartupLocation.CenterOwner);
            }
            if (!isClose)
                return;
            _exportWorker.RunWorkerCompleted -= ExportWorker_RunWorkerCompleted;
            DialogResult = false;
        }

    }
}
