namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 内嵌页工具条的组件事件
    /// </summary>
    public static class ControlEvents
    {
        /// <summary>
        /// Each value equals its field name. Zooming, page mode and full screen each have separate
        /// IDs per direction, for example ZOOMIN and ZOOMOUT.
        /// </summary>
        public const string Q_WINTOOLBAR_RESOURCEMANAGE = "Q_WINTOOLBAR_RESOURCEMANAGE";
        public const string Q_WINTOOLBAR_CREATENEWRESOURCE = "Q_WINTOOLBAR_CREATENEWRESOURCE";
        public const string Q_WINTOOLBAR_ZOOMIN = "Q_WINTOOLBAR_ZOOMIN";
        public const string Q_WINTOOLBAR_ZOOMOUT = "Q_WINTOOLBAR_ZOOMOUT";
        public const string Q_WINTOOLBAR_DOUBLEPAGEMOD = "Q_WINTOOLBAR_DOUBLEPAGEMOD";
        public const string Q_WINTOOLBAR_EXITWHOLESCREENMOD = "Q_WINTOOLBAR_EXITWHOLESCREENMOD";
        public const string Q_WINTOOLBAR_FULLSCREENMOD = "Q_WINTOOLBAR_FULLSCREENMOD";
        public const string Q_WINTOOLBAR_CATALOG = "Q_WINTOOLBAR_CATALOG";
        public const string Q_WINTOOLBAR_LOADUSERRESOURCE = "Q_WINTOOLBAR_LOADUSERRESOURCE";
    }
}
