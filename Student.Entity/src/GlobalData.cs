/*
 * Process-wide static state shared by any code that references it, with no locking around the
 * fields.
 */
using System;
using System.Collections.Generic;

namespace Student.Entity
{
    public class GlobalData
    {
        public static StudentAccount User { get; set; }
        public static bool IsShuttingDown = false;
        public static bool IsLoginWindow = true;
        public static bool NotAuthorize = false;
        public static string AuthorizeData;
        public static string UserID;
        public static string TaskDetail;
        public static string SubtaskList;
        public static List<LoginInfoModel> UserLogs { get; set; }
        /// <summary>
        /// 获取当前程序路径
        /// </summary>
        /// <returns></returns>
        public static string GetCurrentPath()
        {
            // This is the application base directory, not the working directory.
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
