using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Student.Util
{
    /// <summary>
    /// One request for HttpUtil. Data is sent as JSON, or as a form when ContentType says so; a GET
    /// carries it in the query string.
    /// </summary>
    public class HttpReqInfo
    {
        public string Url { get; set; }

        public string ReqMethod { get; set; } = "GET";

        public string ContentType { get; set; }

        public Dictionary<string, object> Data { get; set; }

        public Dictionary<string, string> Headers { get; set; }

        /// <summary>
        /// "IGNORE_AUTH_HEADER" keeps the request interceptor from adding the user's token.
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Data as it is sent: JSON, or name=value pairs for a form or a GET.
        /// </summary>
        public string Body
        {
            get
            {
                if (Data == null)
                {
                    return string.Empty;
                }
                if (IsGet || (ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
                {
                    return string.Join("&", Data.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(Convert.ToString(p.Value))));
                }
                return JsonConvert.SerializeObject(Data);
            }
        }

        public bool IsGet
        {
            get { return string.Equals(ReqMethod, "GET", StringComparison.OrdinalIgnoreCase); }
        }
    }
}
