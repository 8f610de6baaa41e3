/*
 * Fetches one page of topics or activities from the web server and fills in each entry's display
 * image URLs. SubjectOrActivityList posts the type and paging values and copies the page count
 * from the response onto every entry. It then calls SetImageSource for each entry, which takes the
 * first resource-service device and builds the URLs according to that device's service type.
 * Failures in either method are logged and not thrown to the caller.
 */
using SELMELIO.CaptureLib;
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Windows;
using SELMELIO.ZaldeNix;
using System.Windows;
using System.Web;
using SELMELIO.ZalreMex.Common;
using Newtonsoft.Json;
using SELMELIO.ZalreMex.ViewModel.BRecite;
using Newtonsoft.Json.Linq;
using SELMELIO.ZalreMex.Model.BRecite;
using SELMELIO.Threading;
using SELMELIO.ZalreMex.Paramter;

namespace SELMELIO.ZalreMex.Commands
{
    /// <summary>
    /// 专题集合请求
    /// </summary>
    public class SubjectRequestCommand
    {
        #region 变量

        // oss 资源地址
        private static string mOssUrl = "http://oss.example/";

        #endregion

        #region 接口事例

        /// <summary>
        /// 获取专题或者活动
        /// </summary>
        /// <param name="type"> subject or activity </param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static List<ActivityViewModel> SubjectOrActivityList(string type, int currentPage = 1, int pageSize = 12)
        {
            // Created before the try so that both the error-code path and the catch return a list.
            // If an exception stops the loop midway, that list may be partly filled.
            List<ActivityViewModel> activityModelLst = new List<ActivityViewModel>();
            try
            {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("currentPage", currentPage.ToString());
                dic.Add("pageSize", pageSize.ToString());
                dic.Add("type", type);
                HttpHelper http = new HttpHelper();
                string rs = http.HttpPost(ConfigHelper.WebServerUrl + "/page/topic.getListByPage.do", dic);
                BActivityResultModel theResult = JsonConvert.DeserializeObject<BActivityResultModel>(rs);
                // Any ErrorCode other than 1 yields an empty list. If deserialization yields null,
                // reading ErrorCode throws and the catch returns the empty list instead.
                if (theResult.ErrorCode != 1)
                {
                    return activityModelLst;
                }

                foreach (var item in theResult.AcResData.ActivityList)
                {
                    // The page count is stored on each entry, since the returned list has no other
                    // place to carry it.
                    item.PageCount = theResult.AcResData.PageCount;

                    // Called once per entry, so the device lookup in SetImageSource is repeated
                    // for every item.
                    SetImageSource(item);
                    activityModelLst.Add(item);
                }
                return activityModelLst;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("SubjectOrActivityList error：" + ex.ToString());
                return activityModelLst;
            }
        }

