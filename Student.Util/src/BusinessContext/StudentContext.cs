using Student.Entity;
using Student.Util;
using System.Collections.Generic;

namespace Student.BusinessContext
{
    public static class StudentContext
    {
        /// <summary>
        /// Requests not tagged IGNORE_AUTH_HEADER carry the signed-in user's token in the "token"
        /// header.
        /// </summary>
        public static void SetHttpInterceptor()
        {
            HttpUtil.Interceptor = req =>
            {
                if (req.Tag == "IGNORE_AUTH_HEADER" || string.IsNullOrEmpty(GlobalData.User?.Token))
                {
                    return;
                }
                if (req.Headers == null)
                {
                    req.Headers = new Dictionary<string, string>();
                }
                req.Headers["token"] = GlobalData.User.Token;
            };
        }
    }
}
