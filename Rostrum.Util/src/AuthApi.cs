using Rostrum.Entity.Account;

namespace Rostrum.Util
{
    /// <summary>
    /// The signed-in user's account on the server.
    /// </summary>
    public class AuthApi
    {
        /// <summary>
        /// The user's account as the server has it now (GET /user/info?uuid=, data an Account).
        /// </summary>
        public bool QueryUserInfo(string uuid, out Account account, out string msg)
        {
            account = HttpEngine.HttpEngine.Send("/user/info?uuid=" + System.Uri.EscapeDataString(uuid ?? string.Empty), null, out msg)?.ToObject<Account>();
            return account != null;
        }
    }
}
