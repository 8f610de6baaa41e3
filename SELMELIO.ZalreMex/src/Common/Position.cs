namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 事件位置
    /// </summary>
    public static class Position
    {
        public const string 课本浏览 = "课本浏览";
        public const string 工具栏 = "工具栏";
    }
}
