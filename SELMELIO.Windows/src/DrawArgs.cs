using System.Collections.Generic;
using System.Windows;

namespace SELMELIO.Windows.XRuler
{
    /// <summary>
    /// 绘制的信息
    /// 屏幕坐标
    /// </summary>
    public class DrawArgs
    {
        /// <summary>
        /// 绘制状态
        /// </summary>
        public DrawRulerState State { get; set; }

        /// <summary>
        /// 绘制几何类型
        /// </summary>
        public DrawGeometryType GeometryType { get; set; }

        /// <summary>
        /// 屏幕坐标
        /// </summary>
        public List<Point> ScreenPoints { get; set; } = new List<Point>();

        /// <summary>
        /// 绘制方向
        /// </summary>
        public Vector Direction { get; set; }

        /// <summary>
        /// 绘制圆弧
        /// </summary>
        public DrawArc ScreenArc { get; set; } = new DrawArc();
    }
}
