namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 订阅教材的批注文件是否打开过
    /// </summary>
    public enum FDFIsOpenStatus
    {
        /// <summary>
        /// Open is 0, which is the enum's default value.
        /// </summary>
        Open = 0,
        Opened = 1
    }
}
