using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Rostrum.Entity;

namespace Rostrum.Util.HttpEngine
{
    /// <summary>
    /// The teacher's classes: the class in progress, ending it, the class list, sending tasks and
    /// the homework consent.
    /// </summary>
    public static class ClassApi
    {
        /// <summary>
        /// Whether a class is in progress (GET /class/status, data {inTime, gradeName, className}).
        /// </summary>
        public static bool CheckTeacherClassStatus(out bool isintime, out string gradeName, out string className, out string errMsg)
        {
            isintime = false;
            gradeName = className = null;
            JToken data = HttpEngine.Send("/class/status", null, out errMsg);
            if (data == null)
                return false;
            isintime = (bool?)data["inTime"] ?? false;
            gradeName = (string)data["gradeName"];
            className = (string)data["className"];
            return true;
        }

        /// <summary>
        /// Ends the class in progress (POST /class/over).
        /// </summary>
        public static bool ClassOver(ref string errMsg)
        {
            return HttpEngine.Send("/class/over", new JObject(), out errMsg) != null;
        }

        /// <summary>
        /// The teacher's classes (GET /class/list, data [ClassTaskInfo]).
        /// </summary>
        public static bool FetchAllClassInfo(out List<ClassTaskInfo> classes, out string errMsg)
        {
            classes = new List<ClassTaskInfo>();
            JToken data = HttpEngine.Send("/class/list", null, out errMsg);
            if (data == null)
                return false;
            classes = data.ToObject<List<ClassTaskInfo>>() ?? classes;
            return true;
        }

        /// <summary>
        /// Sends a task, the JSON of a TeachInfoModel or TeachTaskInfoModel, to classes (POST
        /// /class/task/send).
        /// </summary>
        public static bool SendTeachTaskInfo(string teachInfoJson, out string errMsg)
        {
            return HttpEngine.Send("/class/task/send", teachInfoJson, out errMsg) != null;
        }

        /// <summary>
        /// Records the teacher's consent to share data with the homework service (POST
        /// /homework/authorize).
        /// </summary>
        public static bool HomeworkAuthorize(out string errMsg)
        {
            return HttpEngine.Send("/homework/authorize", new JObject(), out errMsg) != null;
        }
    }
}
