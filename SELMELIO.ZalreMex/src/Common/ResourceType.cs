namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 资源内容类型代码（常量1020）
    /// </summary>
    public static class ResourceType
    {
        /// <summary>
        /// A code value under constant 1020, MetaData.BCZYLX.
        /// </summary>
        public const string CAPTURE = "CAPTURE";
    }
}
