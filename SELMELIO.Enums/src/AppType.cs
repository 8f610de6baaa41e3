namespace SELMELIO.Enums
{
    /// <summary>
    /// The tools (apps) the reader installs and updates on demand.
    /// </summary>
    public enum AppType
    {
        Unknown = 0,
        CharacterCart,
        ChineseCharCard,
        CommentaryH5,
        InteractiveComponentsH5,
        GGB,
        GGB工具,
        GeoGebra,
        GeoGebraOld,
        Geometer,
        GeometersSketchpad,
        Middle765,
        SpecialtyScoring,
        DengShiShiLiu,
        FangKuaiQiZi,
        GaiShuGuanCha,
        JiHeTubiao,
        JianDanJiXie,
        KeQinQingWa,
        LaTeXSuanShi,
        TupianDuiBiDu,
        XingXiangGuanCha,
        About
    }
}
