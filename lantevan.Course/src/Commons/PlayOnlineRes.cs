/*
 * Opens an online course resource by choosing a handler from the resource's source id.
 * OpenOnlineRes records the open through the static DataStatistic hook when one is set. It then
 * sends own or shared resources to OpenOnlineUserRes and the two other known sources to OpenNqRes.
 * Each helper passes the model's id and file format on to an info-level opener. Errors from either
 * path surface in OpenOnlineRes, which logs them and shows a message box.
 */
using SELMELIO.Enums;
using SELMELIO.Logs;
using SELMELIO.Windows;
using lantevan.Course.Models;
using lantevan.sdk.utility.Interfaces;
using LANTEVANCommon;
using System;
using System.Collections.Generic;
using System.Windows;

namespace lantevan.Course.Commons
{
    public partial class PlayOnlineRes
    {
        private SELMELIO.CalveNix.ResourcesDataAccess resDA = new SELMELIO.CalveNix.ResourcesDataAccess();
        public static List<string> lstOnlineFormat = new List<string>() { ".doc", ".docx", ".pdf", ".ppt", ".pptx", ".xls", ".xlsx", ".wav", ".mp3", ".jpeg", ".gif", ".bmp", ".png", ".jpg", ".mp4", ".ggb" };
        /// <summary>
        /// 数据统计接口
        /// </summary>
        public static IDataStatistic DataStatistic { get; set; }

        public static void OpenOnlineRes(CourseResModel courseRes, Window owner, Action<string, string, string, Window> OpenLocalUserRes)
        {
            try
            {
                if (courseRes == null)
                {
                    return;
                }
                // The null-conditional skips statistics when no hook is assigned; because it runs
                // before the source check, opens from unknown sources are still counted.
                DataStatistic?.OpenCommonRes(courseRes.Id, "");
                if (courseRes.ResLyId == Consts.MyRes || courseRes.ResLyId == Consts.ShareRes)//自己的资源/公共备课的资源
                {
                    OpenOnlineUserRes(courseRes, owner, OpenLocalUserRes);
                }
                else if (courseRes.ResLyId == Consts.NqRes || courseRes.ResLyId == Consts.LantevanRes)//名卷/人教的资源
                {
                    OpenNqRes(courseRes, owner);
                }
                else
                {
                    // An unknown source is only logged, so the user sees no message in this case.
                    LogHelper.Instance.Error("打开的在线资源来源未知:[" + courseRes.ResLyId + "、" + courseRes.ResLYTitle + "],无法播放。");
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by either helper land here, since the helpers have no handler
                // of their own.
                CustomMessageBox.Info("查看资源失败!", "确定", "", owner, System.Windows.WindowStartupLocation.CenterScreen);
                LogHelper.Instance.Error(string.Format("查看资源失败:[{0}]。", ex));
            }
        }

        /// <summary>
        /// 打开资源(备课的资源)
        /// </summary>
        /// <param name="courseRes">备课资源</param>
        /// <param name="owner">要附着的窗口</param>
        /// <param name="OpenLocalUserRes"></param>
        private static void OpenOnlineUserRes(CourseResModel courseRes, Window owner, Action<string, string, string, Window> OpenLocalUserRes)
        {
            if (courseRes == null)
            {
                return;
            }
            // The first argument is passed as null, and the flag is true only for MyRes, so shared
            // resources open with false.
            OpenOnlineUserResInfo(null, courseRes.Id, courseRes.FileFormat, courseRes.ResLyId == Consts.MyRes, owner, OpenLocalUserRes);
        }

        /// <summary>
        /// 打开资源(名卷的资源)
        /// </summary>
        /// <param name="courseRes">备课资源</param>
        /// <param name="owner">要附着的窗口</param>
        private static void OpenNqRes(CourseResModel courseRes, Window owner)
        {
            if (courseRes == null)
            {
                return;
            }
            OpenNqResInfo(courseRes.Id, courseRes.FileFormat, owner);
        }
    }
}
