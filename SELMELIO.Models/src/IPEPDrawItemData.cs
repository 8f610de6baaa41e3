/*
 * Declares the properties a drawn annotation item exposes, with no behaviour of its own. They
 * cover placement and size (start and end points, left, top, width, height, angle, render
 * transform), ink held as one stroke or a collection, brushes and text styling, stacking order,
 * selection and visibility flags, the operation recorded for history, and page points tying the
 * item to a page spread.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Ink;
using SELMELIO.Models;
using System.Windows.Media;
using SELMELIO.Enums;

namespace SELMELIO.Models
{
    public interface IPEPDrawItemData
    {
        double Angle { get; set; }

        Point Start { get; set; }

        Point End { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        double Left { get; set; }

        double Top { get; set; }

        UserDrawOpreateType UserOperate { get; set; }

        string ID { get; set; }

        bool IsUserSelected { get; set; }

        bool IsAddStroke { get; set; }

        bool IsStroke { get; set; }

        Stroke Stroke { get; set; }

        double LineWidth { get; set; }

        Transform RenderTransform { get; set; }

        string BrushString { get; set; }

        bool IsInkCanvas { get; set; }

        Brush Brush { get; set; }

        Brush StrokeBrush { get; set; }

        string Text { get; set; }

        double TextSize { get; set; }

        FontFamily TextFamily { get; set; }

        /// <summary>
        /// Stacking number of the item; the history values ReOrder2Font and ReOrder2Back record it
        /// being moved forward or back.
        /// </summary>
        int Order { get; set; }

        bool IsShowRect { get; set; }

        bool IsSelected { get; set; }

        string SourceId { get; set; }

        string TargetId { get; set; }

        bool IsBackOrder { get; set; }

        bool IsPagePointHasValue { get; set; }

        double PageLeftPointX { get; set; }

        double PageLeftPointY { get; set; }

        double PageRightPointX { get; set; }

        double PageRightPointY { get; set; }

        int CurrentPageIndex { get; set; }

        int RightPageIndex { get; set; }

        bool IsRemoved { get; set; }

        /// <summary>
        /// Many UserHistoryOperateEnum names share one numeric value, so code comparing this
        /// property sees only the underlying operation; for example, Delete and Remove both equal
        /// 1.
        /// </summary>
        UserHistoryOperateEnum UserHistoryOperate { get; set; }

        bool IsVisivile { get; set; }

        bool IsCopyModel { get; set; }
        /// <summary>
        /// 备份批注对象最初的操作类型
        /// </summary>
        UserDrawOpreateType OriUserOperate { get; set; }
        string PathGeometryData { get; set; }

        List<PolygonPointModel> PagePoint { get; set; }
        int PathDataType { get; set; }

        string GroupId { get; set; }

        StrokeCollection Strokes { get; set; }
    }
}
