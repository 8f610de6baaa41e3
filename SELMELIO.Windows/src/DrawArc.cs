using System.Windows;

namespace SELMELIO.Windows.XRuler
{
    /// <summary>
    /// 绘制圆弧
    /// </summary>
    public class DrawArc
    {
        /// <summary>
        /// 开始绘制的坐标
        /// </summary>
        public Point StartPoint { get; set; }

        /// <summary>
        /// 圆弧中心点
        /// </summary>
        public Point Center { get; set; }

        /// <summary>
        /// 圆弧半径
        /// </summary>
        public double Radius { get; set; } = 1;

        /// <summary>
        /// 绘制的角度
        /// </summary>
        public double CenterAngle { get; internal set; }
    }
}
