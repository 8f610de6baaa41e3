namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 埋点: 被动方
    /// </summary>
    public enum PassiveEnums
    {
        _0 = 0
    }
}
