/*
 * Saves and loads courseware as UTF-8 JSON without a byte-order mark. SaveAs stamps the modify
 * time and each page's group id before writing. TryLoad parses a user file already on disk.
 * TryLoadOfficial first downloads the official file to the given local path, using a URL built
 * from the lesson folder name, and then reads that file back. After an official load,
 * IniAuditState copies review states onto the pages on a background task, so they may arrive after
 * the caller already has the result.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using SELMELIO.DataAnalytics.Bootstrap;
using SELMELIO.DataAnalytics.Tracker;
using SELMELIO.Logs;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Utilities;
using lantevan.sdk.models.LessonData;
using Newtonsoft.Json;
using lantevan.sdk.reader.Common;
using lantevan.sdk.reader.Enums;
using lantevan.sdk.reader.View.Textbook;
using Point = System.Drawing.Point;

namespace lantevan.sdk.reader.Lesson.Extensions
{
    /// <summary>
    /// 课件扩展接口.
    /// </summary>
    public static class CoursewareMainDataExtensions
    {
        /// <summary>
        /// 保存.
        /// </summary>
        /// <param name="data">当前数据.</param>
        /// <param name="fileName">需要保存到的文件名 .</param>
        /// <returns></returns>
        public static bool SaveAs(this CoursewareMainData data, string fileName)
        {
            // Both counts go to the tracker before the file is written, so they are recorded even
            // if the write fails.
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Numberofcards, data.CardCount.ToString());
            
            TrackerManager.Tracker.KeyPoint(LessonKeyPoint.Numberofembeddedresources, data.EmbedResCount.ToString());
            

            // Local time as year-month-day-hour-minute-second, all joined by dashes.
            data.ModifyTime = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
            // Each page is stamped with the Id of the group it sits in, so the saved JSON keeps
            // page-to-group membership.
            data.CourseWareResources.ToList().ForEach(g =>
            {
                g.Pages.ToList().ForEach(p => { p.GroupId = g.Id; });
            });
            var dir = Path.GetDirectoryName(fileName);
            // A file name with no directory part gives an empty dir, which CreateDirectory rejects
            // with an exception; a folder that already exists is left as is.
            Directory.CreateDirectory(dir);
            var str = JsonConvert.SerializeObject(data);
            File.WriteAllText(fileName, str,new UTF8Encoding(false));
            // True is the only return value; any failure reaches the caller as an exception.
            return true;
        }

        /// <summary>
        /// 加载课件文件.
        /// </summary>
        /// <param name="lantevanOfficialCoursewareFile">官方课件文件.</param>
        /// <param name="result">结果.</param>
        /// <returns></returns>
        public static bool TryLoadOfficial(this string lantevanOfficialCoursewareFile, out CoursewareMainData result)
        {
            result = null;
            try
            {
                // A chapter without official courseware downloads nothing: true with a null
                // result, so the caller keeps what it has and shows no error.
                result = LoadOfficial(lantevanOfficialCoursewareFile);
                if (result != null)
                {
                    IniAuditState(result);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"边栏数据[官方]加载时出现问题.{ex}");
            }

            return false;
        }

        public static bool TryLoad(this string calbeVanwareFile, out CoursewareMainData result)
        {
            result = null;
            try
            {
                result = Load(calbeVanwareFile);               
                // A file holding just the JSON null still returns true with a null result; a
                // missing file throws, and the method returns false.
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error($"边栏数据[用户]加载时出现问题.{ex}");
            }

            return false;
        }


        private static CoursewareMainData LoadOfficial(string lantevanOfficialCoursewareFile)
        {
            var lessonId = Path.GetFileName(Path.GetDirectoryName(lantevanOfficialCoursewareFile));
            var peptCourseFileServerPath = $"/pub_cloud/60/{lessonId}/{Path.GetFileName(lantevanOfficialCoursewareFile)}";
            var downLoadUrl = TransFileCommonHelper.GetResUrl(SELMELIO.Models.DeviceFlags.TKpad, peptCourseFileServerPath);

            // The download goes through RetryHelper.On with 2; when that reports failure, null
            // comes back and no file is read.
            var succeesed = RetryHelper.On(() => DownLoadXcFile(downLoadUrl, lantevanOfficialCoursewareFile), 2);
            if (!succeesed)
            {
                return null;
            }

            // Parses the copy that DownLoadXcFile just wrote, not the response text.
            return JsonConvert.DeserializeObject<CoursewareMainData>(File.ReadAllText(lantevanOfficialCoursewareFile, new UTF8Encoding(false)));
        }

        private static CoursewareMainData Load(string calbeVanwareFile)
        {
            return JsonConvert.DeserializeObject<CoursewareMainData>(File.ReadAllText(calbeVanwareFile, new UTF8Encoding(false)));
            
        }

        private static void IniAuditState(CoursewareMainData result)
        {
            // The task is not awaited; its exceptions are logged inside it and never reach
            // TryLoadOfficial.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    SideBarAuditDataRoot sideBarAuditDataRoot = AuditingHelper.GetAllSideBarPagePass(result.ChapterId);
                    // With no reply, a result code other than 110, or no cards, the pages keep
                    // their states and the counts stay unchanged.
                    if (sideBarAuditDataRoot == null || sideBarAuditDataRoot._APP_RESULT_OPT_CODE != 110 ||
                        sideBarAuditDataRoot.card_list == null || sideBarAuditDataRoot.card_list.Length == 0)
                    {
                        return;
                    }

                    foreach (var item in result.Pages.ToList())
                    {
                        // Cards match pages by id. A page with no card keeps its state, and when
                        // ids are duplicated the first card wins.
                        var card = sideBarAuditDataRoot.card_list.Where(c => c.id == item.Id).FirstOrDefault();
                        if (card != null)
                        {
                            item.AuditState = card.state;
                        }
                    }

                    result.AuditedCount = sideBarAuditDataRoot.ok_cnt;
                    // The total adds ok_cnt, no_cnt and ng_cnt, e.g. 5 + 3 + 2 = 10.
                    result.TotalCount = sideBarAuditDataRoot.ok_cnt + sideBarAuditDataRoot.no_cnt + sideBarAuditDataRoot.ng_cnt;
                    result.UnAuditCount = sideBarAuditDataRoot.no_cnt;
                    result.NoPassCount = sideBarAuditDataRoot.ng_cnt;
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error($"获取边栏数据审核状态失败{ex}");
                }
            });
        }

        /// <summary>
        /// Downloads the URL as text and saves it to saveAs, creating its folder. Any exception
        /// gives false, and the file is written only after the whole text has arrived.
        /// </summary>
        internal static bool DownLoadXcFile(string url, string saveAs)
        {
            try
            {
                using (WebClientEx webClient = new WebClientEx())
                {
                    webClient.Encoding = new UTF8Encoding(false);
                    // The client id joins the url's query, or starts one.
                    var json = webClient.DownloadString(url.WithClientId());
                    Directory.CreateDirectory(Path.GetDirectoryName(saveAs));
                    File.WriteAllText(saveAs, json,new UTF8Encoding(false));
                }
            }
            catch (WebException)
            {
                //可能没有生成课件
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        
        private static string CloudFileFolder(string fileName)
        {
            string lessonId = Path.GetFileName(Path.GetDirectoryName(fileName));

            // Trim('/') removes slashes only at the ends: org path /o1/, user u2 and lesson L1
            // give /my_cloud/o1/u2/sys/lesson/L1.
            return $"/my_cloud/{CommonParamter.Instance.OrgsPath.Trim('/')}/{CommonParamter.Instance.LoginUserId.Trim('/')}/sys/lesson/{lessonId}";
        }
    }
}
