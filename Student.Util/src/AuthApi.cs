using Student.BusinessContext;
using Student.Entity;
using System.Collections.Generic;

namespace Student.Util
{
    /// <summary>
    /// Account calls made with the signed-in user's token (added by the request interceptor).
    /// </summary>
    public class AuthApi
    {
        /// <summary>
        /// The user's profile afresh; it carries no token or password.
        /// </summary>
        public bool QueryUserInfo(string userId, out StudentAccount account, out string msg)
        {
            HttpReqInfo reqInfo = new HttpReqInfo
            {
                ContentType = "application/json; charset=UTF-8",
                ReqMethod = "GET",
                Url = BusinessUrl.QueryUserInfo,
                Data = new Dictionary<string, object> { { "userId", userId } }
            };
            account = HttpUtil.Request<StudentAccount>(reqInfo, out HttpRespInfo respInfo, out msg);
            return account != null;
        }
    }
}
