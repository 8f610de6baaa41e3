/*
 * Static wrappers that report courseware creation, state and use to LantevanService, and time its
 * playing or editing through the DataStatistic object. The service calls catch every exception,
 * log it and return false, so callers see a failure only as false.
 */
using SELMELIO.Logs;
using lantevan.Brivenex.Models;
using System;

namespace lantevan.Brivenex.Commands
{
    public class StatisticsCourseWareCommand
    {
        public static bool StatisticsCreate(string id, string name, StatisticsCourseWareCreateType createType, CalbeVanwareInfoResponse coursewareInfo, string usrId = "")
        {
            try
            {
                // Without a user id, a login supplies the identity; with one, a response holding
                // just that Uid is used.
                LoginResponse loginResponse = string.IsNullOrEmpty(usrId) ? BrivenexService.Login() : new LoginResponse
                {
                    Uid = usrId
                };

                return LantevanService.StatisticsCourseWareCreate(id, name, loginResponse, createType, coursewareInfo);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                return false;
            }
        }


        public static bool StatisticsState(string id, StatisticsCourseWareState state)
        {
            try
            {
                return LantevanService.StatisticsCourseWareState(id, state);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                return false;
            }
        }


        public static bool StatisticsUsed(string id)
        {
            try
            {
                // Logs in on each call; a failed login also ends in false.
                LoginResponse loginResponse = BrivenexService.Login();
                return LantevanService.StatisticsCourseWareUsed(id, loginResponse);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                return false;
            }
        }


        /// <summary>
        /// 课件播放、编辑时长统计
        /// </summary>
        public static void StatisticsDuringTimeStart(string courseId, bool isEdit)
        {
            // Edit time and play time are tracked separately; when DataStatistic is null, nothing
            // is recorded.
            if (isEdit)//编辑
            {
                NbParameters.Instance.DataStatistic?.EditeKeJianStart(courseId, "");
            }
            else
            {
                NbParameters.Instance.DataStatistic?.OpenKeJian(courseId, "");
            }
        }


        public static void StatisticsDuringTimeClose(string courseId, bool isEdit)
        {
            // The flag must match the one used at start, so that the matching end is recorded.
            if (isEdit)
            {
                NbParameters.Instance.DataStatistic?.EditeKeJianEnd(courseId, "");
            }
            else
            {
                NbParameters.Instance.DataStatistic?.CloseKeJian(courseId, "");
            }
        }
    }
}
