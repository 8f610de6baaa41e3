namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 埋点: 页面来源
    /// </summary>
    public enum PageReferrers
    {
        BookMarketWindow
    }
}
