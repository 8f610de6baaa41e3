namespace SELMELIO.ZalreMex
{
    /// <summary>
    /// 教读目录树的类型
    /// </summary>
    public enum TocNavigateType
    {
        TextbookType
    }
}
