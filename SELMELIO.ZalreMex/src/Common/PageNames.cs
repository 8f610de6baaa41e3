namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 页面名
    /// </summary>
    public static class PageNames
    {
        public const string MyTextBookPage = "MyTextBookPage";
    }
}
