namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 事件来源
    /// </summary>
    public static class Refer
    {
        public const string ResourceSquare = "ResourceSquare";
    }
}
