namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 用户资源的同步动作（UserResourceModel.PosType）: 新增、修改，同步后为正常（已在云端）
    /// </summary>
    public enum SyncActionEnum
    {
        ADD = 1,
        UPDATE = 2,
        NORMAL = 3
    }
}
