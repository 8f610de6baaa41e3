using Newtonsoft.Json;
using NLog;
using Student.BusinessContext;
using Student.Entity;
using System;
using System.Collections.Generic;

namespace Student.Util.HttpEngine
{
    /// <summary>
    /// The student's class, lesson and homework state, and task reports.
    /// </summary>
    public static class ClassApi
    {
        private static Logger logger = LogManager.GetLogger(typeof(ClassApi).FullName);

        /// <summary>
        /// The student's class membership; an auditCode of 0 means no class.
        /// </summary>
        public static bool CheckOnclassInformation(ref UserAuth userAuth, ref string msg)
        {
            // userAuth is replaced by the reply, null on failure; msg comes from HttpUtil.
            userAuth = HttpUtil.Request<UserAuth>(Get(BusinessUrl.OnclassInformation, null), out HttpRespInfo respInfo, out msg);
            return userAuth != null;
        }

        /// <summary>
        /// Whether the class's lesson has begun, and who teaches it, into userAuth.
        /// </summary>
        public static bool CheckIsBeginClass(ref UserAuth userAuth, ref string error)
        {
            // userAuth must be non-null with ClassId set, for example by CheckOnclassInformation.
            var data = new Dictionary<string, object> { { "classId", userAuth.ClassId } };
            UserAuth state = HttpUtil.Request<UserAuth>(Get(BusinessUrl.IsBeginClass, data), out HttpRespInfo respInfo, out error);
            if (state == null)
            {
                return false;
            }
            // Only these two fields are copied; the rest of userAuth is kept.
            userAuth.isBeginClass = state.isBeginClass;
            userAuth.teacherName = state.teacherName;
            return true;
        }

        /// <summary>
        /// The homework authorisation state: the reply's code, message and data.
        /// </summary>
        public static bool CheckHomeworkAuthorize(ref int statusCode, ref string desc, ref string data)
        {
            HttpReqInfo reqInfo = Get(BusinessUrl.CheckHomeworkAuthorize, null);
            try
            {
                if (!HttpUtil.Request(reqInfo, out HttpRespInfo respInfo))
                {
                    return false;
                }
                // A body of "null" makes rep null, and the NullReferenceException that follows is
                // logged and returns false.
                RespBase<object> rep = JsonConvert.DeserializeObject<RespBase<object>>(respInfo.Body);
                statusCode = rep.Code;
                desc = rep.Message;
                // Data is handed back as text, null when absent.
                data = rep.Data?.ToString();
                return true;
            }
            catch (Exception e)
            {
                logger.Error("url:" + reqInfo.Url + " error:" + e.Message);
                return false;
            }
        }

        /// <summary>
        /// Records that the student allowed the homework's use.
        /// </summary>
        public static bool HomeworkAuthorize(out string msg)
        {
            HttpUtil.Request<object>(Post(BusinessUrl.HomeworkAuthorize, new Dictionary<string, object>()), out HttpRespInfo respInfo, out msg);
            // Success means HttpUtil left msg empty; the reply body is not read.
            return string.IsNullOrEmpty(msg);
        }

        /// <summary>
        /// Reports a task's book as read.
        /// </summary>
        public static bool CompleteOpenBookTask(OpenBookCompletedModel model, out string msg)
        {
            var data = new Dictionary<string, object>
            {
                { "classId", model.classId },
                { "taskChildId", model.taskChildId },
                { "taskId", model.taskId },
                { "actionType", model.actionType },
                { "resourceType", model.resourceType }
            };
            HttpUtil.Request<object>(Post(BusinessUrl.CompleteOpenBookTask, data), out HttpRespInfo respInfo, out msg);
            // As above, success means msg is empty.
            return string.IsNullOrEmpty(msg);
        }

        private static HttpReqInfo Get(string url, Dictionary<string, object> data)
        {
            return new HttpReqInfo { ContentType = "application/json; charset=UTF-8", ReqMethod = "GET", Url = url, Data = data };
        }

        private static HttpReqInfo Post(string url, Dictionary<string, object> data)
        {
            return new HttpReqInfo { ContentType = "application/json; charset=UTF-8", ReqMethod = "POST", Url = url, Data = data };
        }
    }
}
