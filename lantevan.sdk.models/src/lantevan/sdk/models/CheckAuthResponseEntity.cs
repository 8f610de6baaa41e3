/*
 * Receives an authorization check reply from JSON. Newtonsoft fills each property from the key
 * named in its JsonProperty attribute, and a key missing from the reply leaves 0, false or null.
 */
#region

using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

#endregion

namespace lantevan.sdk.models
{
    public class CheckAuthResponseEntity
    {
        private int _errno;
        [JsonProperty("errno")]
        public int errno
        {
            get { return _errno; }
            set { _errno = value; }
        }

        private int _auth_type;
        [JsonProperty("auth_type")]
        public int auth_type
        {
            get { return _auth_type; }
            set { _auth_type = value; }
        }

        private int _rkxd;
        /// <summary>
        /// The JSON key is auth_rkxd, so renaming the property keeps the mapping, but changing the
        /// attribute breaks it.
        /// </summary>
        [JsonProperty("auth_rkxd")]
        public int rkxd
        {
            get { return _rkxd; }
            set { _rkxd = value; }
        }

        private bool _download;
        [JsonProperty("download")]
        public bool download
        {
            get { return _download; }
            set { _download = value; }
        }

        private int _able_time;
        /// <summary>
        /// Read from the plural key able_times.
        /// </summary>
        [JsonProperty("able_times")]
        public int able_time
        {
            get { return _able_time; }
            set { _able_time = value; }
        }

        /// <summary>
        /// 接口提供的提示消息
        /// </summary>
        private string _msg;
        [JsonProperty("msg")]
        public string msg
        {
            get { return _msg; }
            set { _msg = value; }
        }
    }
}
