namespace SELMELIO.DataAnalytics.Activity
{
    /// <summary>
    /// Reader actions recorded through TrackerManager.OnEvent.
    /// </summary>
    public enum ActionType
    {
        // screen capture across two pages
        JX370013,
        // screen capture of one page
        JX370014
    }
}
