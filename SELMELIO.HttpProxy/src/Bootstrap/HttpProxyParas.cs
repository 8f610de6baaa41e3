using System.Net;
using Newtonsoft.Json;

namespace SELMELIO.HttpProxy.Bootstrap;

/// <summary>
/// 格式化请求参数
/// </summary>
public class HttpProxyParas
{
    /// <summary>
    /// JsonProperty maps the short JSON names onto these property names.
    /// </summary>
    [JsonProperty("src")]
    public string Src { get; set; }

    /// <summary>
    /// 安全密钥
    /// </summary>
    [JsonProperty("key")]
    public string SecretKey { get; set; }

    /// <summary>
    /// 是否是m3u8文件
    /// </summary>
    [JsonProperty("ism3u8")]
    public bool IsM3u8 { get; set; }

    /// <summary>
    /// 缓存key
    /// </summary>
    [JsonProperty("cacheid")]
    public string CacheId { get; set; }

    /// <summary>
    /// Non-public, yet JsonProperty opts it into Newtonsoft.Json serialization and deserialization.
    /// </summary>
    [JsonProperty("expires")]
    internal string Expires { get; set; }

    /// <summary>
    /// 缓存下载使用系统代理
    /// </summary>
    [JsonProperty("sysproxy")]
    public bool EnableSystemProxy { get; set; }

    /// <summary>
    /// 缓存下载使用的代理(不使用系统代理时)
    /// </summary>
    [JsonIgnore]
    public IWebProxy Proxy { get; set; }

    /// <summary>
    /// 缓存下载的Referer
    /// </summary>
    [JsonProperty("referrer")]
    public string ReferrerUrl { get; set; }
}
