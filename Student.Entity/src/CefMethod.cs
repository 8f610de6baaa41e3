/*
 * Keeps the set of method names accepted by name from the embedded browser side, as a small enum
 * plus a string list. GetList merges the two, and IsMatch compares an incoming name with one enum
 * member.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Student.Entity
{
    public class CefMethod
    {
        public enum CefMethods
        {
            openCaseMind,
            openExternalBrowser,
            setWindow,
            helpPageClose
        }

       /// <summary>
       /// Lower-cases both sides before comparing, so "SetWindow" matches setWindow. A null
       /// methodName throws NullReferenceException.
       /// </summary>
       public static bool IsMatch(CefMethods targetMethod, string methodName)
        {
            return targetMethod.ToString().ToLower().Equals(methodName.ToLower());
        }

        /// <summary>
        /// A public static mutable list, so anything added at run time also appears in later
        /// GetList results.
        /// </summary>
        public static List<string> legacy = new List<string>
        {
            "getCefData",
            "InfoModified",   //窗口高度变化
            "OutofService",
            "reopenapp",
            "reopenpep",
            "Login",
            "openurl",
            "getUserBooks",
            "getUserAllBooks",
            "opencefwindow",
            "opengepbook",
            "openbook",
            "goBack",
            "BackToMainView",
            "closeWindow",
            "getAppInfo",
            "userChangePwd",
            "setTaskDetail",
            "setSubtaskList",
            "IsNeedToClose", "ConfirmClosingWindow"
        };
        public static IEnumerable<string> GetList()
        {
            // Union drops exact duplicates only and compares case-sensitively. Because it is
            // deferred, the list is read when the result is enumerated, and enum names come first.
            IEnumerable<string> lstEnums = Enum.GetNames(typeof(CefMethods)).ToList().Union(legacy);
            return lstEnums;
        }
    }
}
