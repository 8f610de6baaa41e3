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
        ResetLineWidth = 11 // 笔画宽度变化
    }
}
