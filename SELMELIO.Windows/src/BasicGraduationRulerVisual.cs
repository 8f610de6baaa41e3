/*
 * Base class for the ruler visuals. It holds two shared frozen pens, the millimetre-to-pixel scale
 * taken from PixelExtensions.ToPixel(1), and a Margin. Each subclass implements Draw by rendering
 * its own scale with these.
 */
using SELMELIO.Windows.XRuler.Extensions;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SELMELIO.Windows.XRuler
{
    /// <summary>
    /// 基础直尺绘制类
    /// 绘制直尺刻度
    /// </summary>
    public abstract class BasicGraduationRulerVisual : DrawingVisual
    {
        public static readonly Pen TrackPen;
        public static readonly Pen TrackPenZero;

        /// <summary>
        /// 设置坐标轴边框的厚度，边框最小厚度为1px,否则不会抗锯齿,能锯齿化边框坐标时，只需要让x或者y坐标偏移0.5px
        /// </summary>
        public const double LINE_SIZE = 1.0;

        /// <summary>
        /// 绘制刻度尺
        /// </summary>
        public abstract void Draw();

        public RenderTargetBitmap Bitmap { get; set; }

        /// <summary>
        /// 每毫米多少个像素点
        /// </summary>
        public double PixelEachMillimeter { get; private set; } = 1d;

        /// <summary>
        /// 每厘米多少个像素点
        /// </summary>
        public double PixelEachCentimeter { get { return 10 * PixelEachMillimeter; } }

        public Thickness Margin { get; set; } = new Thickness(0);

        /// <summary>
        /// Runs once, before first use. Freezing makes the shared pens unmodifiable, so every
        /// instance can reuse them, from any thread.
        /// </summary>
        static BasicGraduationRulerVisual()
        {
            TrackPen = new Pen(new SolidColorBrush(Colors.Black), 1.0);
            TrackPenZero = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFB709")), 1.0);

            TrackPen.Freeze();
            TrackPenZero.Freeze();
        }

        public BasicGraduationRulerVisual()
        {
            // Derived constructor bodies run after this, so they can already read
            // PixelEachCentimeter, which is ten times this value.
            this.PixelEachMillimeter = PixelExtensions.ToPixel(1);
        }
    }
}
