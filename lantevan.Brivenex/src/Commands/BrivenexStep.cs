namespace lantevan.Brivenex.Commands
{
    /// <summary>
    /// 课件播放翻页方向: the first parameter of the player's sildeBy/sildeByBtn messages.
    /// </summary>
    public enum BrivenexStep
    {
        Prev,
        Next
    }
}
