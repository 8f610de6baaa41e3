/*
 * Downloads one resource file on a background worker from the devices registered under the
 * PptDownLoad flag, then reports the local path through DownLoadFinishCallback. Callers set
 * ResPath and ResLocalPath before calling ResDownLoadAsync. DoWork runs DownloadFileFunc, which
 * tries each device until one succeeds. The completion callback fires whether or not the download
 * worked. A failure is recorded only as the worker's Result string, which the completion handler
 * does not read.
 */
using System;
using System.IO;
using System.ComponentModel;
using SELMELIO.Models;
using SELMELIO.Controls;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.HttpProxy;
using SELMELIO.DataAnalytics;
using SELMELIO.ZalreMex.Enums;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 下载资源帮助类
    /// </summary>
    public class ResDownloadHelper
    {
        public ResDownloadHelper()
        {
            mHttpOper = new HttpHelper();
            mWorkerResDownload = new BackgroundWorker();
            mWorkerResDownload.DoWork += new DoWorkEventHandler(MWorkerResDownload_DoWork);
            mWorkerResDownload.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MWorkerResDownload_RunWorkerCompleted);
        }


        /// <summary>
        /// 资源路径
        /// </summary>
        public string ResPath { get; set; }

        /// <summary>
        /// 保存的本地路径
        /// </summary>
        public string ResLocalPath { get; set; }


        BackgroundWorker mWorkerResDownload;
        /// <summary>
        /// 下载结束回调通知
        /// </summary>
        public DownLoadFinish DownLoadFinishCallback;
        private HttpHelper mHttpOper;

        /// <summary>
        /// 异步下载资源
        /// </summary>
        public void ResDownLoadAsync()
        {
            // A call made while a download is still running is ignored, so a caller that changed
            // ResPath meanwhile gets no second download.
            if (mWorkerResDownload.IsBusy == true)
            {
                //如果线程忙， 则 不执行操作。
                return;
            }
            mWorkerResDownload.RunWorkerAsync();
        }


        void MWorkerResDownload_DoWork(object sender, DoWorkEventArgs e)
        {
            if (DownloadFileFunc() == false)
            {
                // Exceptions from the download attempts are caught inside DownloadFileFunc, so
                // failure usually reaches the worker as this Result rather than as an Error.
                e.Result = "download custom file failed!";
                return;
            }


        }
        void MWorkerResDownload_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (DownLoadFinishCallback != null)
            {
                // The callback receives ResLocalPath even when every device failed, so receivers
                // cannot tell success from failure by this argument alone.
                DownLoadFinishCallback.Invoke(this.ResLocalPath);
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <returns></returns>
        private bool DownloadFileFunc()
        {
            bool blnRet = false;//下载是否成功

            // The second argument to GetWebDevices is true here, the same as in the photo
            // download.
            var webDevList = RequestUrls.GetWebDevices(DeviceFlags.PptDownLoad, true);
            foreach (var dev in webDevList)
            {
                var dType = dev.ServiceType;
                switch ((DeviceTypes)dType)
                {
                    default:
                        //Do nothing
                        break;
                    case DeviceTypes.Http:
                        string strHttpUrl = ExplorerHelper.CreateWebSrvUrlByDev(dev);

                        // The Http branch strips the leading separator from the ResPath property
                        // itself, so later devices and later calls see the shortened value.
                        if (this.ResPath.StartsWith("/") || this.ResPath.StartsWith(@"\"))
                        {
                            this.ResPath = ResPath.Substring(1);
                        }
                        strHttpUrl = Path.Combine(strHttpUrl, ResPath);
                        try
                        {
                            blnRet = mHttpOper.HttpDownFile(strHttpUrl, ResLocalPath);
                        }
                        catch (Exception ex)
                        {
                            blnRet = false;
                            LogHelper.Instance.Error("http down extfile help file failed: " + ex.Message);
                        }
                        break;
                    case DeviceTypes.Https:
                        LogHelper.Instance.Error("https产品手册 暂未实现！！！");
                        break;
                    case DeviceTypes.AliYun:
                        // The AliYun branch strips a local copy instead, so ResPath keeps its
                        // original form for the fourth argument below.
                        string dest = ResPath;

                        string strAliUrl = ResPath;

                        if (dest.StartsWith("/") || dest.StartsWith(@"\"))
                        {
                            dest = dest.Substring(1);
                        }

                        var bkAcl = dev.BucketAcl;
                        // A private bucket uses a request URL built with the long-time extension
                        // setting. Any other ACL uses the public service URL plus "/" and the
                        // path.
                        if (bkAcl == VarConstant.bucketAclPrivate)
                        {
                            string ext = CommonParamter.Instance.strOssExtLongTime;
                            strAliUrl = ExplorerHelper.CreateRequestAliyunUrl(dev.Id, dest, ext);
                        }
                        else
                        {
                            strAliUrl = ExplorerHelper.CreateAliyunWebSrvUrl(dev) + "/" + dest;
                        }
                        //确保原始路径地址正确
                        try
                        {
                            // ResPath is passed unchanged as the last argument, so its leading
                            // separator is kept unless an earlier Http attempt removed it.
                            blnRet = mHttpOper.HttpDownFile(strAliUrl, ResLocalPath, false, ResPath);
                        }
                        catch (Exception ex)
                        {
                            blnRet = false;
                            LogHelper.Instance.Error("AliYun 产品手册 file help file failed: " + ex.Message);
                        }
                        break;
                    case DeviceTypes.UcSql:
                        LogHelper.Instance.Error("UcSql 产品手册 暂未实现！！！");
                        break;
                }
                // Only the current device's result is checked. An unsupported type or a failure
                // moves on to the next device.
                if (blnRet)
                {
                    //如果下载成功，跳出循环。
                    break;
                }
            }

            // The result is false when no device is registered or every attempt fails.
            return blnRet;
        }
    }
}
