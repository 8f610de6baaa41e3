namespace SELMELIO.Player.Players.UserControls
{
    /// <summary>
    /// 工具栏类型: which document a player toolbar serves.
    /// </summary>
    public enum ToolBarType
    {
        PPTView,
        WordView,
        ExcelView,
        PdfView,
        PdfFoxitView,
        ClassActivityView,
        NormalH5View,
    }
}
