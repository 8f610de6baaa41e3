/*
 * Sends content-review results to the audit server, marks a whole textbook as passed, and reads a
 * chapter's sidebar review state. AuditingRes and SetAllTextbookPagePass post on a task started by
 * TaskEx.Run and return at once. They report back only through the static delegate fields, so
 * listeners must be attached before calling. GetAllSideBarPagePass instead blocks and returns the
 * parsed reply. Every post carries terminal_type "0" and SecurityConst.SecurityKey. A reply counts
 * as success only when its _APP_RESULT_OPT_CODE equals SUCCESS_CODE.
 */
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using lantevan.sdk.utility;
using lantevan.sdk.utility.Paramter;
using System;
using System.Collections.Generic;

namespace lantevan.sdk.reader.Common
{
    /// <summary>
    /// Reply shape for the audit posts; only the result code is read from it.
    /// </summary>
    public class AuditRequestRoot
    {
        public int _APP_RESULT_OPT_CODE { get; set; }
    }
    /// <summary>
    /// Reply shape for GetAllSideBarPagePass; its counts and card_list are handed to the caller
    /// without checks here.
    /// </summary>
    public class SideBarAuditDataRoot
    {
        public int _APP_RESULT_OPT_CODE { get; set; }
        public int state { get; set; }
        public Card_List[] card_list { get; set; }
        public int no_cnt { get; set; }
        public int ok_cnt { get; set; }
        public int ng_cnt { get; set; }
    }
    public class Card_List
    {
        public string id { get; set; }
        public int state { get; set; }
    }
    public class AuditingEventArgs : EventArgs
    {
        /// <summary>
        /// 审核数据实体
        /// </summary>
        public AuditModel AuditingModel { get; set; }
        public AuditingEventArgs(AuditModel auditingModel)
        {
            AuditingModel = auditingModel;
        }
    }
    /// <summary>
    /// Posts content-review results to the audit server on background tasks and reports the outcome
    /// through static callbacks.
    /// </summary>
    class AuditingHelper
    {
        /// <summary>
        /// The one code treated as success by both background methods; any other value, or an
        /// unparsed reply, is a failure.
        /// </summary>
        public static readonly int SUCCESS_CODE = 110;
        /// <summary>
        /// Raised from the worker task with a null sender, carrying the same AuditModel instance
        /// that was passed to AuditingRes after its Msg and ResultCode are set.
        /// </summary>
        internal static System.EventHandler<AuditingEventArgs> AuditingResultEvnetHandler = null;
        /// <summary>
        /// Receives (success, message) once per SetAllTextbookPagePass post, on the worker task
        /// rather than the caller's thread.
        /// </summary>
        internal static Action<bool,string> AuditingAllPagePassResultEvnetHandler = null;
        /// <summary>
        /// Returns before the post is made; the passed model is changed later on another thread, so
        /// callers should read Msg and ResultCode only inside the event handler.
        /// </summary>
        internal static void AuditingRes(AuditModel auditingModel)
        {
            TaskEx.Run(() => {
                var data = new Dictionary<string, string>();
                // Without a TbId, the textbook id is taken from the first 13 characters of
                // ObjectId, which must then be at least 13 characters long.
                data.Add("tb_id", string.IsNullOrEmpty(auditingModel.TbId)? auditingModel.ObjectId.Substring(0,13) : auditingModel.TbId);
                // ObjectType 0 and 2 are resources on a page (res_type 0 and 1), 1 is a whole
                // page, 3 is the whole book, and 4 is a resource not tied to a page (res_type 2).
                // Any other value sends only tb_id and the state fields.
                switch (auditingModel.ObjectType)
                {
                    case 0:
                        data.Add("res_id", auditingModel.ObjectId);
                        data.Add("res_type", "0");
                        data.Add("about_type", "2");
                        // The page number is sent as its decimal string, e.g. PageNum 12 becomes
                        // "12".
                        data.Add("page", auditingModel.PageNum.ToString());
                        break;
                    case 2:
                        data.Add("res_id", auditingModel.ObjectId);
                        data.Add("res_type", "1");
                        data.Add("about_type", "2");
                        data.Add("page", auditingModel.PageNum.ToString());
                        break;
                    case 1:
                        data.Add("page", auditingModel.PageNum.ToString());
                        data.Add("about_type", "1");
                        break;
                    case 3:
                        data.Add("about_type", "3");
                        break;
                    case 4:
                        data.Add("res_id", auditingModel.ObjectId);
                        data.Add("res_type", "2");
                        data.Add("about_type", "2");
                        break;
                }

                // State 2 sends a problem report with a note and an attachment. State 1 is a pass
                // and goes to a different endpoint (see uri).
                if (auditingModel.State == 2)
                {
                    // AuditContent and ImageFileUrl are sent as they are; nothing here checks that
                    // they are set.
                    data.Add("resume", auditingModel.AuditContent);
                    data.Add("attach_file_path", auditingModel.ImageFileUrl);
                }
                else if (auditingModel.State == 1)
                {
                    data.Add("state", "1");
                }
                // Added after the type- and state-specific keys, so it is present on every audit
                // post.
                data.Add("terminal_type", "0");

                // Only State 1 goes to SubAuditResult; every other state goes to SubQuestionUrl.
                // For example, State 0 posts there with neither resume nor state.
                var uri = string.Format("{0}{1}", WebApiConstants.AuditHost, auditingModel.State == 1 ? WebApiConstants.SubAuditResult : WebApiConstants.SubQuestionUrl);
                var res = HttpHelper.HttpPost(uri, data, skey: SecurityConst.SecurityKey);
                if (string.IsNullOrEmpty(res))
                {
                    auditingModel.Msg = "error";
                    auditingModel.ResultCode = "0";
                    LogHelper.Instance.Error("AuditingRes请求失败返回空值");
                }
                else
                {
                    var objRoot = JsonHelper.Instance.JsonsDeserialize<AuditRequestRoot>(res);
                    if (objRoot != null && objRoot._APP_RESULT_OPT_CODE == SUCCESS_CODE)
                    {
                        auditingModel.Msg = "ok";
                        // "500110" marks success for listeners; every failure uses "0", and Msg
                        // tells an empty reply apart from an error code.
                        auditingModel.ResultCode = "500110";
                    }
                    else
                    {
                        // If a reply parses with code 200, Msg becomes "返回错误码:200". When the reply
                        // cannot be parsed, objRoot is null and the code part formats as empty
                        // text.
                        auditingModel.Msg = string.Format("返回错误码:{0}", objRoot?._APP_RESULT_OPT_CODE);
                        auditingModel.ResultCode = "0";
                    }
                }
                //发出事件信号
                AuditingResultEvnetHandler?.Invoke(null, new AuditingEventArgs(auditingModel));
            });

        }
        /// <summary>
        /// 设置一整本书全部为PASS
        /// </summary>
        /// <param name="textbookId">教材ID</param>
        internal static void SetAllTextbookPagePass(string textbookId)
        {
            // Unlike AuditingRes, there is no model to update; the outcome reaches callers only
            // through AuditingAllPagePassResultEvnetHandler.
            TaskEx.Run(() => {
                var data = new Dictionary<string, string>();
                data.Add("tb_id", textbookId);
                data.Add("terminal_type", "0");
                // Sends only tb_id and terminal_type; the server applies the pass to the whole
                // textbook.
                var uri = string.Format("{0}{1}", WebApiConstants.AuditHost, WebApiConstants.REVIEW_ALL_PAGE_PASS);
                var res = HttpHelper.HttpPost(uri, data, skey: SecurityConst.SecurityKey);
                if (string.IsNullOrEmpty(res))
                {
                    AuditingAllPagePassResultEvnetHandler?.Invoke(false, "操作失败，请重试");
                }
                else
                {
                    var objRoot = JsonHelper.Instance.JsonsDeserialize<AuditRequestRoot>(res);
                    if (objRoot != null && objRoot._APP_RESULT_OPT_CODE == SUCCESS_CODE)
                    {
                        AuditingAllPagePassResultEvnetHandler?.Invoke(true, "操作成功");
                    }
                    else
                    {
                        // A null objRoot leaves the error code empty in the message, just as in
                        // AuditingRes.
                        AuditingAllPagePassResultEvnetHandler?.Invoke(false, string.Format("操作失败，返回错误码:{0}", objRoot?._APP_RESULT_OPT_CODE));
                    }
                }
            });

        }
        /// <summary>
        /// 获取章节侧边栏审核状态
        /// </summary>
        /// <param name="ChapterId">章节ID</param>
        internal static SideBarAuditDataRoot GetAllSideBarPagePass(string ChapterId)
        {
            // Stays null when the reply is empty or cannot be deserialized, so callers must check
            // for null before reading card_list or the counts.
            SideBarAuditDataRoot sbar = null;
            var data = new Dictionary<string, string>();
            data.Add("chapter_id", ChapterId);
            data.Add("terminal_type", "0");
            var uri = string.Format("{0}{1}", WebApiConstants.AuditHost, WebApiConstants.GET_TEXTBOOK_SIDEBAR_AUDIT_STATE);
            // Runs on the caller's thread and blocks until the post returns, unlike the two
            // methods above.
            var res = HttpHelper.HttpPost(uri, data, skey: SecurityConst.SecurityKey);
            if (!string.IsNullOrEmpty(res))
            {
                sbar = JsonHelper.Instance.JsonsDeserialize<SideBarAuditDataRoot>(res);               
            }
            return sbar;
        }
    }
}
