/*
 * Holds the state of one drawn object kept in FillCanvas.UserPaintObjects: the WPF element shown,
 * the mouse start and move points that arrows are redrawn from, whether the object is currently
 * enlarged, the fill brush and the base text size. FillCanvas flips IsFullScreen on each rescale
 * and treats TextSize as the unscaled font size.
 */
using SELMELIO.Enums;
using System.Windows;
using System.Windows.Media;

namespace SELMELIO.SpotLightLib.SpotLight.UserControls
{
    public class VisualObjectModel
    {
        /// <summary>
        /// 鼠标点击起始点
        /// </summary>
        public Point MouseStartPoint { get; set; } = new Point(-1, -1);

        /// <summary>
        /// 鼠标移动点
        /// </summary>
        public Point MouseMovePoint { get; set; }

        /// <summary>
        /// 使用当前图层对象
        /// </summary>
        public FrameworkElement VisualObject { get; set; }

        /// <summary>
        /// 图层操作类型
        /// </summary>
        public UserDrawOpreateType UserOperate { get; set; }

        /// <summary>
        /// 是否根据宽度缩放
        /// </summary>
        public bool? IsWidth { get; set; }

        /// <summary>
        /// 当前图层是否全屏显示
        /// </summary>
        public bool IsFullScreen { get; set; }
         
        /// <summary>
        /// FillCanvas.UpdateUI scales by the canvas's own Scale rather than this one.
        /// </summary>
        public double Scale { get; set; } = 1;

        /// <summary>
        /// 画笔（默认设置无色，不会显示在界面上）
        /// </summary>
        public Brush Brush { get; set; } = new SolidColorBrush(Colors.Transparent);
        private Pen pen = new Pen(new SolidColorBrush(Colors.Green), 2);

        /// <summary>
        /// 文字大小
        /// </summary>
        public double TextSize { get; set; } = 12;

        public string Text { get; set; }
    }
}
