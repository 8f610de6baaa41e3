/*
 * Holds the logged-in user's identity and builds an encrypted login token each time the user id is
 * set, so the token always reflects the latest Uid.
 */
using Newtonsoft.Json;
using lantevan.Brivenex.Commands;
using SELMELIO.Utilities.Cryptography;
using System;

namespace lantevan.Brivenex
{
    public class LoginResponse
    {
        /// <summary>
        /// 登录密码
        /// </summary>
        [JsonProperty("token")]
        public string Token { get; private set; }
        /// <summary>
        /// 用户Uid
        /// </summary>
        [JsonProperty("uid")]
        public string Uid
        {
            get { return _uid; }
            // Each assignment rebuilds Token. The uid and a UTC timestamp 23 hours ahead, in
            // round-trip "O" format, are serialized to JSON and encrypted with the login public
            // key, replacing any Token held before.
            set
            {
                _uid = value;
                var now = DateTime.UtcNow;
                //增加时间
                var dt1 = JsonConvert.SerializeObject(new { uid = _uid, time = now.AddHours(23).ToString("O") });
                Token = new RSA(ConstValues.NB_LOGIN_PUBLIC_KEY, true).Encrypt(dt1);
            }
        }
        /// <summary>
        /// Mirrors Uid, so the same value is also written under "id".
        /// </summary>
        [JsonProperty("id")]
        public string Id => Uid;

        /// <summary>
        /// 用户昵称
        /// </summary>
        [JsonProperty("nickName")]
        public string Nickname { get; set; } = string.Empty;

        /// <summary>
        /// 用户姓名
        /// </summary>
        [JsonIgnore]
        public string TeacherName { get; set; } = string.Empty;
        /// <summary>
        /// 用户机构Id
        /// </summary>
        [JsonIgnore]
        public string OrganId { get; set; } = string.Empty;

        /// <summary>
        /// 头像地址
        /// </summary>
        [JsonProperty("avatar")]
        public string Avatar { get; set; }

        /// <summary>
        /// Starts empty rather than null, so IsEmpty is true and Token is unset until Uid is first
        /// assigned.
        /// </summary>
        private string _uid = string.Empty;

        [JsonIgnore]
        public bool IsEmpty => string.IsNullOrEmpty(Uid);
    }
}
