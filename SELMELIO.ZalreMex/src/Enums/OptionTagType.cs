namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 新建资源的来源（UserResourceModel.State）
    /// </summary>
    public enum OptionTagType
    {
        /// <summary>
        /// Stored in UserResourceModel.State. Value 0 has no member.
        /// </summary>
        Capture = 1
    }
}
