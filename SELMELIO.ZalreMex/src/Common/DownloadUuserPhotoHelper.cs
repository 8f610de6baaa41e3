/*
 * Runs the user-photo download on a background worker with up to three attempts, then reports the
 * outcome through SetUserPhotoCallBack. Each attempt uses a new DownloadHelper, whose
 * DownloadUserPhoto writes the local file path into ExplorerHelper.LocalPhotoFullName on success;
 * this class reads that shared value afterwards. A request made while the worker is still running
 * is dropped, not queued.
 */
using System;

using System.IO;
using System.ComponentModel;
using SELMELIO.Models;
using SELMELIO.Controls;
using SELMELIO.Logs;
using SELMELIO.DataAnalytics;
using SELMELIO.ZalreMex.Paramter;

namespace SELMELIO.ZalreMex.Common
{
    public class DownloadUuserPhotoHelper
    {
        public DownloadUuserPhotoHelper()
        {
            mWorkerUpdate = new BackgroundWorker();
            mWorkerUpdate.DoWork += new DoWorkEventHandler(mWorkerUpdate_DoWork);
            mWorkerUpdate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(mWorkerUpdate_RunWorkerCompleted);
        }


        BackgroundWorker mWorkerUpdate;

        /// <summary>
        /// 设置用户头像 回调
        /// </summary>
        public SetUserPhoto SetUserPhotoCallBack { get; set; }



        /// <summary>
        /// 异步下载用户图片
        /// </summary>
        public void DownloadUuserPhotoAsync(string strPhotoPath)
        {
            if (mWorkerUpdate.IsBusy == true)
            {
                //如果线程忙， 则 不执行操作。
                return;
            }
            // The photo path travels to DoWork as the worker argument.
            mWorkerUpdate.RunWorkerAsync(strPhotoPath);
        }


        void mWorkerUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            string strPath = e.Argument as string;
            bool isDone = false;
            // A null or empty path skips the download, but the callback below still runs with an
            // empty file name.
            if (string.IsNullOrEmpty(strPath) == false)
            {
                if (strPath.StartsWith("/") || strPath.StartsWith(@"\"))
                {
                    strPath = strPath.Substring(1);
                }
                int tryCount = 0;
                // If the first two attempts fail and the third succeeds, the loop ends with isDone
                // true. After three failures it ends with isDone false.
                while (isDone == false && tryCount < 3)
                {
                    tryCount++;
                    try
                    {
                        DownloadHelper downOper = new DownloadHelper();
                        isDone = downOper.DownloadUserPhoto(strPath);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Instance.Error("mWorkerUpdate_DoWork 下载用户头像失败：" + ex.Message);
                    }
                }

            }
            if (SetUserPhotoCallBack != null)
            {
                // Success also requires the file to exist on disk, so a reported success with no
                // file takes the empty-name branch.
                if (isDone == true && File.Exists(ExplorerHelper.LocalPhotoFullName) == true)
                {
                    SetUserPhotoCallBack(ExplorerHelper.LocalPhotoFullName, CommonParamter.Instance.UserShowName);
                }
                else
                {
                    // The failure branch passes an empty string and queues the callback with
                    // BeginInvoke instead of calling it directly.
                    SetUserPhotoCallBack.BeginInvoke(string.Empty, CommonParamter.Instance.UserShowName, null, null);
                }
            }
        }
        /// <summary>
        /// This only logs exceptions that escaped DoWork, such as one thrown by a directly invoked
        /// callback.
        /// </summary>
        void mWorkerUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                LogHelper.Instance.Error("mWorkerUpdate_RunWorkerCompleted 下载用户头像出现Error:" + e.Error);
            }
        }

    }
}
