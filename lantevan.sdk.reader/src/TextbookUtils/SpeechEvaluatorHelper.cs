/*
 * Lets only a logged-in user open the spoken-language evaluator: OpenSpeechEvaluator shows a
 * prompt and stops when nobody is logged in, otherwise it opens the evaluator for the current user
 * id and the given book id.
 */
using SELMELIO.DataAnalytics;
using SELMELIO.LocalDB;
using SELMELIO.Utilities;
using lantevan.sdk.utility.Interfaces;
using System.Collections.Generic;
using System.Windows;

namespace lantevan.sdk.reader.TextbookUtils
{
    /// <summary>
    /// 口语评测打开工具类
    /// </summary>
    public class SpeechEvaluatorHelper
    {
        /// <summary>
        /// 日志记录
        /// </summary>
        public static IDataStatistic DataStatistic { get; set; }

        /// <summary>
        /// 显示口语评测窗口
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="bookId">bookId</param>
        public static void OpenSpeechEvaluator(Window owner, string bookId = "")
        {
            var msg = "登录后可以练口语了呦";
            // Login state is read from the global user context on every call.
            if (!Global.g_UserContext.BoolIsLogin)
            {
                ContorlHelper.ShowMessageBox(msg);
                return;
            }
            // The single bookId is wrapped in a one-item list, the form openSpeechEvaluator
            // accepts.
            SELMELIO.SpeechEvaluator.OpenHelper.openSpeechEvaluator(owner
            , Global.g_UserContext.StrUserID
            , new List<string> { bookId });
        }

    }
}
