namespace lantevan.Brivenex.Commands
{
    /// <summary>
    /// 课件页面调起的工具 (showLantevanTools).
    /// </summary>
    public enum LantevanTool
    {
        Spotlight,
        Timer,
        BlackBoard
    }
}
