using System;
using System.Collections.Generic;
using System.Linq;

namespace Rostrum.Entity
{
    /// <summary>
    /// The methods the teacher client's web pages may call through the JS bridge.
    /// </summary>
    public class CefMethod
    {
        /// <summary>
        /// Enum member names are the exact method names a page may call, so renaming a member
        /// renames the callable method.
        /// </summary>
        public enum CefMethods
        {
            setWindow,
            setHook,
            openBrowUrl,
            getLocalStorage,
            saveLocalStorage,
            SwitchTitleBarMode,
            PlayMusic,
            PauseMusic,
            UpdateMessages,
            RollCallNav,
            ApplicationMarketClick,
            DownTextBook,
            DownloadBook,
            StartAIpreparation,
            EndAIpreparation,
            GoToAddIpaStudent,
            OpenMindMap,
            OpenR4Home,
            OpenWordsStudyWin,
            WordChinese,
            JStoCS_CloseInteractiveTool,
            JStoCS_OpenMindMap,
            JStoCS_OpenWordStudy
        }

        /// <summary>
        /// Case-insensitive comparison; a null methodName throws NullReferenceException.
        /// </summary>
        public static bool IsMatch(CefMethods targetMethod, string methodName)
        {
            return targetMethod.ToString().ToLower().Equals(methodName.ToLower());
        }

        /// <summary>
        /// Names the pages call that the bridge compares as plain text rather than through the enum.
        /// </summary>
        public static List<string> legacy = new List<string>
        {
            "getCefData", "getUserBooks", "getUserBooksAll", "getUserAllBooks", "OpenBook", "openGepBook", "gepBook",
            "toMyBookShelf", "InfoModified", "closeWindow", "OutofService", "OpenNewWindow", "resource_center_share",
            "getMethodNameList", "IsNeedToClose", "ConfirmClosingWindow", "task_center", "openNewWindowWithData",
            "SaveCase", "OpenCloudPreview", "OpenTaskPreview", "OpenResPreview", "CloseResPreview", "readClipboard"
        };

        public static IEnumerable<string> GetList()
        {
            // Union drops duplicates, so a name in both the enum and this list appears once.
            return Enum.GetNames(typeof(CefMethods)).ToList().Union(legacy);
        }
    }
}
