namespace SELMELIO.Models
{
    /// <summary>
    /// What a history entry of the mask and drawing windows records, read back by their undo.
    /// The windows were written against versions of this enum that name one operation
    /// differently, so the names that mean one operation share its value (the synonyms at the
    /// end). The numeric values may be persisted or compared, so existing numbers should not be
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

        // Names no window both sets and reads in one flow; each keeps a value of its own.
        DrawLine = 12,
        ModifyText = 13,

        // Synonyms.
        // Add: an item made, drawn or loaded (a new item has no earlier state, its kind is none),
        // whose undo takes it away. In the windows that keep each item's history (MaskWindowNew,
        // SpotLightWindowNew) ink put on the canvas is recorded so too, and their undo names it
        // by what it does to such ink (REMOVELINE, UPDATELINE).
        None = Add,
        NoOperateHistory = Add,
        Append = Add,
        Created = Add,
        New = Add,
        UserAdd = Add,
        Paint = Add,
        Draw = Add,
        DrawRect = Add,
        DrawNew = Add,
        ItemAdd = Add,
        OperateModeEnum = Add,
        FreeDrawAdded = Add,
        UPDATELINE = Add,
        REMOVELINE = Add,
        // Remove: an item erased or deleted, whose undo shows it again; in those windows also
        // ink erased, whose undo puts it back.
        Delete = Remove,
        delete = Remove,
        DeleteObject = Remove,
        OperateModeHoleStroke = Remove,
        FreeDrawDelete = Remove,
        // Move: an item moved by dragging or the arrow keys.
        move = Move,
        MoveRect = Move,
        MoveImage = Move,
        // Resize: an item resized (its undo puts back the earlier bounds, as a move's does).
        ModifySize = Resize,
        MoveImageOut = Resize,
        // ResetColor: an item's colour changed.
        ModifyColor = ResetColor,
        ChangeColor = ResetColor,
        ItemModify = ResetColor,
        SetRectBackground = ResetColor,
        USER_HISTORY_MODIFY = ResetColor,
        HighLightChanged = ResetColor,
        // ResetFontSize: a text's font size changed.
        ModifyFontSize = ResetFontSize,
        TxtFontSize = ResetFontSize,
        // ResetFontFamily: a text's font changed.
        ModifyFontFamily = ResetFontFamily,
        TxtFontFamilyName = ResetFontFamily,
        // ReOrder2Font: an item's number moved forward.
        ForwardOrder = ReOrder2Font,
        MoveOrder = ReOrder2Font,
        // ReOrder2Back: an item's number moved back.
        BackOrder = ReOrder2Back,
        MoveReOrder = ReOrder2Back,
        ShowOrderChange = ReOrder2Back,
        // AddStroke and RemoveStroke: ink drawn and ink erased in MaskWindow, whose undo tells ink
        // from shapes; it names ink drawn by what undo does to it (DeleteStroke).
        Create = AddStroke,
        DeleteStroke = AddStroke,
        Destory = RemoveStroke,
        RevertRemoveStroke = RemoveStroke,
        // ResetLineWidth: a shape's line width changed.
        attribute = ResetLineWidth,
        SizeTxt = ResetLineWidth
    }
}
