/*
 * Builds and parses proxy URLs that carry all request parameters as Base64-encoded JSON in one
 * query value. CreateUrl stamps an expiry and encodes; GetParas reverses it and rejects expired or
 * sourceless payloads. It also screens user agents and derives cache ids.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using SELMELIO.HttpProxy.Bootstrap;
using SELMELIO.HttpProxy.Constant;

namespace SELMELIO.HttpProxy.Utils;

/// <summary>
/// Abstract, so it cannot be instantiated; only derived types can be.
/// </summary>
internal abstract class UrlUtility
{
    /// <summary>
    /// 代理Url: 服务地址 + 文件名 + ?data=参数(过期时间在内)
    /// </summary>
    public static string CreateUrl(string serverUrl, HttpProxyParas requestParas)
    {
        // Sets the expiry on the caller's object before serializing, so the JSON carries it.
        requestParas.Expires = DateTime.Now.AddMinutes(HttpConstants.URL_EXPIRES).ToString(HttpConstants.DATE_FORMAT);
        string data = Convert.ToBase64String(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(requestParas)));
        string fileName = Path.GetFileName(IsHttpUrl(requestParas.Src) ? new Uri(requestParas.Src).AbsolutePath : requestParas.Src);
        return serverUrl + Uri.EscapeDataString(fileName) + "?" + HttpConstants.PARA_DATA + "=" + Uri.EscapeDataString(data);
    }

    /// <summary>
    /// 取得请求参数，没有参数、参数不合法或已过期返回null
    /// </summary>
    public static HttpProxyParas GetParas(string url)
    {
        try
        {
            int index = url.IndexOf('?');
            // ParseQueryString URL-decodes the value, undoing the EscapeDataString applied in
            // CreateUrl.
            string data = index < 0 ? null : HttpUtility.ParseQueryString(url.Substring(index + 1))[HttpConstants.PARA_DATA];
            if (string.IsNullOrEmpty(data))
                return null;

            HttpProxyParas requestParas = JsonConvert.DeserializeObject<HttpProxyParas>(Encoding.UTF8.GetString(Convert.FromBase64String(data)));
            // A missing or badly formatted expiry throws here and ends in the catch below.
            DateTime expires = DateTime.ParseExact(requestParas.Expires, HttpConstants.DATE_FORMAT, CultureInfo.InvariantCulture);
            return expires < DateTime.Now || string.IsNullOrEmpty(requestParas.Src) ? null : requestParas;
        }
        catch
        {
            // Any Base64, JSON or date failure is treated like absent parameters.
            return null;
        }
    }

    /// <summary>
    /// 允许的播放器: 没有User-Agent的请求或在允许列表中的播放器
    /// </summary>
    public static bool IsAllowedAgent(string userAgent)
    {
        // Matching is a case-sensitive substring test against each allowed entry.
        return string.IsNullOrEmpty(userAgent) || HttpConstants.ALLOW_AGENT_LIST.Any(agent => userAgent.Contains(agent));
    }

    public static bool IsHttpUrl(string src)
    {
        return src.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || src.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 缓存Id: 指定的CacheId，否则为源地址的MD5
    /// </summary>
    public static string GetCacheId(HttpProxyParas requestParas)
    {
        if (!string.IsNullOrEmpty(requestParas.CacheId))
            return requestParas.CacheId;

        using (MD5 md5 = MD5.Create())
        {
            // The 16 hash bytes become 32 lowercase hex characters.
            return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(requestParas.Src)).Select(b => b.ToString("x2")));
        }
    }
}
