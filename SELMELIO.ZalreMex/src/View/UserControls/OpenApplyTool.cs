namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// 打开应用工具
    /// </summary>
    public delegate void OpenApplyTool(string applyId,string path);
}
