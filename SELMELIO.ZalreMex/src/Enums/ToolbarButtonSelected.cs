namespace SELMELIO.ZalreMex.Enums
{
    /// <summary>
    /// 阅读器资源工具条上记住的按钮
    /// </summary>
    public enum ToolbarButtonSelected
    {
        /// <summary>
        /// Implicit values are 0, 1 and 2. Add new members at the end.
        /// </summary>
        BestIdea,
        LibraryRes,
        MyRes
    }
}
