using Newtonsoft.Json.Linq;

namespace Rostrum.Util.HttpEngine
{
    public static class LoginApi
    {
        /// <summary>
        /// Signs the user out on the server (POST /user/logout {uuid}).
        /// </summary>
        public static bool Logout(string uuid, ref string errMsg)
        {
            return HttpEngine.Send("/user/logout", new JObject { ["uuid"] = uuid }, out errMsg) != null;
        }
    }
}
