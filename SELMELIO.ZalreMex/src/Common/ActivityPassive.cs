namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 埋点: 被动方
    /// </summary>
    public static class ActivityPassive
    {
        public const string Active = "Active";
    }
}
