using System;
using Newtonsoft.Json;


namespace lantevan.sdk.models
{
    using SELMELIO.Models;

    /// <summary>
    /// toke值
    /// </summary>
    public class AccessTokenModel
    {
        /// <summary>
        /// 是否是期刊权限
        /// </summary>
        private bool isJournalEnable;

        /// <summary>
        /// 是否是资源下载权限
        /// </summary>
        private int resourceDownload;

        /// <summary>
        /// Token值
        /// </summary>
        [JsonProperty("access_token")]
        public string Token { get; set; }

        /// <summary>
        /// ClientId
        /// </summary>
        [JsonProperty("client_id")]
        public String ClientId { get; set; }


        /// <summary>
        /// 过期时间
        /// </summary>
        [JsonProperty("expires_time")]
        public string ExpiresTime { get; set; }
        /// <summary>
        /// 票据
        /// </summary>
        [JsonProperty("ticket")]
        public string Ticket { get; set; }

        /// <summary>
        /// 是否是用户ID
        /// </summary>
        [JsonProperty("user_id")]
        public String UserId { get; set; }

        /// <summary>
        /// user属性
        /// </summary>
        public Userattribute userAttribute { get; set; }

       /// <summary>
       /// 是否有期刊权限
       /// </summary>
        public bool IsJournalEnable
        {
            // Only set inside this class and never set here, so it stays false unless the
            // serializer fills the private setter.
            get { return this.isJournalEnable; }
            private set { this.isJournalEnable = value; }
        }

        /// <summary>
        /// value:1 时说明是li_resource_download
        /// </summary>
        public int ResourceDownload
        {
            // The value 1 is the one described above; any other value, including the default 0,
            // means that case does not apply.
            get { return this.resourceDownload; }
            private set { this.resourceDownload = value; }
        }
    }
}
