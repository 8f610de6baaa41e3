/*
 * Declares a usage-statistics contract with no implementation. It pairs open and close (or start
 * and end) calls for books, tools, courseware and several resource kinds, each keyed by an id and
 * mostly a type string, and adds upload calls and two time properties. The interface enforces no
 * call order or pairing, so that is left to whoever implements it.
 */
namespace lantevan.sdk.utility.Interfaces
{
    using System;
    using System.Collections.Generic;

    public interface IDataStatistic
    {
        /// <summary>
        /// Nullable, so it can hold no value, and readers must check HasValue before using it.
        /// </summary>
        DateTime? OpenBooktime { get; set; }
        Dictionary<string, DateTime> OpenTimeDics { get; set; }
        void SetOpenTime(string objId, string objType);
        void OpenBook(string bookid);
        void CloseBook(string bookid);
        void OpenAnnotRes(string resId, string resType);
        void CloseRes(string resId, string resType);
        void UploadCreateResData(string resId, string zynrlx);
        void OpenTool(string toolId);
        void CloseTool(string toolId);
        void OpenKeJian(string resId, string resType);
        void CloseKeJian(string resId, string resType);
        void OpenUserRes(string resId, string resType);
        void CloseUserRes(string resId, string resType);
        void OpenCloudRes(string resId, string resType);
        void CloseCloudRes(string resId, string resType);
        void OpenCommonRes(string resId, string resType);
        void CloseCommonRes(string resId, string resType);
        void EditeKeJianStart(string resId, string resType);
        void EditeKeJianEnd(string resId, string resType);
        void CrouseEditeStart(string resId, string resType);
        void CrouseEditeEnd(string resId, string resType);
        void CrouseClassStart(string resId, string resType);
        void CrouseClassEnd(string resId, string resType);
        void UploadCourseData(string courseId, string actionTitle);
    }
}
