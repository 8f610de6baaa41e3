namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 用户资源的位置（UserResourceModel.PosType）
    /// </summary>
    public enum ResourcePosType
    {
        /// <summary>
        /// Starts at 1, so a default 0 matches neither Local nor Cloud.
        /// </summary>
        Local = 1,
        Cloud = 2
    }
}
