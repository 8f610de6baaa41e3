namespace SELMELIO.ZalreMex.Model
{
    /// <summary>
    ///     编辑标示类型
    /// </summary>
    public enum EditType
    {
        /// <summary>
        ///     无任何编辑状态
        /// </summary>
        None = 0,

        /// <summary>
        ///     铅笔状态
        /// </summary>
        Pencil,

        /// <summary>
        ///     高亮状态
        /// </summary>
        Highlight
    }
}
