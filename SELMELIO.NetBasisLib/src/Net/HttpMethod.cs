namespace SELMELIO.NetBasisLib.Net
{
    /// <summary>
    /// HTTP请求方法
    /// </summary>
    public enum HttpMethod
    {
        GET,
        HEAD,
    }
}
