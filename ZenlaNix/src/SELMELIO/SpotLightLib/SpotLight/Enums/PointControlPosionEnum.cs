namespace SELMELIO.SpotLightLib.SpotLight.Enums
{
    /// <summary>
    /// Where a resize handle sits on the highlight rectangle.
    /// </summary>
    public enum PointControlPosionEnum
    {
        LeftTopCorner,
        TopMiddle,
        RightTopCorner,
        RightMiddle,
        RightBottomCorner,
        BottomMiddle,
        LeftBottomCorner,
        LeftMiddle
    }
}
