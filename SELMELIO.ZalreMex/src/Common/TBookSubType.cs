namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 资源文件类型代码（常量1014）
    /// </summary>
    public static class TBookSubType
    {
        /// <summary>
        /// A code value under constant 1014, MetaData.BCZYGS.
        /// </summary>
        public const string PNG = "PNG";
    }
}
