namespace SELMELIO.Models
{
    /// <summary>
    /// 用户资源的业务类型（UserResourceModel.PvtbizType）
    /// </summary>
    public static class PvtbizType
    {
        /// <summary>
        /// 私人笔记
        /// </summary>
        public const string PRIVATE_NOTE = "4";
    }
}
