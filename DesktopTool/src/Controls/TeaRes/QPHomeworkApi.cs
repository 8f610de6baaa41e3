using Newtonsoft.Json.Linq;
using Rostrum.Util.HttpEngine;

namespace DesktopTool.Controls.TeaRes
{
    /// <summary>
    /// The homework service's sign-in for the teacher.
    /// </summary>
    public class QPHomeworkApi
    {
        /// <summary>
        /// The homework service's token for the signed-in teacher (GET /homework/qp/token, data
        /// {token, userCode}).
        /// </summary>
        public bool QueryQPToken(out string token, out string userCode)
        {
            token = userCode = null;
            string errMsg;
            JToken data = HttpEngine.Send("/homework/qp/token", null, out errMsg);
            if (data == null)
                return false;
            token = (string)data["token"];
            userCode = (string)data["userCode"];
            return !string.IsNullOrEmpty(token);
        }
    }
}
