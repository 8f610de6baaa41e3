/*
 * Data shapes for the scan-login and third-party login replies. They have no JsonProperty
 * attributes, so Newtonsoft matches keys to these lowercase property names without regard to case.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace Student.Entity
{
    public class ScanLoginInfo
    {
        public List<ScanUserInfo> userInfo { get; set; }

        public string unionId { get; set; }

        public bool bind { get; set; }

        public string openId { get; set; }

        public string type { get; set; }

        /// <summary>
        /// A list of ids here, whereas ThirdpartLoginData.userId holds a single string.
        /// </summary>
        public List<string> userId { get; set; }

        public string sid { get; set; }
    }

    public class ScanUserInfo
    {
        public string realName { get; set; }

        public string tokenId { get; set; }

        public string openId { get; set; }

        public string identityCard { get; set; }

        public string avatarUrl { get; set; }

        public string userId { get; set; }


        /// <summary>
        /// The only member that is not plain data: it carries a WPF image object for this user.
        /// </summary>
        public BitmapImage imageSource { get; set; }
    }

    /// <summary>
    /// Flat result for one account: the binding flag, the ids and the token, with no user list.
    /// </summary>
    public class ThirdpartLoginData
    {
        /// <summary>
        /// 唯一标识
        /// </summary>
        public string unionId { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string userId { get; set; }

        /// <summary>
        /// 是否绑定
        /// </summary>
        public bool bind{ get; set; }

        public string openId { get; set; }

        public string token { get; set; }
    }
}
