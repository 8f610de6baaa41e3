namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 用户资源的位置（UserResourceModel.PosType）: 1 只在本地，2 只在云端，3 本地和云端都有（已同步）
    /// </summary>
    public enum SyncActionEnum
    {
        ADD = 2,
        UPDATE = 3,
        NORMAL = 1
    }
}
