/*
 * Enumerations for the drawing mode and a set of colours. SetModeChecked switches on DrawMode,
 * where only Pen, Line, Rectangle and Circle have their own case.
 */
using System.Windows.Controls;

namespace VirtualWhiteboard.ViewModels
{
    /// <summary>
    /// 定义绘制类型的枚举项
    /// 如无特殊处理，请始终使用Select（选择）状态作为程序的初始状态。
    /// </summary>
    public enum DrawMode
    {
        None,
        Select,
        Pen,
        Text,
        Line,
        Arrow,
        Rectangle,
        Circle,
        Ray,
        Erase
    }
    /// <summary>
    /// 颜色类型枚举
    /// </summary>
    public enum ColorEnum
    {
        White,
        Red,
        Yellow,
        Blue,
        Black
    }
}
