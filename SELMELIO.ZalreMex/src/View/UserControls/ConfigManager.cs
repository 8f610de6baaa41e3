namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// 阅读工具弧形菜单的名字和图片
    /// </summary>
    public static class ConfigManager
    {
        public const string TB_ARC_PENCI_NAME = "arcHighlight";
        public const string TB_PENCIL_BUTTON_LINE = "PencilButtonLine";
        public const string ClasroomApplication_LineNormal = "pack://application:,,,/SELMELIO.ZalreMex.Theme;component/assets/tools/line.png";
        public const string ClasroomApplication_CurveNormal = "pack://application:,,,/SELMELIO.ZalreMex.Theme;component/assets/tools/curve.png";
    }
}
