namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 埋点: 阅读工具条的事件
    /// </summary>
    public enum ActionEnum
    {
        /// <summary>
        /// Implicit values run 0 to 9 in order. Add new members only at the end to keep existing
        /// numbers.
        /// </summary>
        TextBookImportResource,
        TextBookCreateResource,
        TextBookZoomIn,
        TextBookZoomOut,
        TextBookDoublePageMode,
        TextBookSinglePageMode,
        TextBookQuitFullScreenMod,
        TextBookEnterFullScreenMod,
        ShowTextBookIndex,
        UserResourceLoading
    }
}
