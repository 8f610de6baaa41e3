namespace SELMELIO.Models
{
    /// <summary>
    /// The numeric values may be persisted or compared, so existing numbers should not be
    /// renumbered; append new ones.
    /// </summary>
    public enum UserHistoryOperateEnum
    {
        Add = 0,
        Remove = 1,
        Move = 2, // XY变化
        Resize = 3, // WH变化
        ResetColor = 4, // 重置颜色
        ResetFontSize = 5, // 字体大小变化
        ResetFontFamily = 6, // 重置字体
        ReOrder2Font = 7, // 置于顶层
        ReOrder2Back = 8, // 置于底层
        AddStroke = 9, // 手写
        RemoveStroke = 10, 
        ResetLineWidth = 11, // 笔画宽度变化
        // The names the mask and drawing windows use.
        Append = 12,
        BackOrder = 13,
        ChangeColor = 14,
        Create = 15,
        Created = 16,
        Delete = 17,
        DeleteObject = 18,
        DeleteStroke = 19,
        Destory = 20,
        Draw = 21,
        DrawLine = 22,
        DrawNew = 23,
        DrawRect = 24,
        ForwardOrder = 25,
        FreeDrawAdded = 26,
        FreeDrawDelete = 27,
        HighLightChanged = 28,
        ItemAdd = 29,
        ItemModify = 30,
        ModifyColor = 31,
        ModifyFontFamily = 32,
        ModifyFontSize = 33,
        ModifySize = 34,
        ModifyText = 35,
        MoveImage = 36,
        MoveImageOut = 37,
        MoveOrder = 38,
        MoveReOrder = 39,
        MoveRect = 40,
        New = 41,
        NoOperateHistory = 42,
        None = 43,
        OperateModeEnum = 44,
        OperateModeHoleStroke = 45,
        Paint = 46,
        REMOVELINE = 47,
        RevertRemoveStroke = 48,
        SetRectBackground = 49,
        ShowOrderChange = 50,
        SizeTxt = 51,
        TxtFontFamilyName = 52,
        TxtFontSize = 53,
        UPDATELINE = 54,
        USER_HISTORY_MODIFY = 55,
        UserAdd = 56,
        attribute = 57,
        delete = 58,
        move = 59
    }
}