        /// <summary>
        /// 设置图片资源
        /// </summary>
        /// <param name="activitymodel"></param>
        /// <returns></returns>
        private static void SetImageSource(ActivityViewModel activitymodel)
        {
            try
            {
                // Only the first device returned for the COMB flag is used. With none, the fixed
                // OSS prefix is used and the paths are appended without trimming a leading slash;
                // a null path leaves just the prefix.
                DeviceModel device = RequestUrls.GetWebDevices(SELMELIO.Models.DeviceFlags.COMB, true).FirstOrDefault();
                if (device == null)
                {
                    activitymodel.AcrossImageSource = mOssUrl + activitymodel.AcrossImagePath;
                    activitymodel.AcrossImageSource2 = mOssUrl + activitymodel.AcrossImagePath2;
                    activitymodel.NormalImageSource = mOssUrl + activitymodel.NormalImagePath;
                }
                else
                {
                    switch (device.ServiceType)
                    {
                        case (int)ZaldeNix.ServiceType.InHouse:
                            // InHouse strips one leading "/" or "\" from each path and appends the
                            // path directly to the device URL, so "/img/a.png" becomes "img/a.png"
                            // after the prefix. Only one character is removed, so "//x" keeps a
                            // slash.
                            if (activitymodel.AcrossImagePath != null)
                            {
                                if (activitymodel.AcrossImagePath.StartsWith("/") || activitymodel.AcrossImagePath.StartsWith(@"\"))
                                {
                                    activitymodel.AcrossImagePath = activitymodel.AcrossImagePath.Substring(1);
                                }
                            }
                            if (activitymodel.AcrossImagePath2 != null)
                            {
                                if (activitymodel.AcrossImagePath2.StartsWith("/") || activitymodel.AcrossImagePath2.StartsWith(@"\"))
                                {
                                    activitymodel.AcrossImagePath2 = activitymodel.AcrossImagePath2.Substring(1);
                                }
                            }
                            if (activitymodel.NormalImagePath != null)
                            {
                                if (activitymodel.NormalImagePath.StartsWith("/") || activitymodel.NormalImagePath.StartsWith(@"\"))
                                {
                                    activitymodel.NormalImagePath = activitymodel.NormalImagePath.Substring(1);
                                }
                            }

                            // A null path adds nothing to the concatenation, so that image URL is
                            // just the device URL.
                            string path = ExplorerHelper.CreateWebSrvUrlByDev(device);
                            string acrossimagesource = path + activitymodel.AcrossImagePath;
                            string acrossimagesource2 = path + activitymodel.AcrossImagePath2;
                            string normalimagesource = path + activitymodel.NormalImagePath;
                            activitymodel.AcrossImageSource = acrossimagesource;
                            activitymodel.AcrossImageSource2 = acrossimagesource2;
                            activitymodel.NormalImageSource = normalimagesource;
                            break;
                        // Local only logs an error; the image sources keep their earlier values.
                        // Service values that match no case change nothing either.
                        case (int)ZaldeNix.ServiceType.Local:
                            LogHelper.Instance.Error("资源服务不能是本地");
                            break;
                        case (int)ZaldeNix.ServiceType.AliYun:
                            // AliYun trims the paths the same way, but puts "/" between the device
                            // URL and each path. So "/img/a.png" yields a single slash after a
                            // prefix that has no trailing slash.
                            if (activitymodel.AcrossImagePath != null)
                            {
                                if (activitymodel.AcrossImagePath.StartsWith("/") || activitymodel.AcrossImagePath.StartsWith(@"\"))
                                {
                                    activitymodel.AcrossImagePath = activitymodel.AcrossImagePath.Substring(1);
                                }
                            }
                            if (activitymodel.AcrossImagePath2 != null)
                            {
                                if (activitymodel.AcrossImagePath2.StartsWith("/") || activitymodel.AcrossImagePath2.StartsWith(@"\"))
                                {
                                    activitymodel.AcrossImagePath2 = activitymodel.AcrossImagePath2.Substring(1);
                                }
                            }
                            if (activitymodel.NormalImagePath != null)
                            {
                                if (activitymodel.NormalImagePath.StartsWith("/") || activitymodel.NormalImagePath.StartsWith(@"\"))
                                {
                                    activitymodel.NormalImagePath = activitymodel.NormalImagePath.Substring(1);
                                }
                            }

                            string path0 = ExplorerHelper.CreateAliyunWebSrvUrl(device);

                            string acrossimagesource0 = path0 + "/" + activitymodel.AcrossImagePath;
                            string acrossimagesource1 = path0 + "/" + activitymodel.AcrossImagePath2;
                            string normalimagesource0 = path0 + "/" + activitymodel.NormalImagePath;

                            activitymodel.AcrossImageSource = acrossimagesource0;
                            activitymodel.AcrossImageSource2 = acrossimagesource1;
                            activitymodel.NormalImageSource = normalimagesource0;
                            break;
                        // Tencent also only logs, leaving the image sources unset by this method.
                        case (int)ZaldeNix.ServiceType.Tencent:
                            LogHelper.Instance.Error("暂时还没处理tencent的业务逻辑");
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors, including those from the device lookup, are logged, and the entry keeps
                // whatever sources were set before the failure.
                LogHelper.Instance.Error("SetImageSource error:" + ex.ToString());
            }
        }

        #endregion
    }
}
